using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CrmOrganizationService;
using Linq2Crm;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SLApp_Test;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Starts the organization-service stand-in on a free loopback port with its shipped data and
    /// connects the context to it as the program's start does.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public ServiceFixture()
        {
            Service = CrmOrganizationService.Program.Start(new[] { "--urls", "http://127.0.0.1:0" });
            Organization = Service.Services.GetRequiredService<Organization>();
            var server = Service.Urls.First() + "/";
            var uri = new Uri(server + new DebugContext().OrganizationName + "/XRMServices/2011/Organization.svc/web");
            DomainObjectContext.OrganizationService = new ConnectionProvider(uri).CreateCrmConnection();
        }

        public WebApplication Service { get; }

        public Organization Organization { get; }

        public void Dispose()
        {
            Service.StopAsync().Wait();
        }

        /// <summary>Runs program commands through ViewModel.ExecuteCommand and returns what Tracer wrote.</summary>
        public static async Task<string> Run(ViewModel viewModel, params string[] commands)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                foreach (var command in commands)
                {
                    await ((SimpleCommand)viewModel.ExecuteCommand).Execute(command);
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }

    /// <summary>The context is a static singleton, so every test that uses it runs in this one collection.</summary>
    [CollectionDefinition("Service")]
    public sealed class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
