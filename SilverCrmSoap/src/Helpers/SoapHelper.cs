namespace SilverCrmSoap.Helpers
{
    using System.ServiceModel;
    using SilverCrmSoap.CrmSdk;

    /// <summary>
    /// Client side of the organization service's SOAP endpoint.
    /// </summary>
    public static class SoapHelper
    {
        /// <summary>
        /// One channel factory for every connection; each channel gets its own endpoint address.
        /// </summary>
        public static class SoapClient
        {
            public static readonly ChannelFactory<IOrganizationService> ChannelFactory = new ChannelFactory<IOrganizationService>(CreateBinding());

            private static BasicHttpBinding CreateBinding()
            {
                // Query results and metadata can be large, so the message and reader limits are
                // raised to their maximum.
                var binding = new BasicHttpBinding(BasicHttpSecurityMode.None)
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue
                };
                binding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                return binding;
            }
        }
    }
}
