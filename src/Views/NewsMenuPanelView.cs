using System.Linq;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The news feed: the published news records, newest first.
    /// </summary>
    public class NewsMenuPanelView : BaseBottomPanelView
    {
        public Text NewsListText;

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            UpdateNewsList();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateNewsList();
        }

        /// <summary>
        /// A news item's text key is built from its id, e.g. "News12".
        /// </summary>
        public void UpdateNewsList()
        {
            NewsListText.text = string.Join("\n", UserService.UserNewsRecordList.Where(x => x.News != null).OrderByDescending(x => x.PublishGameTime).Select(x => UserService.GetTranslatedNewMessage(string.Format("News{0}", x.NewsId))).ToArray());
        }
    }
}
