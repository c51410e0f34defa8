using System;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    /// <summary>
    /// A cloud save was found: restore it (asks again first) or keep this device's game, which
    /// then replaces the cloud save.
    /// </summary>
    public class FBSaveFoundPanelView : BasePanelView
    {
        private FBSaveDataInfo _saveDataInfo;
        private Action _onDone;

        public void Init(FBSaveDataInfo saveDataInfo, Action onDone)
        {
            _saveDataInfo = saveDataInfo;
            _onDone = onDone;
            UpdateTranslateText();
        }

        public void OnBtnRestoreClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            ViewManager.FBRestoreSavePanelView.Show();
            ViewManager.FBRestoreSavePanelView.Init(_saveDataInfo, _onDone);
        }

        public void OnBtnKeepClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            var onDone = _onDone;
            FacebookService.SaveData(delegate(bool success)
            {
                if (onDone != null)
                {
                    onDone();
                }
            });
        }
    }
}
