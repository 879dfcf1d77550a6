/*
 * Maps CRM account records by accountid, with name as the name field.
 */
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;

using SilverCrmSoap.CrmSdk;




namespace SLApp_Test.Model
{
	[CrmEntityMapping("account", "name", "accountid")]
    public class Account : BaseEntity
    {

		/// <summary>
		/// Lookup to the account's transaction currency.
		/// </summary>
		[CrmFieldMapping("transactioncurrencyid")]
		public EntityReference Currency { get; set; }

    }
}
