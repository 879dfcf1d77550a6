/*
 * Maps the zenlafen_activityrecordtype entity, whose id field Project.DefaultBookingType points
 * to.
 */
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;
using SilverCrmSoap.CrmSdk;

namespace SLApp_Test.Model
{

	[CrmEntityMapping("zenlafen_activityrecordtype", "zenlafen_name", "zenlafen_activityrecordtypeid")]
	public class BookingType : BaseEntity
	{
		/// <summary>
		/// Stored as an activityrecordtype value, not as a lookup.
		/// </summary>
		[CrmFieldMapping("zenlafen_activityrecordtypebase")]
		public activityrecordtype ActivityrecordType { get; set; }
	}
}
