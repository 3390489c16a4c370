/*
 * Plain record describing one card type, with text fields for its name, logo and network IDs.
 */
namespace PelvoRio
{
	public class FuelCards
	{
		public int ID { get; set; }
		public string CardName { get; set; }
		public string CardLogo { get; set; }
		public string NetworkIds { get; set; }
		public string Active { get; set; }	
	}
}
