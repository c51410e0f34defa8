/*
 * Shows a gained trader's head, body, name and star rank and, when the trader was already owned,
 * what the duplicate paid instead. Init stores the payouts and images, UpdateTranslateText writes
 * the texts, and Close turns UI raycasting back on before closing.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Full-screen reveal of a gained trader. The opener turns the UI input off; closing the
    /// reveal turns it back on.
    /// </summary>
    public class EarnTraderOverlayView : BasePanelView
    {
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderNameText;
        public Text TraderRankText;
        public GameObject DuplicateContainer;
        public Text DuplicateText;

        private Trader _trader;
        private int _duplicateLearning;
        private int _duplicateToken;
        private int _duplicateGem;

        public void Init(Trader trader, int duplicateLearning, int duplicateToken, int duplicateGem, bool isAlreadyOwned)
        {
            _trader = trader;
            _duplicateLearning = duplicateLearning;
            _duplicateToken = duplicateToken;
            _duplicateGem = duplicateGem;
            TraderHead.sprite = ViewManager.GetHeadSprite(trader);
            TraderBody.sprite = ViewManager.GetBodySprite(trader);
            // The duplicate line is made visible only for an already owned trader, though its text
            // is still written either way.
            DuplicateContainer.SetActive(isAlreadyOwned);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_trader == null)
            {
                return;
            }
            TraderNameText.text = UserService.GetTranslatedNewMessage(_trader.Name);
            // One star character is drawn per rank point; for example, rank 3 gives "***".
            TraderRankText.text = new string('*', _trader.TraderRank);
            // Only the one currency a duplicate paid is shown.
            string currency = _duplicateLearning > 0 ? "Learning" : _duplicateToken > 0 ? "Token" : "Gem";
            // The three amounts are summed; for example, learning 0, token 50 and gem 0 shows +50
            // with the token name. If all three are zero, the name falls back to gem.
            DuplicateText.text = "+" + Converters.ShortenNumberText(_duplicateLearning + _duplicateToken + _duplicateGem) + " " + UserService.GetTranslatedNewMessage(CurrencyType.GetKey(currency));
        }

        public void OnBtnOKClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // Raycasting is switched back on here, so every way of closing the reveal re-enables
            // input.
            ViewManager.EnableGraphicRaycaster(true);
            base.Close(transition);
        }
    }
}
