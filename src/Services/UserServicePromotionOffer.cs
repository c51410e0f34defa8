/*
 * Loads the Facebook invite reward tiers, keyed by invite count, and gives each tier a player row.
 * _finishInvite stays true only while every tier's row has State 2, and it is worked out again on
 * init and on each claim.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        [Preload]
        public Dictionary<int, FacebookInvite> FacebookInviteDictionary
        {
            get
            {
                if (_FacebookInviteDictionary == null)
                    _FacebookInviteDictionary = FacebookInviteDao.GetAll().ToDictionary(x => x.InviteAmount);
                return _FacebookInviteDictionary;
            }
        }

        [Preload]
        public Dictionary<int, UserFacebookInvite> UserFacebookInviteDictionary
        {
            get
            {
                if (_userFacebookInviteDictionary == null)
                    _userFacebookInviteDictionary = UserFacebookInviteDao.GetAll().ToDictionary(x => x.InviteAmount);
                return _userFacebookInviteDictionary;
            }
        }

        public UserFacebookInvite GetUserFacebookInvite(int inviteAmount)
        {
            return UserFacebookInviteDictionary.ContainsKey(inviteAmount) ? UserFacebookInviteDictionary[inviteAmount] : null;
        }

        public bool IsFinishInvite()
        {
            return _finishInvite;
        }

        /// <summary>
        /// Run before ChangeInviteToClaimState, because that method reads a row for every tier and
        /// those rows are made here when missing.
        /// </summary>
        public void InitFacebookInvite()
        {
            _finishInvite = true;
            foreach (var item in FacebookInviteDictionary)
            {
                UserFacebookInvite ufi = GetUserFacebookInvite(item.Key);
                if (ufi == null)
                {
                    ufi = new UserFacebookInvite();
                    ufi.InviteAmount = item.Key;
                    ufi.State = 0;
                    UserFacebookInviteDao.Create(ufi);
                    UserFacebookInviteDictionary[item.Key] = ufi;
                }
                ufi.FacebookInvite = item.Value;

                // A tier in any state other than 2 means the invites are not all finished.
                if (ufi.State != 2)
                    _finishInvite = false;
            }
        }

        /// <summary>
        /// Sets the given row to State 2 and saves it. It then checks every tier again, even when
        /// ufi is null.
        /// </summary>
        public void ChangeInviteToClaimState(UserFacebookInvite ufi)
        {
            if (ufi != null)
            {
                ufi.State = 2;
                UserFacebookInviteDao.Save(ufi);
            }

            _finishInvite = true;
            foreach (var item in FacebookInviteDictionary)
            {
                UserFacebookInvite tempUfi = GetUserFacebookInvite(item.Key);
                if (tempUfi.State != 2)
                    _finishInvite = false;
            }
        }
    }
}
