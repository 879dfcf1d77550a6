/*
 * Domain object for the service's task records, with only BaseEntity's members.
 */
using Linq2Crm.ObjectModel.Attributes;

namespace SLApp_Test.Model
{
    [CrmEntityMapping("task", "subject", "activityid")]
    public class AppTask : BaseEntity
    {
    }
}
