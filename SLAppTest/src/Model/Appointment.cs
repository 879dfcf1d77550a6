/*
 * Maps CRM appointment records by activityid; adds no mapped properties beyond BaseEntity.
 */
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;

using SilverCrmSoap.CrmSdk;

namespace SLApp_Test.Model
{
	[CrmEntityMapping("appointment", "description", "activityid")]
    public class Appointment : BaseEntity
    {
    }
}
