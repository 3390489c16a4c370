/*
 * Plain card records: the second class repeats the first class's fields and adds a record ID and
 * an owning UserID.
 */
namespace PelvoRio
{
	public class FuelCardDetails
	{
		public long CardNumber { get; set; }

		public int CardType { get; set; }

		public int CardIndex { get; set; }
	}

	public class UserFuelCardDetails
	{
		public long ID { get; set; }

		public int UserID { get; set; }

		public long CardNumber { get; set; }

		public int CardType { get; set; }

		public int CardIndex { get; set; }
	}
}
