/*
 * Row type for a SQLite table of sites, read and written through the sqlite-net library that the
 * SQLite namespace provides. Each property maps to a column of the same name. Every column is a
 * string, so any numeric or flag value, such as coordinates or the per-card entries, reaches
 * callers as text.
 */
using SQLite;

namespace PelvoRio
{
	/// <summary>
	/// The attribute names the table "Sites", so the table name does not follow the class name.
	/// </summary>
	[Table("Sites")]
	public class DBItems
	{
		public string CatNo { get; set; }
		public string Brand { get; set; }
		public string SiteName { get; set; }
		public string Street { get; set; }
		public string SecStreet { get; set; }
		public string Suburb { get; set; }
		public string Suburb2 { get; set; }
		public string Town { get; set; }
		public string County { get; set; }
		public string Region { get; set; }
		public string PostCode { get; set; }
		/// <summary>
		/// Longitude and latitude are kept as text, so callers must parse them before doing any
		/// numeric work with a position.
		/// </summary>
		public string Longitude { get; set; }
		public string Latitude { get; set; }
		public string PrimaryRd { get; set; }
		public string SecRd { get; set; }
		public string Telephone { get; set; }
		public string TwentyFourHours { get; set; }
		public string HGVPumps { get; set; }
		public string AllStarNo { get; set; }
		public string KeyfuelsNo { get; set; }
		public string BP { get; set; }
		public string BPBunker { get; set; }
		public string BPPump { get; set; }
		public string Esso { get; set; }
		public string EssoBunker { get; set; }
		public string EssoPump { get; set; }
		public string Fastfuel { get; set; }
		public string Shell { get; set; }
		public string ShellCRT { get; set; }
		public string Onefuelcard { get; set; }
		public string ShellMulti { get; set; }
		public string ShellBunkercard { get; set; }
		public string UKFuels { get; set; }
		public string MyFuel { get; set; }
		public string AllstarOne { get; set; }
	}



}
