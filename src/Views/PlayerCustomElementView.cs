using System;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// One item tile of the player outfit panel: the item's icon, a lock while it is not owned and
    /// a frame while it is selected. A tap hands the tile to the panel.
    /// </summary>
    public class PlayerCustomElementView : BaseElementView
    {
        public Image ItemIcon;
        public GameObject SelectedFrame;
        public GameObject LockIcon;

        private UserPlayerCustom _userPlayerCustom;
        private Action<PlayerCustomElementView> _onClick;

        public void Init(UserPlayerCustom userPlayerCustom, Action<PlayerCustomElementView> onClick)
        {
            _userPlayerCustom = userPlayerCustom;
            _onClick = onClick;
            name = "PlayerCustomElementView" + userPlayerCustom.PlayerCustomId;
            ItemIcon.sprite = ViewManager.MapAtlas.GetSprite(userPlayerCustom.PlayerCustom.GetDisplaySpriteName());
            Deselect();
            UpdateTranslateText();
        }

        public UserPlayerCustom GetUserPlayerCustom()
        {
            return _userPlayerCustom;
        }

        /// <summary>
        /// Also refreshes the lock, so a tile selected again after a claim or buy shows it owned.
        /// </summary>
        public void Select()
        {
            SelectedFrame.SetActive(true);
            LockIcon.SetActive(!_userPlayerCustom.IsOwned());
        }

        public void Deselect()
        {
            SelectedFrame.SetActive(false);
            LockIcon.SetActive(!_userPlayerCustom.IsOwned());
        }

        public void OnElementClick()
        {
            SoundManager.PlayButtonGeneral();
            _onClick(this);
        }
    }
}
