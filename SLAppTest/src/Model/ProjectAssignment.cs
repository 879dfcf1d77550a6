using System;

using Linq2Crm.ObjectModel.Attributes;

namespace SLApp_Test.Model
{
    [CrmEntityMapping("zenlafen_projectassignment", "zenlafen_name", "zenlafen_projectassignmentid")]
    public class ProjectAssignment : BaseEntity
    {
        [CrmFieldMapping("zenlafen_projectid")]
        public Guid ProjectId { get; set; }

        [CrmFieldMapping("zenlafen_employeeid")]
        public Guid EmployeeId { get; set; }

        /// <summary>
        /// Filled by a join or left join with bookings; null when nothing was joined.
        /// </summary>
        public Booking Booking { get; set; }
    }
}
