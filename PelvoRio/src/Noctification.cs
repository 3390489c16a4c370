/*
 * Plain records for notifications. NoticationRead stores one user's read state for one
 * notification. Notification carries the notification's content and its timestamp.
 */
using System;
namespace PelvoRio
{
	public class NoticationRead
	{
		public int NotificationId { get; set; }
		public int UserId { get; set; }
		public bool IsRead { get; set; }
		public string Offerss { get; set; }
	}

	public class Notification
	{
		public int ID { get; set; }
		public string NotificationRef { get; set; }
		public int NotificationRefId { get; set; }
		public string Title { get; set; }
		public string ShortDescription { get; set; }
		public string Description { get; set; }
		public string Offerss { get; set; }
		/// <summary>
		/// Under Newtonsoft.Json, the JSON key "notificationDateTime" fills Datetime, because the
		/// property name differs from the key.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("notificationDateTime")]
		public DateTime Datetime { get; set; }
	}
}
