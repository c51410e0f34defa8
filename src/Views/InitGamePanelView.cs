using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// A new game: the player picks a character and a name, and the tutorial starts.
    /// </summary>
    public class InitGamePanelView : BasePanelView
    {
        public Image MaleSelected;
        public Image FemaleSelected;

        private int _playerCharacterId = PlayerCharacter.MaleCharacterId;

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            SelectCharacter(_playerCharacterId);
            UpdateTranslateText();
        }

        /// <summary>
        /// playerCharacterId is PlayerCharacter.MaleCharacterId or FemaleCharacterId.
        /// </summary>
        public void OnBtnCharacterClick(int playerCharacterId)
        {
            SoundManager.PlayButtonGeneral();
            SelectCharacter(playerCharacterId);
        }

        private void SelectCharacter(int playerCharacterId)
        {
            _playerCharacterId = playerCharacterId;
            MaleSelected.gameObject.SetActive(playerCharacterId == PlayerCharacter.MaleCharacterId);
            FemaleSelected.gameObject.SetActive(playerCharacterId == PlayerCharacter.FemaleCharacterId);
        }

        /// <summary>
        /// The name comes from the name field when it is submitted.
        /// </summary>
        public void OnBtnStartClick(string playerName)
        {
            SoundManager.PlayButtonGeneral();
            UserService.InitGame(playerName, _playerCharacterId);
            UserService.CheckFinishTutorial("AskForNameDialog");
            UserService.CheckStartTutorial("IntroDialog");
            Close();
        }
    }
}
