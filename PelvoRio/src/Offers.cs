/*
 * Plain records for offers in two shapes and for offer categories. Offers keeps its dates as
 * strings and its team and brand lists as string arrays. OfferSearched covers a similar set of
 * fields with camel-case names. It holds dates as DateTime and lists as untyped objects.
 * OffersCategory pairs a category ID and name with a display order.
 */
using System;
using System.Collections.Generic;

namespace PelvoRio
{
	public class Offers
	{
		public int ID { get; set; }
		public string CardTypeIds { get; set; }
		public string[] TeamList { get; set; }
		public Int32 BrandId { get; set; }
		public string[] BrandList { get; set; }
		public string Title { get; set; }
		public string ShortDescription { get; set; }
		public string OfferContent { get; set; }
		public string ThumbImage { get; set; }
		public string LargeImage { get; set; }
		/// <summary>
		/// Start, expiry and the UTC timestamps are stored as text. No date parsing happens in this
		/// class.
		/// </summary>
		public string Startdate { get; set; }
		public string ExpiryDate { get; set; }
		public string PostedBy { get; set; }
		public string ExtLinkURL { get; set; }
		public bool IsHomeOffer { get; set; }
		public bool Expired { get; set; }
		public bool Deleted { get; set; }
		public string CreatedOnUtc { get; set; }
		public string UpdatedOnUtc { get; set; }
		public string href { get; set; }
		public bool Published { get; set; }
		public bool Archived { get; set; }
		/// <summary>
		/// This is text, while the ID in OffersCategory is an int, so matching the two needs a
		/// conversion.
		/// </summary>
		public string OfferCategoryId { get; set; }
	}

	public class OffersCategory
	{
		public int ID { get; set; }
		public string OfferCategoryName { get; set; }
		public int DisplayOrder { get; set; }
	}

	public class OfferSearched
	{
		public int id { get; set; }
		public string cardTypeIds { get; set; }
		/// <summary>
		/// Elements are typed as object, so each entry has to be cast before use.
		/// </summary>
		public List<object> teamList { get; set; }
		public int brandId { get; set; }
		public List<object> brandList { get; set; }
		public string title { get; set; }
		public string shortDescription { get; set; }
		public string offerContent { get; set; }
		public string thumbImage { get; set; }
		public string largeImage { get; set; }
		public string extLinkURL { get; set; }
		public DateTime startdate { get; set; }
		public bool isHomeOffer { get; set; }
		public bool published { get; set; }
		public bool expired { get; set; }
		public bool archived { get; set; }
		public bool deleted { get; set; }
		public DateTime createdOnUtc { get; set; }
		public DateTime updatedOnUtc { get; set; }
		public string offerCategoryId { get; set; }
		/// <summary>
		/// This is the only nullable date in the class, so a missing expiry reads as null and not
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? expiryDate { get; set; }
		public string postedBy { get; set; }
	}
}
