/*
 * Keeps the service address given to the constructor. Each CreateCrmConnection call builds an
 * endpoint from that address and asks the shared SoapHelper client's channel factory for a new
 * IOrganizationService channel.
 */
using System;
using System.Windows;
using SilverCrmSoap.CrmSdk;
using SilverCrmSoap.Helpers;

namespace Linq2Crm
{
    public class ConnectionProvider
    {
        #region Constructors

        public ConnectionProvider(Uri serviceUri)
        {
            Uri = serviceUri;
        }

        #endregion

        #region Properties

        protected Uri Uri { get; set; }

        #endregion

        #region Methods

        public IOrganizationService CreateCrmConnection()
        {
            // The constructor stores a null Uri without complaint; it fails here, when ToString is
            // called.
            var endPoint = new System.ServiceModel.EndpointAddress(this.Uri.ToString());

            return SoapHelper.SoapClient.ChannelFactory.CreateChannel(endPoint);
        }

        #endregion
    }

}
