/*
 * Public record states, Active as zero and Inactive as one; SetStatusRequest casts them to int.
 */
namespace Linq2Crm.ObjectModel
{
    public enum RecordStateCode
    {
        Active = 0,

        Inactive = 1,
    }
}
