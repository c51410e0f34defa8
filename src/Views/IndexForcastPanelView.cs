using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The result of a bet on an index company: the forecast target, the price reached and what
    /// claiming pays.
    /// </summary>
    public class IndexForcastPanelView : BasePanelView
    {
        public Text CompanyNameText;
        public Text TargetPriceText;
        public Text ResultPriceText;
        public Text ClaimCoinText;
        public GameObject WinContainer;
        public GameObject LoseContainer;

        private UserIndexCompany _userIndexCompany;

        public void Init(UserIndexCompany userIndexCompany)
        {
            _userIndexCompany = userIndexCompany;
            bool isWin = userIndexCompany.IsWin;
            WinContainer.SetActive(isWin);
            LoseContainer.SetActive(!isWin);
            TargetPriceText.text = Converters.ShortenNumberText(userIndexCompany.CurrentIndexRecommendation.TargetIndexPrice);
            ResultPriceText.text = Converters.ShortenNumberText(userIndexCompany.ResultIndexPrice);
            ClaimCoinText.text = Converters.ShortenNumberText(isWin ? UserService.GetTotalClaimCoin(userIndexCompany) : 0);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_userIndexCompany != null)
            {
                CompanyNameText.text = UserService.GetTranslatedNewMessage(_userIndexCompany.IndexCompany.CompanyName);
            }
        }

        public void OnClaimButtonClick()
        {
            if (_userIndexCompany.IsWin)
            {
                SoundManager.PlayButtonSell();
                EffectManager.MassiveCoinEffect(null);
            }
            else
            {
                SoundManager.PlayButtonGeneral();
            }
            UserService.ClaimIndexCompanyOfferResult(_userIndexCompany);
            InvokeCommitDatabase();
            Close();
        }
    }
}
