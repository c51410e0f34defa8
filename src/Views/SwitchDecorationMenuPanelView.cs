/*
 * The panel keeps the slot it was opened for and lists the owned decorations of the slot's type
 * whose world is 0 or the slot's world. The one currently in the slot is marked with an asterisk.
 * A click picks its decoration by id from that same filtered set, assigns it to the slot,
 * refreshes the decoration menu, commits and closes.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Puts another owned decoration of the same type, made for this world, in a decoration slot.
    /// </summary>
    public class SwitchDecorationMenuPanelView : BasePanelView
    {
        public Text DecorationListText;

        private UserDecorationType _userDecorationType;

        public void Init(UserDecorationType userDecorationType)
        {
            _userDecorationType = userDecorationType;
            UpdateTranslateText();
        }

        private IEnumerable<UserDecoration> GetOwnedDecorations()
        {
            // A WorldMapId of 0 fits every world; for example, a slot in world 3 accepts
            // decorations of world 0 or world 3.
            return UserService.UserDecorationList.Where(x => x.Owned && x.Decoration.DecorationType == _userDecorationType.DecorationType
                && (x.Decoration.WorldMapId == 0 || x.Decoration.WorldMapId == _userDecorationType.WorldMapId));
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_userDecorationType != null)
            {
                DecorationListText.text = string.Join("\n", GetOwnedDecorations().Select(x => x.DecorationId + " " + UserService.GetTranslatedNewMessage(x.Decoration.Name)
                    + (x.DecorationId == _userDecorationType.DecorationId ? " *" : string.Empty)).ToArray());
            }
        }

        public void OnDecorationButtonClick(int decorationId)
        {
            UserDecoration userDecoration = GetOwnedDecorations().FirstOrDefault(x => x.DecorationId == decorationId);
            // An id outside the filtered set, such as an unowned decoration or one of another
            // type, is ignored without sound.
            if (userDecoration != null)
            {
                SoundManager.PlayButtonGeneral();
                UserService.AssignUserDecoration(userDecoration, _userDecorationType);
                ViewManager.DecorationMenuPanelView.UpdateDecorationList();
                InvokeCommitDatabase();
                Close();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
