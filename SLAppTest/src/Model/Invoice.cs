/*
 * Maps CRM invoice records by invoiceid, exposing customer and currency lookups and the invoice
 * number.
 */
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;

using SilverCrmSoap.CrmSdk;

namespace SLApp_Test.Model
{
    [CrmEntityMapping("invoice", "name", "invoiceid")]
    public class Invoice : BaseEntity
    {
        /// <summary>
        /// Reference whose target entity type is not fixed here.
        /// </summary>
        [CrmFieldMapping("customerid")]
        public EntityReference Customer { get; set; }

        [CrmFieldMapping("transactioncurrencyid")]
        public EntityReference Currency { get; set; }

        /// <summary>
        /// Plain text value, not a lookup.
        /// </summary>
        [CrmFieldMapping("invoicenumber")]
        public string InvoiceNumber { get; set; }
    }
}
