using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// A Text and its designed font size, which each language scales from.
    /// </summary>
    [System.Serializable]
    public class TranslationFontSize
    {
        public Text TranslateText;
        public int OrgFontSize;
    }
}
