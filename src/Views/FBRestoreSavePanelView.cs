using System;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    /// <summary>
    /// Last question before the cloud save replaces this device's game.
    /// </summary>
    public class FBRestoreSavePanelView : BasePanelView
    {
        private FBSaveDataInfo _saveDataInfo;
        private Action _onDone;

        public void Init(FBSaveDataInfo saveDataInfo, Action onDone)
        {
            _saveDataInfo = saveDataInfo;
            _onDone = onDone;
            UpdateTranslateText();
        }

        /// <summary>
        /// Going back leaves the choice open: the save-found question is asked again.
        /// </summary>
        public void OnBtnNoClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            ViewManager.FBSaveFoundPanelView.Show();
            ViewManager.FBSaveFoundPanelView.Init(_saveDataInfo, _onDone);
        }
    }
}
