/*
 * Runs the program's commands end to end against the shared service fixture and checks their
 * captured console text and the records held by fixture.Organization. Each test passes command
 * names to ServiceFixture.Run, which runs them in order through one ViewModel and returns
 * everything written. Tests that create data first take a record count, then assert it is back
 * after cleanup, so the shared Organization is left as it was for the rest of the "Service"
 * collection. Reads and edits of the record lists lock on the Organization object.
 */
using System.Linq;
using System.Threading.Tasks;
using SLApp_Test;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>The program's commands, run through ViewModel.ExecuteCommand, checked by what Tracer writes.</summary>
    [Collection("Service")]
    public class ProgramTests
    {
        private readonly ServiceFixture fixture;

        public ProgramTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Reads under the same lock the tests take when they change a record list, so the count is
        /// never taken mid-change.
        /// </summary>
        private int Count(string entityName)
        {
            lock (fixture.Organization)
            {
                return fixture.Organization.Records[entityName].Count;
            }
        }

        [Fact]
        public async Task ProjectQueries_CountWhatTheyTakeAndSkip()
        {
            var output = await ServiceFixture.Run(new ViewModel(), "get", "take", "skip", "take_skip");

            // Keeps only the "Count:" lines, in command order. The 55 projects from get give 20
            // for take, the remaining 35 for skip, and 20 for take_skip.
            Assert.Equal(new[] { "Count: 55", "Count: 20", "Count: 35", "Count: 20" }, output.Split('\n').Select(x => x.Trim()).Where(x => x.StartsWith("Count:")));
        }

        [Fact]
        public async Task EmployeeCommands_CreateReadUpdateDeactivateAndDelete()
        {
            var viewModel = new ViewModel();
            // Baseline taken before anything is created, so the final assertion shows the delete
            // removed exactly what this test added.
            var employees = Count("zenlafen_employee");

            // The same viewModel is reused across both Run calls so the "last" commands act on the
            // employee this run created.
            var output = await ServiceFixture.Run(viewModel, "createemployee", "updatelastemployee", "getinserted", "deactivatelastemployee");
            Assert.DoesNotContain("Error", output);
            Assert.Contains("Received: 11", output);
            var stored = fixture.Organization.Records["zenlafen_employee"].Last();
            Assert.Equal("LINQ test 1", stored["zenlafen_firstname"]);
            // A statecode of 1 is the value the deactivate command leaves on the stored record.
            Assert.Equal(1, ((SilverCrmSoap.CrmSdk.OptionSetValue)stored["statecode"]).Value);

            output = await ServiceFixture.Run(viewModel, "deletelastcreatedemployee");
            Assert.DoesNotContain("Error", output);
            Assert.Equal(employees, Count("zenlafen_employee"));
        }

        [Fact]
        public async Task Test_ListsTheStatusesOfAppointmentsAndTasks()
        {
            var output = await ServiceFixture.Run(new ViewModel(), "test");

            Assert.Contains("Appointments: ", output);
            Assert.Contains("\tOut of Office:6", output);
            Assert.Contains("Tasks: ", output);
            Assert.Contains("\tWaiting on someone else:4", output);
        }

        [Fact]
        public async Task Joins_ShowTheJoinedBooking()
        {
            var output = await ServiceFixture.Run(new ViewModel(), "getjoin", "getleftjoin");

            Assert.Equal(2, output.Split('\n').Count(x => x.Trim() == "Joined booking:  Kick-off workshop"));

            // With no assignment at all, both joins still report their status.
            var assignments = fixture.Organization.Records["zenlafen_projectassignment"];
            // A copy is needed because assignments is the live list that Clear empties.
            var saved = assignments.ToList();
            lock (fixture.Organization) assignments.Clear();
            try
            {
                output = await ServiceFixture.Run(new ViewModel(), "getjoin", "getleftjoin");
            }
            finally
            {
                // Restored in finally so later tests still see the assignments even if the
                // commands throw.
                lock (fixture.Organization) assignments.AddRange(saved);
            }
            // Checked only after the restore, so a failed assertion cannot leave the list empty.
            Assert.Equal(2, output.Split('\n').Count(x => x.Trim() == "Status: OK"));
        }

        [Fact]
        public async Task WhoAmI_ShowsTheUserAndSettings()
        {
            var output = await ServiceFixture.Run(new ViewModel(), "whoami");

            Assert.Contains("UserId: " + fixture.Organization.UserId, output);
            Assert.Contains("uilanguageid: 1033", output);
        }

        [Fact]
        public async Task Views_AreListedThenOneFiltersTheProjects()
        {
            var output = await ServiceFixture.Run(new ViewModel(), "getviews", "getprojectswithrandomview");

            Assert.Contains("====Count: 3 ===", output);
            Assert.Contains("Random view: ", output);
            // The view is picked at random, so any one of these three project counts is accepted.
            Assert.Matches("Count: (18|45|50)", output);
        }

        [Fact]
        public async Task InvoiceTestData_IsCreatedAndCleanedUp()
        {
            var viewModel = new ViewModel();
            var bookings = Count("zenlafen_activityrecord");

            var output = await ServiceFixture.Run(viewModel, "invoice_createtestdata");
            Assert.Contains("Created 194 records", output);
            // Of the 194 records created, 190 are activity records, which is what the count
            // difference shows.
            Assert.Equal(bookings + 190, Count("zenlafen_activityrecord"));
            Assert.Equal("KAWABANGA invoice", fixture.Organization.Records["invoice"].Last()["name"]);

            output = await ServiceFixture.Run(viewModel, "invoice_cleanup");
            Assert.Contains("Deleted 194 records", output);
            Assert.Equal(bookings, Count("zenlafen_activityrecord"));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public async Task EmptyCommand_IsUnknown()
        {
            Assert.Contains("Command is unknown", await ServiceFixture.Run(new ViewModel(), ""));
        }
    }
}
