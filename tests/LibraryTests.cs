/*
 * Runs the library's requests through the shared DomainObjectContext.Instance against the
 * organization held by ServiceFixture, then checks each response and, where records change, the
 * fixture's stored records. Requests are sent either with Execute and a callback, completing a
 * TaskCompletionSource the test awaits, or with ExecuteAsync. Get, Projects and Stored are the
 * common helpers, and Stored reads fixture.Organization.Records under a lock on the Organization
 * object. The fixed counts in the query tests come from the fixture's data, so tests that add
 * records delete them again at their end. The test that changes the context's static
 * GetRecordsSeed restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading.Tasks;
using CrmOrganizationService;
using Linq2Crm;
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.Attributes;
using Linq2Crm.Request;
using Linq2Crm.Request.SpecificRequest;
using SilverCrmSoap.CrmSdk;
using SLApp_Test;
using SLApp_Test.Model;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Mapped to an entity name the organization does not know, so any request for it that reaches
    /// the service fails; the tests use it to show when no call is made and how a fault comes back.
    /// </summary>
    [CrmEntityMapping("nosuchentity", "name", "nosuchentityid")]
    public class UnknownEntity : BaseEntity
    {
    }

    /// <summary>
    /// A real entity with one mapped column that its metadata lacks, so a query for this type is
    /// refused with ArgumentOutOfRangeException.
    /// </summary>
    [CrmEntityMapping("account", "name", "accountid")]
    public class AccountWithUnknownColumn : BaseEntity
    {
        [CrmFieldMapping("nosuchcolumn")]
        public string Missing { get; set; }
    }

    /// <summary>
    /// Has no members beyond BaseEntity and is used only as the type argument for reading statuses.
    /// </summary>
    [CrmEntityMapping("systemuser", "fullname", "systemuserid")]
    public class SystemUser : BaseEntity
    {
    }

    /// <summary>
    /// xUnit supplies the ServiceFixture through the constructor from the "Service" collection, and
    /// tests in one collection don't run in parallel, which matters because the context and its
    /// settings are static.
    /// </summary>
    [Collection("Service")]
    public class LibraryTests
    {
        /// <summary>
        /// Account id that several queries exclude; the fixture holds five projects for it, and the
        /// insert test reuses it as a customer so the value read back can be compared.
        /// </summary>
        private static readonly Guid ExcludedCustomer = Guid.Parse("A0E6B456-F18B-E211-B221-00155D02C13E");
        private readonly ServiceFixture fixture;

        public LibraryTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Every test shares this one instance, so a setting such as GetRecordsSeed or an
        /// IsBusyChanged handler affects all requests sent while it is in place.
        /// </summary>
        private static DomainObjectContext Context
        {
            get { return DomainObjectContext.Instance; }
        }

        /// <summary>
        /// T only picks the entity for GetRequest.Create; the query is passed through unchanged,
        /// and the cast throws InvalidCastException if another response type comes back. Success is
        /// not checked here, so callers assert it themselves.
        /// </summary>
        private static async Task<GetResponse> Get<T>(IQueryable query) where T : BaseEntity
        {
            var request = GetRequest.Create<T>();
            request.Query = query;
            return (GetResponse)await Context.ExecuteAsync(request);
        }

        private static async Task<List<Project>> Projects(Expression<Func<Project, bool>> filter)
        {
            var response = await Get<Project>(RequestBase.CreateQuery<Project>().Where(filter));
            // The error's text becomes the assertion message, so a failed query shows why it
            // failed.
            Assert.True(response.Successful, response.Error?.ToString());
            return response.Items.Cast<Project>().ToList();
        }

        /// <summary>
        /// Looks up the entity's primary id attribute in the metadata, then returns the first
        /// stored record whose value under that key equals id, or null when none does.
        /// </summary>
        private Dictionary<string, object> Stored(string entityName, Guid id)
        {
            // Code that changes Records while holding the same lock can't run in the middle of
            // this read.
            lock (fixture.Organization)
            {
                var key = fixture.Organization.Metadata[entityName].PrimaryIdAttribute;
                // id.Equals(object) returns false for a value that is not a Guid, such as null,
                // rather than throwing.
                return fixture.Organization.Records[entityName].FirstOrDefault(x => id.Equals(x[key]));
            }
        }

        private static async Task<Employee> InsertEmployee(string firstName)
        {
            // The full name is the first name plus " Test", so "Removed" gives "Removed Test";
            // callers read the object's Id afterwards and expect the insert to have set it.
            var employee = new Employee { Name = firstName + " Test", FirstName = firstName, LastName = "Test" };
            var response = await Context.ExecuteAsync(InsertRequest.Create<Employee>(employee));
            Assert.True(response.Successful, response.Error?.ToString());
            return employee;
        }

        [Fact]
        public async Task WhoAmI_GivesTheCallingUserWithSettings()
        {
            var response = (WhoAmIResponseWrapper)await Context.ExecuteAsync(WhoAmIRequestWrapper.Create());

            Assert.True(response.Successful, response.Error?.ToString());
            Assert.Equal(fixture.Organization.UserId, response.UserId);
            Assert.Equal(fixture.Organization.OrganizationId, response.OrganizationId);
            Assert.Equal(fixture.Organization.BusinessUnitId, response.BusinessUnitId);
            // The user settings come back as a dictionary keyed by attribute name.
            Assert.Equal(1033, response.UserSettings["uilanguageid"]);
        }

        [Fact]
        public async Task Execute_RunsAQueuedGetAndCallsBack()
        {
            var completion = new TaskCompletionSource<GetResponse>();
            var request = GetRequest.Create<Project>();
            request.Query = RequestBase.CreateQuery<Project>().Where(x => x.StateCode == 0 && x.Customer.Id != ExcludedCustomer);
            // The method group fits a callback that takes a GetResponse, so the callback completes
            // the task awaited below.
            request.Callback = completion.SetResult;

            Context.Execute(request);
            var response = await completion.Task;

            Assert.True(response.Successful, response.Error?.ToString());
            // 55 is the number of active projects not belonging to ExcludedCustomer in the
            // fixture's data.
            Assert.Equal(55, response.Items.Count);
        }

        [Fact]
        public async Task ExecuteAsync_FiltersWithEveryOperator()
        {
            // The pair == 100.0 and != 100.0 gives 1 and 54, while the ParentProject pair below
            // gives 10 and 53, so opposite conditions need not add up to the same total.
            Assert.Single(await Projects(x => x.EstimatedEffort == 100.0));
            Assert.Equal(54, (await Projects(x => x.EstimatedEffort != 100.0)).Count);
            // Strict and inclusive bounds differ by one record each: 4 below 50 against 5 at or
            // below it means exactly one project has 50, and likewise one has 500.
            Assert.Equal(4, (await Projects(x => x.EstimatedEffort < 50.0)).Count);
            Assert.Equal(5, (await Projects(x => x.EstimatedEffort <= 50.0)).Count);
            Assert.Equal(5, (await Projects(x => x.EstimatedEffort > 500.0)).Count);
            Assert.Equal(6, (await Projects(x => x.EstimatedEffort >= 500.0)).Count);
            Assert.Equal(10, (await Projects(x => x.ParentProject != null)).Count);
            Assert.Equal(53, (await Projects(x => x.ParentProject == null)).Count);
            // Nine matches, first "Project 01" and last "Project 09" in the ordering test, show
            // that the value is matched as a pattern with % as a wildcard.
            Assert.Equal(9, (await Projects(x => x.Name == "Project 0%")).Count);
            Assert.Equal("Project 01", (await Projects(x => x.Start == new DateTime(2026, 2, 2))).Single().Name);
            Assert.Equal(54, (await Projects(x => x.Start != new DateTime(2026, 2, 2))).Count);
            Assert.Equal(4, (await Projects(x => x.Start >= new DateTime(2026, 12, 1))).Count);
            Assert.Equal(4, (await Projects(x => x.Start <= new DateTime(2026, 1, 31))).Count);
            Assert.Equal(3, (await Projects(x => x.StateCode == RecordStateCode.Inactive)).Count);
            // The condition reaches through the Customer reference to its Id.
            Assert.Equal(5, (await Projects(x => x.Customer.Id == ExcludedCustomer)).Count);
        }

        [Fact]
        public async Task ExecuteAsync_GroupsAndAndOr()
        {
            // All four conditions join with &&; they keep active child projects whose effort lies
            // strictly between 500 and 540.
            Assert.Equal(3, (await Projects(x => x.StateCode == 0 && x.EstimatedEffort > 500.0 && x.ParentProject != null && x.EstimatedEffort < 540.0)).Count);
            Assert.Equal(2, (await Projects(x => x.EstimatedEffort == 10.0 || x.EstimatedEffort == 20.0)).Count);
            // Parentheses must survive as a nested group: of the two projects with effort 10 or
            // 20, only "Project 02" stays.
            Assert.Single(await Projects(x => x.StateCode == 0 && (x.EstimatedEffort == 10.0 || x.EstimatedEffort == 20.0) && x.Name == "Project 02"));
            // && binds inside the right-hand group, so "Project 01" with effort 10 matches and
            // "Project 02" with effort 20 fails the name test.
            Assert.Equal("Project 01", (await Projects(x => x.EstimatedEffort == 10.0 || (x.EstimatedEffort == 20.0 && x.Name == "Project 03"))).Single().Name);
            // Two OR groups joined by AND: effort keeps 01 and 02, the name keeps 02 and 03,
            // leaving only "Project 02".
            Assert.Equal("Project 02", (await Projects(x => (x.EstimatedEffort == 10.0 || x.EstimatedEffort == 20.0) && (x.Name == "Project 02" || x.Name == "Project 03"))).Single().Name);
        }

        [Fact]
        public async Task Contains_BecomesAnInConditionAndAnEmptyOneMakesNoCall()
        {
            var all = await Projects(x => x.Name == "Project 0%");
            var ids = all.Take(3).Select(x => x.Id).ToList();

            // Ids are sorted on both sides because the In query need not return them in the order
            // of the list.
            Assert.Equal(ids.OrderBy(x => x), (await Projects(x => ids.Contains(x.Id))).Select(x => x.Id).OrderBy(x => x));

            // The entity does not exist, so any call to the service would fail.
            var none = new List<Guid>();
            var response = await Get<UnknownEntity>(RequestBase.CreateQuery<UnknownEntity>().Where(x => none.Contains(x.Id)));
            // Success with no items, rather than the fault the service gives for this entity,
            // shows the empty list ended the request before any call.
            Assert.True(response.Successful);
            Assert.Empty(response.Items);
        }

        [Fact]
        public async Task OrderBy_SortsByTheMappedField()
        {
            var ascending = await Get<Project>(RequestBase.CreateQuery<Project>().Where(x => x.Name == "Project 0%").OrderBy(x => x.Name));
            var descending = await Get<Project>(RequestBase.CreateQuery<Project>().Where(x => x.Name == "Project 0%").OrderByDescending(x => x.Name));

            // Names "Project 01" to "Project 09" sort the same ordinally and by number, so the
            // first item reveals the direction.
            Assert.Equal("Project 01", ascending.Items.First().Name);
            Assert.Equal("Project 09", descending.Items.First().Name);
        }

        [Fact]
        public async Task SkipAndTake_LoadInPagesAndReportProgress()
        {
            var all = await Projects(x => x.StateCode == 0 && x.Customer.Id != ExcludedCustomer);
            var reports = new List<int>();
            var request = GetRequest.Create<Project>();
            request.Query = RequestBase.CreateQuery<Project>().Where(x => x.StateCode == 0 && x.Customer.Id != ExcludedCustomer).Skip(20).Take(20);
            // SyncProgress stores each report on the reporting thread, so the list is complete
            // once the request finishes.
            request.ReportProgress = new SyncProgress(reports);
            // With this value the test expects more than two progress reports for a single
            // 20-record page; the finally block puts the shared context back to 250.
            Context.GetRecordsSeed = 7;
            try
            {
                var page = (GetResponse)await Context.ExecuteAsync(request);
                // Skip without Take returns all records after the first 20, 35 of the 55.
                var rest = await Get<Project>(RequestBase.CreateQuery<Project>().Where(x => x.StateCode == 0 && x.Customer.Id != ExcludedCustomer).Skip(20));

                // The page must match the same positions in the unpaged result, so paging keeps
                // the query's order.
                Assert.Equal(all.Skip(20).Take(20).Select(x => x.Id), page.Items.Select(x => x.Id));
                Assert.Equal(all.Skip(20).Select(x => x.Id), rest.Items.Select(x => x.Id));
                Assert.True(reports.Count > 2);
                // Reports must arrive in rising order and end at 100.
                Assert.Equal(reports.OrderBy(x => x), reports);
                Assert.Equal(100, reports.Last());
            }
            finally
            {
                Context.GetRecordsSeed = 250;
            }
        }

        /// <summary>
        /// Progress&lt;T&gt; would post each report through the captured synchronization context or
        /// the thread pool, so reports could arrive late or out of order; this records them
        /// directly instead.
        /// </summary>
        private sealed class SyncProgress : IProgress<int>
        {
            private readonly List<int> reports;

            public SyncProgress(List<int> reports)
            {
                this.reports = reports;
            }

            public void Report(int value)
            {
                reports.Add(value);
            }
        }

        /// <summary>Queues a request without a callback, then one that must still run after it.</summary>
        private static async Task<ResponseBase> QueuedAfter(RequestBase failing)
        {
            // The failing request has no callback, so the only sign that the queue moved on is
            // this second request finishing.
            var next = new TaskCompletionSource<ResponseBase>();
            var whoAmI = WhoAmIRequestWrapper.Create();
            whoAmI.Callback = x => next.SetResult(x);

            // The order matters: the failing request is queued first, and WhoAmI runs only if the
            // queue survives its failure.
            Context.Execute(failing);
            Context.Execute(whoAmI);
            // The timeout turns a stalled queue into a TimeoutException instead of a hung test.
            return await next.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }

        [Fact]
        public async Task UnknownColumn_IsRefusedBeforeTheQuery()
        {
            var response = await Get<AccountWithUnknownColumn>(RequestBase.CreateQuery<AccountWithUnknownColumn>());

            Assert.False(response.Successful);
            // The error type is ArgumentOutOfRangeException, not a service fault, so the unknown
            // column is caught before the query is sent.
            Assert.IsType<ArgumentOutOfRangeException>(response.Error);

            var noCallback = GetRequest.Create<AccountWithUnknownColumn>();
            noCallback.Query = RequestBase.CreateQuery<AccountWithUnknownColumn>();
            Assert.True((await QueuedAfter(noCallback)).Successful);
        }

        [Fact]
        public async Task ServiceFault_IsReportedInTheResponse()
        {
            var response = await Context.ExecuteAsync(InsertRequest.Create<UnknownEntity>(new UnknownEntity { Name = "x" }));

            Assert.False(response.Successful);
            // IsAssignableFrom also accepts the generic FaultException<T> types, which derive from
            // FaultException.
            Assert.IsAssignableFrom<FaultException>(response.Error);
        }

        [Fact]
        public async Task JoinAndLeftJoin_FillTheBooking()
        {
            // The empty list only names the joined entity; the bookings are expected to come from
            // the service, and the last lambda's condition filters the assignments.
            var bookings = new List<Booking>();
            var inner = await Get<ProjectAssignment>(RequestBase.CreateQuery<ProjectAssignment>()
                .Join(bookings, a => a.Id, b => b.ProjectAssignmentId, (a, b) => a.StateCode == 0));
            var left = await Get<ProjectAssignment>(RequestBase.CreateQuery<ProjectAssignment>()
                .LeftJoin(bookings, a => a.Id, b => b.ProjectAssignmentId, (a, b) => a.StateCode == 0));

            var joined = inner.Items.Cast<ProjectAssignment>().ToList();
            // Two assignments have bookings, and each booking points back to its own assignment.
            Assert.Equal(new[] { "Design review", "Kick-off workshop" }, joined.Select(x => x.Booking.Name).OrderBy(x => x));
            Assert.All(joined, x => Assert.Equal(x.Id, x.Booking.ProjectAssignmentId));
            var all = left.Items.Cast<ProjectAssignment>().ToList();
            Assert.Equal(3, all.Count);
            // The left join keeps the third assignment, which has no booking, with a null Booking.
            Assert.Null(all.Single(x => x.Name == "Maria Lopez on Project 02").Booking);

            // zenlafen_projectassignmentid begins with the joined entity's name but stays on the assignment.
            var assignment = all.First().Id;
            // An empty Project list joined on ProjectId, with a condition on the assignment's own
            // id, must return that single assignment.
            var byId = await Get<ProjectAssignment>(RequestBase.CreateQuery<ProjectAssignment>()
                .Join(new List<Project>(), a => a.ProjectId, p => p.Id, (a, p) => a.Id == assignment));
            Assert.True(byId.Successful, byId.Error?.ToString());
            Assert.Equal(assignment, byId.Items.Single().Id);
        }

        [Fact]
        public async Task Views_ListSystemAndPersonalAndFilterAQuery()
        {
            var system = (GetViewResponse)await Context.ExecuteAsync(GetViewRequest.CreateFor<Project>());
            // Passing true adds personal views; the test expects the personal one first and three
            // views in all.
            var all = (GetViewResponse)await Context.ExecuteAsync(GetViewRequest.CreateFor<Project>(true));

            Assert.Equal(new[] { "Active Projects", "Projects Starting In 2026" }, system.Views.Select(x => x.Name));
            Assert.Equal("My Contoso Projects", all.Views.First().Name);
            Assert.Equal(3, all.Views.Count());

            var request = GetRequest.Create<Project>();
            request.Query = RequestBase.CreateQuery<Project>().Where(x => x.ParentProject == null);
            // The first system view, "Active Projects", applies together with the query's
            // condition: 53 projects have no parent, and 50 come back.
            request.UseView = system.Views.First();
            var response = (GetResponse)await Context.ExecuteAsync(request);

            Assert.Equal(50, response.Items.Count);
            // The query asks for no ordering, so the ascending ordinal name order is expected to
            // come from the view.
            Assert.Equal(response.Items.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal), response.Items.Select(x => x.Name));
        }

        [Fact]
        public async Task Insert_StoresTheRecordWithItsConvertedValues()
        {
            // ToString then Guid.Parse gives the id whether the record holds a Guid or its string
            // form.
            var assignment = Guid.Parse(fixture.Organization.Records["zenlafen_projectassignment"][0]["zenlafen_projectassignmentid"].ToString());
            var booking = new Booking { Name = "Insert test", ProjectAssignmentId = assignment, Date = new DateTime(2026, 5, 4, 0, 0, 0, DateTimeKind.Utc), Hours = 1.5 };
            var project = new Project { Name = "Insert test", Customer = new EntityReference { Id = ExcludedCustomer, LogicalName = "account" }, BookingType = bookingtype.NonBillable };

            var response = (InsertResponse)await Context.ExecuteAsync(InsertRequest.Create<Booking>(booking));
            await Context.ExecuteAsync(InsertRequest.Create<Project>(project));

            Assert.True(response.Successful, response.Error?.ToString());
            Assert.Equal(booking.Id, response.Id);
            // The insert sets StatusCode on the object itself.
            Assert.Equal(1, booking.StatusCode);
            var stored = Stored("zenlafen_activityrecord", booking.Id);
            // The Guid property is stored as an EntityReference carrying the assignment's entity
            // name, and a lookup the object leaves unset is stored as null.
            Assert.Equal(assignment, ((EntityReference)stored["zenlafen_projectassignmentid"]).Id);
            Assert.Equal("zenlafen_projectassignment", ((EntityReference)stored["zenlafen_projectassignmentid"]).LogicalName);
            Assert.Null(stored["zenlafen_activityrecordtypeid"]);

            // The project insert's response is not checked; reading the record back shows the
            // option set value and the customer reference survived the round trip.
            var read = (await Projects(x => x.Id == project.Id)).Single();
            Assert.Equal(bookingtype.NonBillable, read.BookingType);
            Assert.Equal(ExcludedCustomer, read.Customer.Id);
            var readBooking = (Booking)(await Get<Booking>(RequestBase.CreateQuery<Booking>().Where(x => x.Id == booking.Id))).Items.Single();
            // Hours and the assignment id must read back as they were written.
            Assert.Equal(1.5, readBooking.Hours);
            Assert.Equal(assignment, readBooking.ProjectAssignmentId);

            await Context.ExecuteAsync(DeleteRequest.Create<Booking>(booking));
            await Context.ExecuteAsync(DeleteRequest.Create<Project>(project));
        }

        [Fact]
        public async Task Update_InsertsANewRecordAndChangesAStoredOne()
        {
            var employee = new Employee { Name = "Update new", FirstName = "New" };
            // The employee has no Id yet, so this update creates the record; the second call
            // changes the stored one.
            var created = await Context.ExecuteAsync(UpdateRequest.Create<Employee>(employee));
            employee.Name = "Update changed";
            var updated = await Context.ExecuteAsync(UpdateRequest.Create<Employee>(employee));

            Assert.True(created.Successful, created.Error?.ToString());
            Assert.True(updated.Successful, updated.Error?.ToString());
            Assert.Equal("Update changed", Stored("zenlafen_employee", employee.Id)["zenlafen_name"]);

            // An attribute that is not valid for update is left out rather than refused.
            var invoice = new Invoice { Name = "Update invoice", InvoiceNumber = "INV-1" };
            await Context.ExecuteAsync(InsertRequest.Create<Invoice>(invoice));
            invoice.InvoiceNumber = "INV-2";
            var invoiceUpdate = await Context.ExecuteAsync(UpdateRequest.Create<Invoice>(invoice));
            Assert.True(invoiceUpdate.Successful, invoiceUpdate.Error?.ToString());
            // The update succeeded, yet the stored number is still INV-1 because invoicenumber was
            // left out of it.
            Assert.Equal("INV-1", Stored("invoice", invoice.Id)["invoicenumber"]);

            await Context.ExecuteAsync(DeleteRequest.Create<Employee>(employee));
            await Context.ExecuteAsync(DeleteRequest.Create<Invoice>(invoice));
        }

        [Fact]
        public async Task Delete_RemovesOrDeactivatesTheRecord()
        {
            var removed = await InsertEmployee("Removed");
            var deactivated = await InsertEmployee("Deactivated");

            var delete = await Context.ExecuteAsync(DeleteRequest.Create<Employee>(removed));
            // The ChangeStatus type keeps the record and sets its state instead of removing it.
            var change = await Context.ExecuteAsync(DeleteRequest.Create<Employee>(deactivated, DeleteRequest.DeleteType.ChangeStatus));

            Assert.True(delete.Successful, delete.Error?.ToString());
            Assert.True(change.Successful, change.Error?.ToString());
            // The default delete removes the record, so Stored returns null.
            Assert.Null(Stored("zenlafen_employee", removed.Id));
            // Deactivation stores state 1 and status 2 as OptionSetValue objects.
            Assert.Equal(1, ((OptionSetValue)Stored("zenlafen_employee", deactivated.Id)["statecode"]).Value);
            Assert.Equal(2, ((OptionSetValue)Stored("zenlafen_employee", deactivated.Id)["statuscode"]).Value);
            await Context.ExecuteAsync(DeleteRequest.Create<Employee>(deactivated));
        }

        [Fact]
        public async Task SetStatus_FollowsTheRequestedStateAndStatus()
        {
            var byDefault = await InsertEmployee("Default");
            var byStatus = await InsertEmployee("Status");

            // Status -1 with Inactive leaves the status to the context; the test expects status 2
            // for state 1.
            var inactive = await Context.ExecuteAsync(SetStatusRequest.Create<Employee>(byDefault, RecordStateCode.Inactive, -1));
            // Status 99 fails with ArgumentOutOfRangeException and leaves the record as it was for
            // the next call.
            var unknown = await Context.ExecuteAsync(SetStatusRequest.Create<Employee>(byStatus, RecordStateCode.Active, 99));
            // Status 2 belongs to the inactive state, which is taken from it.
            var explicitStatus = await Context.ExecuteAsync(SetStatusRequest.Create<Employee>(byStatus, RecordStateCode.Active, 2));

            Assert.True(inactive.Successful, inactive.Error?.ToString());
            Assert.Equal(1, ((OptionSetValue)Stored("zenlafen_employee", byDefault.Id)["statecode"]).Value);
            Assert.Equal(2, ((OptionSetValue)Stored("zenlafen_employee", byDefault.Id)["statuscode"]).Value);
            Assert.True(explicitStatus.Successful, explicitStatus.Error?.ToString());
            Assert.Equal(1, ((OptionSetValue)Stored("zenlafen_employee", byStatus.Id)["statecode"]).Value);
            Assert.False(unknown.Successful);
            Assert.IsType<ArgumentOutOfRangeException>(unknown.Error);

            // A record already in the asked state needs no call: this one is not on the server.
            var absent = new Employee { Id = Guid.NewGuid(), StatusCode = 1, OrigStatusCode = 1 };
            Assert.True((await Context.ExecuteAsync(SetStatusRequest.Create<Employee>(absent, RecordStateCode.Active, -1))).Successful);

            await Context.ExecuteAsync(DeleteRequest.Create<Employee>(byDefault));
            await Context.ExecuteAsync(DeleteRequest.Create<Employee>(byStatus));
        }

        [Fact]
        public async Task ManyToMany_GivesTheLinkedIds()
        {
            // The first stored employee serves as the one id whose linked records are read.
            var employee = Guid.Parse(fixture.Organization.Records["zenlafen_employee"][0]["zenlafen_employeeid"].ToString());
            var request = ManyToManyRelationshipRequest.Create("zenlafen_employee_zenlafen_project", new List<Guid> { employee });

            var response = (ManyToManyRelationshipResponse)await Context.ExecuteAsync(request);

            Assert.True(response.Successful, response.Error?.ToString());
            Assert.Equal(employee, response.Results.Keys.Single());
            // The results are keyed by each requested id; this employee has three linked records
            // in the fixture.
            Assert.Equal(3, response.Results[employee].Count);
            // An unknown relationship sent without a callback must not stop the WhoAmI queued
            // after it.
            Assert.True((await QueuedAfter(ManyToManyRelationshipRequest.Create("nosuchrelationship", new List<Guid> { employee }))).Successful);
        }

        [Fact]
        public async Task OrganizationRequest_GivesTheRawResults()
        {
            var response = (OrganizationResponseWrapper)await Context.ExecuteAsync(
                OrganizationRequestWrapper.Create(new OrganizationRequest { RequestName = "WhoAmI" }));
            var refused = await Context.ExecuteAsync(OrganizationRequestWrapper.Create(new OrganizationRequest { RequestName = "NoSuchRequest" }));

            Assert.Equal(fixture.Organization.UserId, response.Results["UserId"]);
            Assert.False(refused.Successful);
        }

        [Fact]
        public async Task Settings_GivesTheUsersSettings()
        {
            var response = (SettingsResponse)await Context.ExecuteAsync(SettingsRequest.Create(fixture.Organization.UserId));

            Assert.True(response.Successful, response.Error?.ToString());
            // The date format comes from the fixture's user settings.
            Assert.Equal("M/d/yyyy", response.UserSettings["dateformatstring"]);
        }

        [Fact]
        public async Task Statuses_ComeByCallbackThenAtOnceAndAsync()
        {
            var completion = new TaskCompletionSource<Dictionary<RecordStateCode, Dictionary<int, string>>>();
            // With a callback the first call returns null, and the statuses arrive through the
            // callback; the error argument is ignored.
            var first = Context.GetStatuses<SystemUser>(0, (statuses, ex) => completion.SetResult(statuses));
            var byCallback = await completion.Task;
            // Called only after the callback has delivered, and the test expects it to return the
            // same Active statuses directly.
            var atOnce = Context.GetStatuses<SystemUser>();
            var tasks = await Context.GetStatusesAsync<AppTask>(1033);

            Assert.Null(first);
            Assert.Equal("Inactive", byCallback[RecordStateCode.Inactive][2]);
            Assert.Equal(byCallback[RecordStateCode.Active], atOnce[RecordStateCode.Active]);
            Assert.Equal(new[] { 2, 3, 4, 7 }, tasks.Item1[RecordStateCode.Active].Keys.OrderBy(x => x));
            // Item1 maps each state to status values and labels; AppTask has a state beyond Active
            // and Inactive, reached by casting 2.
            Assert.Equal("Canceled", tasks.Item1[(RecordStateCode)2][6]);
        }

        [Fact]
        public async Task OptionSet_GivesValuesAndLabels()
        {
            var options = await Context.GetOptionSet<Project>("zenlafen_type");

            // A null Item2 means no error; Item1 maps option values to their labels.
            Assert.Null(options.Item2);
            Assert.Equal("Billable", options.Item1[(int)bookingtype.Billable]);
            Assert.Equal("Non-billable", options.Item1[(int)bookingtype.NonBillable]);
        }

        [Fact]
        public async Task Batch_CallsItsPostbackOnceAndIsBusyWhileItRuns()
        {
            var states = new List<bool>();
            // Continuations run asynchronously, so code awaiting these tasks does not run inline
            // inside the context's callback or event handler.
            var postback = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var idle = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler handler = (sender, args) =>
            {
                var busy = DomainObjectContext.IsBusy;
                // The handler can run on worker threads, so the shared list is locked while
                // adding.
                lock (states) states.Add(busy);
                // Idle is signalled only by a not-busy event that comes after the postback, so
                // earlier idle events are ignored.
                if (!busy && postback.Task.IsCompleted) idle.TrySetResult(true);
            };
            var first = GetRequest.Create<Project>();
            first.Query = RequestBase.CreateQuery<Project>().Where(x => x.Name == "Project 01");
            var second = WhoAmIRequestWrapper.Create();
            var done = new List<string>();
            first.Callback = x => done.Add("get");
            second.Callback = x => done.Add("whoami");

            DomainObjectContext.IsBusyChanged += handler;
            try
            {
                Context.Execute(() => postback.SetResult(DomainObjectContext.IsBusy), first, second);
                // The idle event comes late, on a worker thread.
                await idle.Task.WaitAsync(TimeSpan.FromSeconds(30));
            }
            finally
            {
                // The handler is removed even when waiting times out, since the event is static
                // and would outlive the test.
                DomainObjectContext.IsBusyChanged -= handler;
            }

            // The postback runs once the last request is done, while the context still counts it.
            Assert.Equal(new[] { "get", "whoami" }, done);
            // The postback saw IsBusy as true.
            Assert.True(await postback.Task);
            Assert.Contains(true, states);
            Assert.False(DomainObjectContext.IsBusy);

            // A batch queued while an earlier one still waits gets its own postback.
            var firstBatch = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var secondBatch = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Context.Execute(() => firstBatch.SetResult(true), WhoAmIRequestWrapper.Create(), WhoAmIRequestWrapper.Create());
            Context.Execute(() => secondBatch.SetResult(true), WhoAmIRequestWrapper.Create(), WhoAmIRequestWrapper.Create());
            // Both postbacks must run, even though the second batch is queued while the first
            // still waits.
            await Task.WhenAll(firstBatch.Task, secondBatch.Task).WaitAsync(TimeSpan.FromSeconds(30));

            var asyncDone = false;
            // first and second are sent again with their callbacks still set, so the count is 2
            // from the first batch plus 2, and the postback must run after both.
            await Context.ExecuteAsync(() => asyncDone = done.Count == 4, first, second);
            Assert.True(asyncDone);
        }

        [Fact]
        public void DefaultGridView_ReadsTheViewGuid()
        {
            var id = Guid.NewGuid();
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(Linq2Crm.ObjectModel.DomainObject.Iternal.DefaultGridView));
            // ViewId is written in the braced "B" format; the test expects it read back as a Guid.
            var xml = "<DefaultGridView xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\"><EntityTypeCode>10</EntityTypeCode><ViewId>" + id.ToString("B") + "</ViewId></DefaultGridView>";

            var view = (Linq2Crm.ObjectModel.DomainObject.Iternal.DefaultGridView)serializer.ReadObject(System.Xml.XmlReader.Create(new System.IO.StringReader(xml)));

            Assert.Equal(id, view.ViewGuid);
            // A new instance without a deserialized ViewId gives Guid.Empty.
            Assert.Equal(Guid.Empty, new Linq2Crm.ObjectModel.DomainObject.Iternal.DefaultGridView().ViewGuid);
        }
    }
}
