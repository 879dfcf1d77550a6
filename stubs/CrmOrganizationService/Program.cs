// Stand-in for the CRM organization service: serves its SOAP endpoint for the one organization
// held in memory, loaded from a JSON file (--data path; default: organization.json beside it).
using SoapCore;

namespace CrmOrganizationService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = Start(args);
            Console.WriteLine("Organization service for {0} listening on {1}", app.Services.GetRequiredService<Organization>().Name, string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Builds and starts the service on the address given with --urls; port 0 takes a free one,
        /// which app.Urls then tells.
        /// </summary>
        public static WebApplication Start(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var dataFile = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "organization.json");
            var organization = Organization.Load(dataFile);
            builder.Services.AddSoapCore();
            builder.Services.AddSingleton(organization);
            builder.Services.AddSingleton<IOrganizationServiceHost, OrganizationService>();

            var app = builder.Build();
            ((IApplicationBuilder)app).UseSoapEndpoint<IOrganizationServiceHost>(
                "/" + organization.Name + "/XRMServices/2011/Organization.svc/web", new SoapEncoderOptions(), SoapSerializer.DataContractSerializer);
            app.Start();
            return app;
        }
    }
}
