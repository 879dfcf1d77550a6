/*
 * An employee record with first name, last name and the system user it works as.
 * CreateInvoiceTestData requires one for the current user and puts it on every assignment it
 * creates.
 */
using System;

using Linq2Crm.ObjectModel.Attributes;

namespace SLApp_Test.Model
{
    [CrmEntityMapping("zenlafen_employee", "zenlafen_name", "zenlafen_employeeid")]
    public class Employee : BaseEntity
    {
        /// <summary>
        /// Mapped as a plain string; nothing here joins it with LastName.
        /// </summary>
        [CrmFieldMapping("zenlafen_firstname")]
        public string FirstName { get; set; }

        [CrmFieldMapping("zenlafen_lastname")]
        public string LastName { get; set; }

        /// <summary>
        /// The system user this employee works as.
        /// </summary>
        [CrmFieldMapping("zenlafen_systemuserid")]
        public Guid SystemUserId { get; set; }
    }
}
