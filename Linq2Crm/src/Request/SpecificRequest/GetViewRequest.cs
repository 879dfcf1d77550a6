/*
 * Asks for the views defined for one domain object type. CreateFor<T> records the type and whether
 * to take user views. Only the async path works, and ExecuteAsync awaits
 * DomainObjectContext.ExecuteGetViewRequest.
 */
using System;
using System.Threading.Tasks;
using Linq2Crm.ObjectModel.DomainObject;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class GetViewRequest : RequestBase
    {
        #region Constructors

        private GetViewRequest(Type type)
            : base(type)
        {
        }

        #endregion

        #region Properties

        internal QueryExpression Expression { get; set; }

        public bool UseUserQuery { get; set; }

        #endregion

        #region Methods

        internal override void Execute()
        {
            // Any caller of the synchronous path gets NotImplementedException, so callers must
            // await ExecuteAsync.
            throw new NotImplementedException("Use ExecuteAsync instead");
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteGetViewRequest(this);
        }

        public static GetViewRequest CreateFor<T>(bool takeUserView = false) where T : IDomainObject
        {
            return new GetViewRequest(typeof(T)) { UseUserQuery = takeUserView };
        }

        #endregion 
    }
}
