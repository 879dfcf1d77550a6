/*
 * A booking record holding hours on a date for one project assignment and booking type. Each
 * property is tied to its attribute through CrmFieldMapping.
 */
using System;

using Linq2Crm.ObjectModel.Attributes;

namespace SLApp_Test.Model
{
    [CrmEntityMapping("zenlafen_activityrecord", "zenlafen_name", "zenlafen_activityrecordid")]
    public class Booking : BaseEntity
    {
        /// <summary>
        /// CreateInvoiceTestData sets this to the Id of the assignment it has just inserted.
        /// </summary>
        [CrmFieldMapping("zenlafen_projectassignmentid")]
        public Guid ProjectAssignmentId { get; set; }

        /// <summary>
        /// Points to a BookingType record.
        /// </summary>
        [CrmFieldMapping("zenlafen_activityrecordtypeid")]
        public Guid BookingTypeId { get; set; }

        [CrmFieldMapping("zenlafen_date")]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Nullable, so a booking without hours keeps null rather than zero.
        /// </summary>
        [CrmFieldMapping("zenlafen_hours")]
        public double? Hours { get; set; }
    }
}
