/*
 * Runs a test screen that sends CRM requests through the shared Linq2Crm DomainObjectContext and
 * writes each result to a Tracer. ExecuteCommand passes a string key to RunCommand. RunCommand
 * switches on that key, builds a get, insert, update, delete, set-status, who-am-I or view
 * request, awaits ExecuteAsync on DomainObjectContext.Instance, and logs the outcome. Some
 * commands depend on earlier ones: createemployee stores the new employee in empl, which
 * getinserted, updatelastemployee, deactivatelastemployee and deletelastcreatedemployee then
 * reuse, and getviews fills views for getprojectswithrandomview. Property change events are posted
 * to the deployment dispatcher.
 */
namespace SLApp_Test
{
    using Linq2Crm;
    using Linq2Crm.ObjectModel;
    using Linq2Crm.ObjectModel.DomainObject;
    using Linq2Crm.Request;
    using Linq2Crm.Request.SpecificRequest;
    using SilverCrmSoap.CrmSdk;
    using SLApp_Test.Model;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    public partial class ViewModel : INotifyPropertyChanged
    {
        private bool _isBusy;
        private Tracer _messager;
        /// <summary>
        /// Holds the employee from the last createemployee or getinserted command; the update,
        /// deactivate and delete commands act on whatever it holds.
        /// </summary>
        private Employee empl;
        /// <summary>
        /// Filled by getviews only after a successful response; getprojectswithrandomview picks
        /// from it and refuses to run while it is null or empty.
        /// </summary>
        private IEnumerable<View> views;
        private string _busyContent;
        /// <summary>
        /// Built by the whoami command from the response's user id, business unit, organization and
        /// settings.
        /// </summary>
        private User _systemUser;
        private BookingType billableBookingType;
        private User user;
        private Employee employee;

        /// <summary>
        /// Text shown while busy; ProgressReporter sets it, and each set raises a change
        /// notification through the dispatcher.
        /// </summary>
        public string BusyContent
        {
            get
            {
                return _busyContent;
            }
            set
            {
                _busyContent = value;
                OnPropertyChanged("BusyContent");
            }
        }

        private Random rand = new Random();
        private Random rnd = new Random();
        private string uniqueName = "KAWABANGA";
        private int bookingCount = 190;
        private int assignmentCount = 1;
        private int projectCount = 1;
        private List<BaseEntity> testData = new List<BaseEntity>();


        /// <summary>
        /// Wires the busy flag to the shared context and creates the single command that routes
        /// every key to RunCommand.
        /// </summary>
        public ViewModel()
        {
            // The context's busy state is static, so this handler copies
            // DomainObjectContext.IsBusy into this instance's IsBusy whenever the context reports
            // a change.
            DomainObjectContext.IsBusyChanged += (sender, args) => { IsBusy = DomainObjectContext.IsBusy; };
            // The command parameter is passed through unchanged and becomes the key that
            // RunCommand switches on.
            ExecuteCommand = new SimpleCommand((x) => RunCommand(x), null);
        }

        public Tracer Messager
        {
            get
            {
                // The tracer is created on the first read and reused after that; assigning the
                // setter replaces it for all later log writes.
                return _messager ?? (_messager = new Tracer());
            }
            set
            {
                _messager = value;
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Set once in the constructor; replacing it from outside would stop keys from reaching
        /// RunCommand.
        /// </summary>
        public ICommand ExecuteCommand { get; set; }

        /// <summary>
        /// Notifies bindings asynchronously: the handler runs later on the dispatcher thread, not
        /// inside the setter's call.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local means that an unsubscribe after the null check
            // cannot leave a null delegate to be invoked.
            var handler = PropertyChanged;
            if (handler != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => handler(this, new PropertyChangedEventArgs(name)));
            }
        }

        /// <summary>
        /// Dispatches one test command by key. Each case awaits its request, casts the response to
        /// the type it expects, and writes details only when Messager.WriteStatus returns true. A
        /// cast to the wrong response type throws InvalidCastException.
        /// </summary>
        protected async Task RunCommand(object o)
        {
            // Anything that is not a non-empty string goes to the else branch; a non-empty string
            // with no matching case falls to default and writes nothing.
            if (o is string && !string.IsNullOrEmpty((o as string)))
            {
                switch (o as string)
                {
                    #region Get Project
                    // The four project cases share one filter and differ only in paging. This one
                    // skips 20 and takes 20, so against 55 matching projects it returns the 21st
                    // to the 40th.
                    case "take_skip":
                        {
                            var getProjects1Request = GetRequest.Create<Project>();
                            // Keeps only active projects and drops those whose customer has the
                            // one fixed id.
                            getProjects1Request.Query = RequestBase.CreateQuery<Project>().Where(x => x.StateCode == RecordStateCode.Active &&
                                x.Customer.Id != Guid.Parse("A0E6B456-F18B-E211-B221-00155D02C13E"))
                                .Skip(20).Take(20);
                            var gp1resp = (GetResponse)await Linq2Crm.DomainObjectContext.Instance.ExecuteAsync(getProjects1Request);
                            // WriteStatus decides whether the count and the closing line are
                            // written; on a false result the case writes nothing more.
                            if (Messager.WriteStatus(gp1resp))
                            {
                                Messager.AddLine("Count: " + gp1resp.Items.Count());
                                Messager.CloseLine();
                            }
                            break;
                        }
                    // Takes only the first 20 matching projects, so 55 matches give a count of 20
                    // and 8 matches give 8.
                    case "take":
                        {
                            var getProjects2Request = GetRequest.Create<Project>();
                            getProjects2Request.Query = RequestBase.CreateQuery<Project>()
                                .Where(x => x.StateCode == RecordStateCode.Active &&
                                            x.Customer.Id != Guid.Parse("A0E6B456-F18B-E211-B221-00155D02C13E"))
                                .Take(20);
                            var gp2resp = (GetResponse)await Linq2Crm.DomainObjectContext.Instance.ExecuteAsync(getProjects2Request);
                            if (Messager.WriteStatus(gp2resp))
                            {
                                Messager.AddLine("Count: " + gp2resp.Items.Count());
                                Messager.CloseLine();
                            }
                            break;
                        }
                    // Skips the first 20 matching projects and returns the rest, so 55 matches
                    // give 35 and 12 matches give 0.
                    case "skip":
                        {
                            var getProjects3Request = GetRequest.Create<Project>();
                            getProjects3Request.Query = RequestBase.CreateQuery<Project>()
                                .Where(x => x.StateCode == RecordStateCode.Active &&
                                            x.Customer.Id != Guid.Parse("A0E6B456-F18B-E211-B221-00155D02C13E"))
                                .Skip(20);
                            var gp3resp = (GetResponse)await Linq2Crm.DomainObjectContext.Instance.ExecuteAsync(getProjects3Request);

                            if (Messager.WriteStatus(gp3resp))
                            {
                                Messager.AddLine("Count: " + gp3resp.Items.Count());
                                Messager.CloseLine();
                            }
                            break;
                        }
                    // No paging, so the count is the full number of matching projects.
                    case "get":
                        {
                            var getProjectsRequest = GetRequest.Create<Project>();
                            getProjectsRequest.Query = RequestBase.CreateQuery<Project>()
                                .Where(x => x.StateCode == RecordStateCode.Active &&
                                            x.Customer.Id != Guid.Parse("A0E6B456-F18B-E211-B221-00155D02C13E"));
                            var gpresp = (GetResponse)await Linq2Crm.DomainObjectContext.Instance.ExecuteAsync(getProjectsRequest);

                            if (Messager.WriteStatus(gpresp))
                            {
                                Messager.AddLine("Count: " + gpresp.Items.Count());
                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #region Get Employee
                    // Reloads the employee held in empl by its id. empl must already be set, since
                    // its Id is read when the query is built.
                    case "getinserted":
                        {
                            var getEmployee1Request = GetRequest.Create<Employee>();

                            getEmployee1Request.Query = RequestBase.CreateQuery<Employee>()
                                .Where(x => x.Id == empl.Id);
                            var getem1resp = (GetResponse)await Linq2Crm.DomainObjectContext.Instance.ExecuteAsync(getEmployee1Request);

                            // Any() is checked before First() because First throws on an empty
                            // result.
                            if (Messager.WriteStatus(getem1resp) && getem1resp.Items.Any())
                            {
                                // Replaces empl with the fetched record, so later update,
                                // deactivate and delete commands work on the server's copy.
                                empl = (Employee)getem1resp.Items.First();
                                Messager.AddRecieved(empl.Name);
                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #region Employee Crud
                    // Builds a new employee with fixed names and inserts it. The object is kept in
                    // empl for the follow-up commands whether or not the insert succeeds.
                    case "createemployee":
                        {
                            empl = new Employee
                                       {
                                           FirstName = "LINQ test 1",
                                           LastName = "Some last name"
                                       };
                            var createEmployeeRequest = InsertRequest.Create<Employee>(empl);
                            var ceresp = (InsertResponse)await DomainObjectContext.Instance.ExecuteAsync(createEmployeeRequest);

                            if (Messager.WriteStatus(ceresp))
                            {
                                Messager.CloseLine();
                            }
                            break;
                        }
                    // Deletes the employee held in empl, which has to come from an earlier
                    // createemployee or getinserted.
                    case "deletelastcreatedemployee":
                        {
                            var deleteEmployeeRequest = DeleteRequest.Create<Employee>(empl, DeleteRequest.DeleteType.Delete);
                            var deleteEmployeeResponse = (DeleteResponse)await DomainObjectContext.Instance.ExecuteAsync(deleteEmployeeRequest);

                            if (Messager.WriteStatus(deleteEmployeeResponse))
                            {
                                Messager.CloseLine();
                            }
                            break;
                        }
                    // Sets the employee in empl to the inactive state through a set-status request
                    // instead of an update.
                    case "deactivatelastemployee":
                        {
                            var deactivateEmployeeRequest = SetStatusRequest.Create<Employee>(empl, RecordStateCode.Inactive, -1);
                            var deactivateEmployeeResponse = (ResponseBase)await DomainObjectContext.Instance.ExecuteAsync(deactivateEmployeeRequest);

                            if (Messager.WriteStatus(deactivateEmployeeResponse))
                            {
                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #region Get Lights
                    // Lists the status values the context returns for appointments and for tasks.
                    // Each outer key is written on its own line, then each of its pairs as a tab,
                    // the pair's value, a colon and its key.
                    case "test":
                        {
                            Messager.Start();

                            // The two lookups are awaited one after the other, so the task
                            // statuses are requested only after the appointment statuses arrive.
                            var appointmentStatuses = await DomainObjectContext.Instance.GetStatusesAsync<Appointment>(0);
                            var taskStatuses = await DomainObjectContext.Instance.GetStatusesAsync<AppTask>(0);

                            Messager.AddLine("Appointments: ");
                            foreach (var appointmentStatus in appointmentStatuses.Item1)
                            {
                                Messager.AddLine(appointmentStatus.Key.ToString());
                                foreach (var stateCode in appointmentStatus.Value)
                                {
                                    Messager.AddLine(string.Format("\t{0}:{1}", stateCode.Value, stateCode.Key));
                                }
                            }

                            Messager.AddLine("Tasks: ");
                            foreach (var appTaskStatus in taskStatuses.Item1)
                            {
                                Messager.AddLine(appTaskStatus.Key.ToString());
                                foreach (var stateCode in appTaskStatus.Value)
                                {
                                    Messager.AddLine(string.Format("\t{0}:{1}", stateCode.Value, stateCode.Key));
                                }
                            }


                            Messager.CloseLine();
                            break;
                        }
                    #endregion

                    #region Update
                    // Edits empl in memory, then sends the whole object as an update.
                    case "updatelastemployee":
                        {
                            // Puts the status code's text on both sides of the name. A name X with
                            // status code text 1 becomes 1X1, and running the command again wraps
                            // it again into 11X11.
                            empl.Name = empl.StatusCode + empl.Name + empl.StatusCode;
                            var updateEmplRequest = UpdateRequest.Create<Employee>(empl);
                            var updateEmplResponse = (ResponseBase)await DomainObjectContext.Instance.ExecuteAsync(updateEmplRequest);

                            if (Messager.WriteStatus(updateEmplResponse))
                            {
                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #region Joins

                    #region inner
                    // Builds an inner join from project assignments to bookings on the assignment
                    // id and logs the first returned assignment with its booking.
                    case "getjoin":
                        {

                            var getProjectAssignmentsRequest = GetRequest.Create<ProjectAssignment>();
                            var bookings = new List<Booking>();
                            // The booking list stays empty. It is only passed to Join as the inner
                            // sequence. The result selector is a condition on the assignment
                            // (StateCode is Active), not a projection.
                            getProjectAssignmentsRequest.Query =
                                RequestBase.CreateQuery<ProjectAssignment>()
                                    .Join(bookings, assignment => assignment.Id, booking => booking.ProjectAssignmentId, (assignment, booking) => assignment.StateCode == RecordStateCode.Active);

                            var joinedAssignmentsResponse = (GetResponse)
                                     await DomainObjectContext.Instance.ExecuteAsync(getProjectAssignmentsRequest);

                            if (Messager.WriteStatus(joinedAssignmentsResponse))
                            {
                                // Only the first returned item is logged. Casting a null reference
                                // gives null, so an empty result reaches the null check below
                                // without an exception.
                                var projAssignment = (ProjectAssignment)joinedAssignmentsResponse.Items.FirstOrDefault();
                                // No assignment may be returned, so it is checked before its name
                                // is logged.
                                if (projAssignment != null)
                                {
                                    Messager.AddRecieved("Project " + projAssignment.Name);
                                    // An assignment can come back without a booking, so the
                                    // booking name is written only when Booking is set.
                                    if (projAssignment.Booking != null)
                                    {
                                        Messager.AddLine("Joined booking:  " + projAssignment.Booking.Name);
                                    }
                                }
                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #region left
                    // Same as getjoin, but the query goes through LeftJoin. It uses the same empty
                    // booking list and the same active-state condition as the last argument.
                    case "getleftjoin":
                        {

                            var getProjectAssignmentsRequest = GetRequest.Create<ProjectAssignment>();
                            var bookings = new List<Booking>();
                            getProjectAssignmentsRequest.Query =
                                RequestBase.CreateQuery<ProjectAssignment>()
                                    .LeftJoin(bookings, assignment => assignment.Id, booking => booking.ProjectAssignmentId, (assignment, booking) => assignment.StateCode == RecordStateCode.Active);

                            var joinedAssignmentsResponse = (GetResponse)
                                     await DomainObjectContext.Instance.ExecuteAsync(getProjectAssignmentsRequest);

                            if (Messager.WriteStatus(joinedAssignmentsResponse))
                            {
                                var projAssignment = (ProjectAssignment)joinedAssignmentsResponse.Items.FirstOrDefault();
                                if (projAssignment != null)
                                {
                                    Messager.AddRecieved("Project " + projAssignment.Name);
                                    if (projAssignment.Booking != null)
                                    {
                                        Messager.AddLine("Joined booking:  " + projAssignment.Booking.Name);
                                    }
                                }

                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #endregion


                    #region Requests
                    // Asks who the current user is, writes the user and organization ids, stores a
                    // User built from the response, and lists every user setting.
                    case "whoami":
                        {
                            var whoamiRequest = WhoAmIRequestWrapper.Create();
                            var response = (WhoAmIResponseWrapper)await DomainObjectContext.Instance.ExecuteAsync(whoamiRequest);
                            if (Messager.WriteStatus(response))
                            {
                                Messager.AddLine("UserId: " + response.UserId);
                                Messager.AddLine("OrgId: " + response.OrganizationId);

                                _systemUser = new User
                                                  {
                                                      UserSettings = response.UserSettings,
                                                      Id = response.UserId,
                                                      BusinessUnitId = response.BusinessUnitId,
                                                      OrganizationId = response.OrganizationId
                                                  };

                                // Each setting is written as its key, a colon and a space, then
                                // its value.
                                foreach (var setting in response.UserSettings)
                                {
                                    Messager.AddLine(setting.Key + ": " + setting.Value);
                                }

                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    #region Get Views
                    // Requests the views defined for Project, writes the count and each view's
                    // name, query type, returned type code and id, then keeps the list for
                    // getprojectswithrandomview.
                    case "getviews":
                        {
                            var getViewsRequest = GetViewRequest.CreateFor<Project>(true);
                            var resp = (GetViewResponse)await DomainObjectContext.Instance.ExecuteAsync(getViewsRequest);
                            if (Messager.WriteStatus(resp))
                            {
                                Messager.AddLine(
                                    string.Format("\t ====Count: {0} ===", resp.Views.Count()));
                                Messager.AddLine("");
                                foreach (var view in resp.Views)
                                {
                                    Messager.AddLine(string.Format("Name: {0}", view.Name));
                                    Messager.AddLine(string.Format("\tQuery type: {0}", view.QueryType));
                                    Messager.AddLine(string.Format("\tReturned type code: {0}", view.ReturnedTypeCode));
                                    // The b format writes the Guid's 32 hex digits in hyphenated
                                    // groups inside braces.
                                    Messager.AddLine(string.Format("\tView guid: {0:b}", view.Id));
                                    Messager.AddLine("");
                                }
                                // Stored only inside the success branch, so a failed request keeps
                                // any views loaded earlier.
                                views = resp.Views;
                                Messager.CloseLine();
                            }
                            break;
                        }
                    case "getdefaultviewforproject":
                        {
                            break;
                        }
                    // Queries top-level projects, those with no parent project, through a view
                    // chosen at random from the ones getviews loaded.
                    case "getprojectswithrandomview":
                        {
                            var getProjectsQueryRequest = GetRequest.Create<Project>();
                            // The query is built before the views check, but the request is sent
                            // only after a view has been chosen.
                            getProjectsQueryRequest.Query =
                                RequestBase.CreateQuery<Project>()
                                .Where(x => (x.ParentProject == null));
                            if (views == null || !views.Any())
                            {
                                Messager.AddLine("No views: run getviews first");
                                Messager.CloseLine();
                                break;
                            }
                            // rand.Next(0, n) returns a value from 0 to n-1, so with 3 views the
                            // index is 0, 1 or 2 and always falls inside the array.
                            var  randomView = views.ToArray()[rand.Next(0, views.Count())];
                            Messager.AddLine(string.Format("Random view: {0}", randomView.Name));
                            // Attaching the view makes the request use it along with the LINQ
                            // filter above.
                            getProjectsQueryRequest.UseView =
                                randomView;
                            var getProjectsResp =
                                (GetResponse)
                                await DomainObjectContext.Instance.ExecuteAsync(getProjectsQueryRequest);
                            if (Messager.WriteStatus(getProjectsResp))
                            {
                                Messager.AddLine("Count: " + getProjectsResp.Items.Count());
                                Messager.CloseLine();
                            }

                            break;
                        }
                    #endregion


                    #region Invoice Change
                    // Creates the invoice test data and brackets its log output with start and
                    // DONE banners.
                    case "invoice_createtestdata":
                        {

                            // Any exception from the helper is caught and its message written, so
                            // a failure ends this command without escaping RunCommand; finally
                            // still writes DONE and closes the line.
                            try
                            {
                                Messager.AddLine("-----=======Creating invoice test data=======-------");
                                await CreateInvoiceTestData();
                            }
                            catch (Exception ex)
                            {

                                Messager.AddLine("Exception occured:" + ex.Message);
                            }
                            finally
                            {
                                Messager.AddLine("-----=======DONE=======-----");
                                Messager.CloseLine();
                            }
                            break;
                        }
                        // Removes the invoice test data. It uses the same pattern: an exception is
                        // reduced to its message, and the DONE banner and CloseLine always follow.
                        case "invoice_cleanup":
                        {

                            try
                            {
                                Messager.AddLine("-----=======Clean up after invoice=======-----");
                                await CleanUpInvoiceTestData();
                            }
                            catch (Exception ex)
                            {

                                Messager.AddLine("Exception occured:" + ex.Message);
                            }
                            finally
                            {
                                Messager.AddLine("-----=======DONE=======-----");
                                Messager.CloseLine();
                            }
                            break;
                        }
                    #endregion

                    default:
                        break;
                }
            }
            else
            {
                // Reached for null, empty or non-string parameters.
                Messager.AddLine("Command is unknown");
            }
        }

        /// <summary>
        /// Finds the employee linked to the given system user id and returns the first match, or
        /// null when none exists.
        /// </summary>
        private async Task<Employee> GetEmployee(Guid userId)
        {
            using (Messager.GetNew("Get employee"))
            {
                var getEmplQueryRequest = GetRequest.Create<Employee>();
                // The filter compares SystemUserId with the captured userId, so each call queries
                // for the caller's own value.
                getEmplQueryRequest.Query = RequestBase.CreateQuery<Employee>()
                        .Where(x => x.SystemUserId == userId);
                var getEmplResponse = (GetResponse)await DomainObjectContext.Instance.ExecuteAsync(getEmplQueryRequest);

                // The status is written but its result is ignored; the method returns whatever the
                // response holds either way.
                Messager.WriteStatus(getEmplResponse);

                // FirstOrDefault returns null on an empty result instead of throwing, so callers
                // must handle a missing employee.
                return (Employee)getEmplResponse.Items.FirstOrDefault();
            }
        }

        /// <summary>
        /// Makes a who-am-I request and returns a User with only Id set. Unlike the whoami command
        /// it copies no settings, business unit or organization, and it does not check the status
        /// first.
        /// </summary>
        private async Task<User> GetUser()
        {
            using (Messager.GetNew("Get user"))
            {
                var userrequest = WhoAmIRequestWrapper.Create();
                var response = (WhoAmIResponseWrapper)await DomainObjectContext.Instance.ExecuteAsync(userrequest);
                var user = new User
                {
                    Id = response.UserId,
                };
                return user;
            }
        }

        /// <summary>
        /// Shows a whole-number percentage as busy text, so 45 becomes "Progress: 45%". The update
        /// is queued on the dispatcher, which lets it be called from any thread.
        /// </summary>
        private void ProgressReporter(int i)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => BusyContent = string.Format("Progress: {0}%", i));
        }
    }
}
