/*
 * Schedules a fixed set of local reminder notifications at growing delays, and reports through
 * analytics which notification the app was opened from. Initialize first starts the
 * launch-notification lookup. It then cancels every pending local notification before scheduling
 * new ones, so calling it on each launch replaces the old set instead of adding to it. Nothing is
 * scheduled when the user's notification setting is off.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Welrinor;

namespace Welrinor{
	public class LocalNotifications : WelrinorSingleton<LocalNotifications> {
		public bool isTest = false;
		
		/// <summary>
		/// Delays in hours; Initialize converts each to seconds, so 24 becomes 86400.
		/// </summary>
		int[] HOUR_GAP = new int[]{24,48,70,120,240};
		
		private NotificationMessage[] missYouNotifications;
		
		public void Initialize(){
			CheckOpenNotificationId();
			UM_NotificationController.instance.CancelAllLocalNotifications();
			if(WelrinorSetting.Instance.userSetting.notificationOn){
				foreach(var h in HOUR_GAP){
					Schedule(h*3600);
				}
			}
		}
		private NotificationMessage[] MissYouNotifications{
			get{
				if(missYouNotifications == null){
					// Built once on first use. Each scheduled reminder gets one message picked at
					// random, so the same text can repeat across reminders.
					missYouNotifications = new NotificationMessage[]{
						new NotificationMessage("Pooh the Piggy Bank", "Your piggy bank is missing you, let's collect some coins"),
						new NotificationMessage("Piggy Bank - Crossy Piggy Game", "Piggy bank is feeling lonely with you, come back"),
                        new NotificationMessage("Save your money", "Double your money, let's put some coins in Piggy Bank"),
                        new NotificationMessage("Double your money", "Cutest piggy bank is the only bank which pay"),
                        new NotificationMessage("Piggy Froggy & Puppy", "We are missing you, come collect some coins"),
                        new NotificationMessage("Piggy Bank", "Your friends are scoring high on leaderboard, come catch up"),
                        new NotificationMessage("Piggy Bank - Crossy Piggy Game", "Jumper, Prosperous, High Score - let's beat them all."),
                        new NotificationMessage("Piggy Bank is hungry", "Pooh the Piggy, Freddy the Froggy, Puff the Puppy - who is the cutest?"),
					};
				}
				return missYouNotifications;
			}
		}
		
		public class NotificationMessage{
			public string Title;
			public string Message;
			public string IconName;
			public NotificationMessage(){}
			public NotificationMessage(string title, string message){
				Title = title;
				Message = message;
			}
			public NotificationMessage(string title, string message, string iconName){
				Title = title;
				Message = message;
				IconName = iconName;
			}		
		}
		
		private int Schedule(int pendingSeconds){
			if (UM_NotificationController.IsDestroyed) {
				return -1;
			}
			NotificationMessage notification = WelrinorRandom.pickRandom(MissYouNotifications);
			// Test mode turns the seconds back into the hour count, so a 24-hour reminder fires
			// after 24 seconds.
			if(isTest){
				pendingSeconds /= 3600;
				Debug.Log("--Testing local notifications: "+pendingSeconds + " : " + notification.Title);
			}
			if(pendingSeconds == 0){
				Debug.LogWarning("["+pendingSeconds+"] : " + notification.Title + " , " + notification.Message);
			}
			// Only Title and Message are passed; IconName is not used here.
			UM_NotificationController.instance.ScheduleLocalNotification( notification.Title, notification.Message, pendingSeconds);
			return -1;
		}
		
		private void CheckOpenNotificationId(){
			// Subscribes before starting the load so the callback is not missed;
			// OnNotificationIdLoaded removes itself, so it handles one result per call.
			AndroidNotificationManager.instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
			AndroidNotificationManager.instance.LocadAppLaunchNotificationId();
		}
		
		private void OnNotificationIdLoaded(int id){
			WelrinorLog.Info("Opened application from notification ID: " + id);
			AndroidNotificationManager.instance.OnNotificationIdLoaded -= OnNotificationIdLoaded;
			// An id of -1 is not looked up. Otherwise the first pending notification with the same
			// id is reported with its title, its message and the current session count.
			if(id != -1){
				List<LocalNotificationTemplate> pendingNotifications = AndroidNotificationManager.instance.LoadPendingNotifications(true);
				foreach (LocalNotificationTemplate localNotification in pendingNotifications) {
					if(localNotification.id == id){
						GoogleAnalytics.Client.SendEventHit("Notifications", localNotification.title, localNotification.message, LocalAnalytics.Instance.GetAppSessionCount()); 
						break;
					}
				}
			}
		}
	}
}
