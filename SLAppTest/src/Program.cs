using System;
using System.Collections.Generic;

using Linq2Crm;

namespace SLApp_Test
{
    /// <summary>
    /// Connects the library to the organization service and runs the commands given, in place of
    /// the page that hosted the ViewModel.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments: [--server http://host:port/] command... Without commands, each line of standard
        /// input is one. Each command is finished before the next starts.
        /// </summary>
        public static void Main(string[] args)
        {
            var context = new DebugContext();
            var server = context.ServerUrl;
            var commands = new List<string>(args);
            var serverIndex = commands.IndexOf("--server");
            if (serverIndex >= 0)
            {
                server = commands[serverIndex + 1];
                commands.RemoveRange(serverIndex, 2);
            }

            var uri = new Uri(server + context.OrganizationName + "/XRMServices/2011/Organization.svc/web");
            DomainObjectContext.OrganizationService = new ConnectionProvider(uri).CreateCrmConnection();

            var viewModel = new ViewModel();
            var command = (SimpleCommand)viewModel.ExecuteCommand;
            if (commands.Count == 0)
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
            }

            foreach (var item in commands)
            {
                command.Execute(item).Wait();
            }
        }
    }
}
