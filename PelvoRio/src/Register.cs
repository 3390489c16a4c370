/*
 * Records pairing a user ID with an FCM token; the result class adds an Id.
 */
namespace PelvoRio
{
	public class Register
	{
		public int UserId { get; set; }
		public string FCMToken { get; set; }
	}

	public class RegisterResult : Register
	{
		public int Id { get; set; }
	}
}
