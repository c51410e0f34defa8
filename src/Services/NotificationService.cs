/*
 * Provides notification entry points; the receive handler writes the message to the Unity log and
 * ignores the extra data and the active flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IXNETEC.Services
{
	public class NotificationService
	{
		public void Init(string appId, string googleProjectId = null)
		{
			
		}
		
		private static void OnNotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive) 
		{
			Debug.Log("recevie notification: " + message);
		}
		
		public void ScheduleLocalNotification()
		{
          
        
		}
	}
}
