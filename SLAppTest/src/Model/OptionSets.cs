namespace SLApp_Test.Model
{
    /// <summary>
    /// Options of zenlafen_project.zenlafen_type.
    /// </summary>
    public enum bookingtype
    {
        Billable = 100000000,

        NonBillable = 100000001,
    }

    /// <summary>
    /// Options of zenlafen_activityrecordtype.zenlafen_activityrecordtypebase.
    /// </summary>
    public enum activityrecordtype
    {
        Billable = 100000000,

        NonBillable = 100000001,
    }
}
