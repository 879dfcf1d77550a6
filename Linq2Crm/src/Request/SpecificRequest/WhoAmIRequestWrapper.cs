/*
 * Asks the CRM service which user is calling. Create takes no arguments, and the request holds no
 * data of its own apart from its callback. Both execute paths forward to the DomainObjectContext
 * singleton.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class WhoAmIRequestWrapper : RequestBase
    {
        #region Constructors

        private WhoAmIRequestWrapper()
            : base(null)
        {
        }

        #endregion

        #region Properties

        public Action<WhoAmIResponseWrapper> Callback { get; set; }

        internal OrganizationRequest WhoAmIRequest
        {
            // Each read builds a new OrganizationRequest named WhoAmI, so changes made to one
            // returned object are not seen by the next read.
            get { return new OrganizationRequest {RequestName = "WhoAmI"}; }
        }

        #endregion

        #region Methods

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteWhoAmIRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteWhoAmIRequestAsync(this);
        }

        public static WhoAmIRequestWrapper Create()
        {
            return new WhoAmIRequestWrapper();
        }

        #endregion
    }
}
