/*
 * Wraps a lazily created Melsatra.SocialService.SocialService behind ISocialService and adds an
 * Inited flag so that repeated Init calls answer at once. Init stores the caller's callback and
 * passes achievement progress to the inner service. When that completes, it records the result in
 * Inited and fires the stored callback once. SignOut clears the flag, so the next Init reaches the
 * inner service again. Other members forward directly: achievement reports catch exceptions and
 * log them, and score submissions only log whether they succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Melsatra.SocialService;

namespace IXNETEC.Services
{
    public class SocialService
    {
        public bool Inited = false;
        Action<bool> _initCB;
        private ISocialService _socialService;
        
        /// <summary>
        /// Created on first access, so nothing is built until a member is used.
        /// </summary>
        private ISocialService _SocialService
        {
            get
            {
                if( _socialService == null)
                {
                    _socialService = new Melsatra.SocialService.SocialService();
                }
                
                return _socialService;
            }
        }
        
        public void Init(Dictionary<string, float> achievementProgress, Action<bool> cb = null)
        {
            // When already initialised, the callback gets true and the inner service is not called
            // again.
            if( Inited)
            {
                if( cb != null)
                    cb(true);
                return;
            }
            
            _initCB = cb;
            
            _SocialService.Init(achievementProgress, success =>
            {
                // A failed init leaves Inited false, so a later Init retries.
                Inited = success;
                
                if( _initCB != null)
                {
                    // The field is cleared before invoking, so a stored callback fires at most
                    // once.
                    var callback = _initCB;
                    _initCB = null;
                    
                    callback(success);
                }
            });
        }
        
         
        public void ShowAchievements()
        {
             _SocialService.ShowAchievement();
        }
        
        public void ReportAchievementProgress(string achievementId, float value)
        {
            try
            {
                _SocialService.SubmitAchievement(achievementId, value);
            }catch(Exception ex)
            {
                Debug.Log("exception: " + ex.Message);
            }
        }
        
        
        public void ShowLeaderBoard(string leaderboardId)
        {
            _SocialService.ShowLeaderboard(leaderboardId);
        }
        
        public void ReportLeaderBoardScore(string leaderboardId, long score)
        {
            // The reported rank is ignored.
            _SocialService.SubmitScore(leaderboardId, score, (success, rank) =>
            {
                Debug.Log("Leaderboard SubmitScore: suceess = " + success);
            });
        }
        
        public void SignOut()
        {
            Inited = false;
            _SocialService.SignOut();
        }
        
       /// <summary>
       /// This should only be called when cannot init at the begining
       /// </summary>
        public void SignIn(Action<bool> cb)
        {
            _SocialService.SignIn(cb);
        }
        
        public bool CanInitAtBegin()
        {
            return _SocialService.CanInitAtBegin();
        }
        
        public void ShowNativeShare(string message)
        {
            _SocialService.ShareMedia(message, null);
        }
    }
}
