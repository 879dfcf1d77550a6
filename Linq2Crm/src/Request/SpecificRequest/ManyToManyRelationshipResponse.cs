/*
 * Result of a relationship query. Results maps each Guid to a list of Guids and starts empty, not
 * null.
 */
using System;
using System.Collections.Generic;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class ManyToManyRelationshipResponse : ResponseBase
    {
        #region Constructors

        public ManyToManyRelationshipResponse()
        {
            Results = new Dictionary<Guid, List<Guid>>();
        }

        #endregion

        #region Properties

        public Dictionary<Guid, List<Guid>> Results { get; set; }

        #endregion
    }
}
