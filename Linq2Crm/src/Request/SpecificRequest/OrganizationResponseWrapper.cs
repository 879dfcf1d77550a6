/*
 * Result of a wrapped organization request. Unlike the other responses, Results starts null until
 * something assigns it.
 */
using System.Collections.Generic;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class OrganizationResponseWrapper : ResponseBase
    {
        #region Constructors

        public OrganizationResponseWrapper()
        {
        }

        #endregion

        #region Properties

        public Dictionary<string, object> Results { get; set; }

        #endregion
    }
}
