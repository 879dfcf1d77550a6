/*
 * Internal enum of three check modes numbered zero to two: none, inserting and updating.
 */
namespace Linq2Crm
{
    internal enum CheckType
    {
        NoCheck = 0,

        Inserting = 1,

        Updating = 2,
    }
}
