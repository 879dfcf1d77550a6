/*
 * Wraps a raw CRM SDK OrganizationRequest so it can take the same RequestBase execution path as
 * the typed requests. Create stores the request unchanged and does not check it. Execute and
 * ExecuteAsync both forward the wrapper to the DomainObjectContext singleton.
 */
using System.Threading.Tasks;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class OrganizationRequestWrapper : RequestBase
    {
        #region Constructors

        private OrganizationRequestWrapper()
            : base(null)
        {
        }

        #endregion

        #region Properties

        public OrganizationRequest OrganizationRequest { get; private set; }

        /// <summary>
        /// System.Action is written in full because this file has no using for System.
        /// </summary>
        public System.Action<OrganizationResponseWrapper> Callback { get; set; }

        #endregion

        #region Methods

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteOrganizationRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteOrganizationRequestAsync(this);
        }

        public static OrganizationRequestWrapper Create(OrganizationRequest crmRequest)
        {
            return new OrganizationRequestWrapper {OrganizationRequest = crmRequest};
        }

        #endregion
    }
}
