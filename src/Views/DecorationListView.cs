using Melsatra;

namespace IXNETEC.Views
{
    /// <summary>
    /// The office decorations of the current world. Nothing is drawn here; a gem or token that a
    /// decoration pops is collected at once.
    /// </summary>
    public class DecorationListView : BaseView
    {
        public void Init()
        {
            OnWorldMapChanged();
        }

        public void OnWorldMapChanged()
        {
            ClearDisposables();
            foreach (var userDecorationType in UserService.GetUserDecorationTypeList())
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(userDecorationType, () => userDecorationType.TriggerPopGem, OnTriggerPop));
                AddDisposable(PropertyWeakSubscription.Subscribe(userDecorationType, () => userDecorationType.TriggerPopToken, OnTriggerPop));
            }
        }

        /// <summary>
        /// Each pending pop is cleared before it is credited; the clearing write notifies again and
        /// finds nothing left to collect.
        /// </summary>
        public void OnTriggerPop()
        {
            foreach (var userDecorationType in UserService.GetUserDecorationTypeList())
            {
                int gem = userDecorationType.TriggerPopGem;
                int token = userDecorationType.TriggerPopToken;
                if (gem > 0)
                {
                    userDecorationType.TriggerPopGem = 0;
                    UserService.EarnGem(gem);
                }
                if (token > 0)
                {
                    userDecorationType.TriggerPopToken = 0;
                    UserService.EarnToken(token);
                }
            }
        }
    }
}
