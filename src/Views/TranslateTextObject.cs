using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// A Text and the translation key whose message it shows.
    /// </summary>
    [System.Serializable]
    public class TranslateTextObject
    {
        public Text TranslateText;
        public string TextValue;
    }
}
