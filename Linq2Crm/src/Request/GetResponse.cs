/*
 * Result of a get request.
 */
using System.Collections.Generic;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm.Request
{
    public class GetResponse : ResponseBase
    {
        #region Constructors

        public GetResponse()
        {
            // Items starts as an empty list and Successful as false, so callers can read both
            // before anything fills them.
            Items = new List<IDomainObject>();
            Successful = false;

        }

        #endregion

        #region Fields

        public List<IDomainObject> Items;

        #endregion
    }
}
