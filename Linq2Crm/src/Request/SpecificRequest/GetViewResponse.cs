/*
 * Result of a view lookup. Views starts as an empty sequence, not null, so callers can enumerate
 * it before any views are assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class GetViewResponse : ResponseBase
    {
        #region Constructors

        public GetViewResponse()
        {
            Views = Enumerable.Empty<View>();
        }

        #endregion

        #region Properties

        public IEnumerable<View> Views { get; set; }

        #endregion
    }
}
