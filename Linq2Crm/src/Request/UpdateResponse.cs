/*
 * Result of an update request; it adds nothing to ResponseBase.
 */
namespace Linq2Crm.Request
{
    public class UpdateResponse : ResponseBase
    {
        #region Constructors

        public UpdateResponse()
        {
        }

        #endregion
    }
}
