/*
 * Describes a query over a many-to-many relationship, given by name and filtered by ids on the
 * first side and optionally on the second. The base gets null as its type because no single domain
 * object type applies. Create is the only way to build one, and the name and filters can't be
 * changed outside the class afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class ManyToManyRelationshipRequest : RequestBase
    {
        #region Constructors

        private ManyToManyRelationshipRequest()
            : base(null)
        {
        }

        #endregion

        #region Properties

        internal string ManyToManyRelationshipName { get; private set; }

        public Action<ManyToManyRelationshipResponse> Callback { get; set; }

        internal List<Guid> FirstEntityFilter { get; private set; }

        internal List<Guid> SecondEntityFilter { get; private set; }

        /// <summary>
        /// Unlike the other internals, InnerMetadata has an internal setter, so code in the
        /// assembly can attach relationship metadata after creation.
        /// </summary>
        internal ManyToManyRelationshipMetadata InnerMetadata { get; set; }

        #endregion

        #region Methods

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteRelationshipRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteRelationshipRequestAsync(this);
        }

        /// <summary>
        /// No argument is checked: a null name or first filter is stored as given, and the second
        /// filter defaults to null.
        /// </summary>
        public static ManyToManyRelationshipRequest Create(string relationShipName, List<Guid> firstEntityFilter,
                                                           List<Guid> secondEntityFilter = null)
        {
            return new ManyToManyRelationshipRequest
            {
                ManyToManyRelationshipName = relationShipName,
                FirstEntityFilter = firstEntityFilter,
                SecondEntityFilter = secondEntityFilter
            };
        }

        #endregion
    }
}
