/*
 * Maps the zenlafen_project entity to a typed class whose properties the Linq2Crm attributes tie
 * to CRM fields. Lookups are EntityReference values, while dates and estimated hours are nullable
 * so unset fields can be held.
 */
using System;

using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;

using SilverCrmSoap.CrmSdk;

using SLApp_Test.Model;

namespace SLApp_Test
{
    /// <summary>
    /// The debugger shows Stop under the label End.
    /// </summary>
    [CrmEntityMapping("zenlafen_project", "zenlafen_projectname", "zenlafen_projectid")]
    [System.Diagnostics.DebuggerDisplay("StatusCode: {StatusCode}; State: {StateCode}; Start: {Start}; End: {Stop}; Name: {Name}")]
    public class Project : BaseEntity
    {
        /// <summary>
        /// Reference to another record through the base-project lookup field.
        /// </summary>
        [CrmFieldMapping("zenlafen_baseprojectlookup")]
        public EntityReference ParentProject { get; set; }

        [CrmFieldMapping("zenlafen_estimatehours")]
        public double? EstimatedEffort { get; set; }

        [CrmFieldMapping("zenlafen_start")]
        public DateTime? Start { get; set; }

        [CrmFieldMapping("zenlafen_stop")]
        public DateTime? Stop { get; set; }

        [CrmFieldMapping("zenlafen_projectorganizerlookup")]
        public EntityReference ProjectManager { get; set; }

        /// <summary>
        /// Its target field is zenlafen_activityrecordtypeid, so this points to a BookingType
        /// record.
        /// </summary>
        [CrmFieldMapping("zenlafen_defaultactivityrecordtypeid")]
        public EntityReference DefaultBookingType { get; set; }

        [CrmFieldMapping("zenlafen_accountlookup")]
        public EntityReference Customer { get; set; }

        /// <summary>
        /// Currency lookup, mapped to the same field name as in Account and Invoice.
        /// </summary>
        [CrmFieldMapping("transactioncurrencyid")]
        public EntityReference Currency { get; set; }

        /// <summary>
        /// Value of the bookingtype type, separate from DefaultBookingType, which references a
        /// BookingType record.
        /// </summary>
        [CrmFieldMapping("zenlafen_type")]
        public bookingtype BookingType { get; set; }
    }
}
