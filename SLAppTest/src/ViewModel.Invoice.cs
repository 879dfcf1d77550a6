/*
 * Builds and removes a set of invoice test records through
 * DomainObjectContext.Instance.ExecuteAsync, one awaited request at a time, because each child
 * record uses the Id its parent has after being inserted. Both methods share the testData list:
 * InsertTestRecord appends each record once its insert succeeds, and CleanUpInvoiceTestData walks
 * it backwards and removes each record once it is deleted. The counts, uniqueName, rnd, Messager
 * and ProgressReporter are members of the ViewModel that both methods read.
 */
namespace SLApp_Test
{
    using Linq2Crm;
    using Linq2Crm.ObjectModel.DomainObject;
    using Linq2Crm.Request;
    using SilverCrmSoap.CrmSdk;
    using SLApp_Test.Model;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class ViewModel
    {
        /// <summary>
        /// Creates an account named from uniqueName, projectCount billable projects for it,
        /// assignmentCount assignments of the current user's employee per project, bookingCount
        /// billable bookings on random dates per assignment, and an invoice for the account. Every
        /// record created is kept in testData, in the order of creation.
        /// </summary>
        private async Task CreateInvoiceTestData()
        {
            // A missing employee throws here, before any insert, so testData is left unchanged.
            user = await GetUser();
            employee = await GetEmployee(user.Id);
            if (employee == null)
            {
                throw new InvalidOperationException("The current user has no employee");
            }

            // Disposing the step at the end of the using block closes it in the log.
            using (Messager.GetNew("Get billable booking type"))
            {
                var bookingTypeRequest = GetRequest.Create<BookingType>();
                bookingTypeRequest.Query = RequestBase.CreateQuery<BookingType>()
                    .Where(x => x.ActivityrecordType == activityrecordtype.Billable);
                // WriteStatus only logs the outcome; a lookup that returns no items leaves
                // billableBookingType null, and the check below stops the run.
                var bookingTypeResponse = (GetResponse)await DomainObjectContext.Instance.ExecuteAsync(bookingTypeRequest);
                Messager.WriteStatus(bookingTypeResponse);
                // When several billable types exist, only the first returned is used.
                billableBookingType = (BookingType)bookingTypeResponse.Items.FirstOrDefault();
            }
            if (billableBookingType == null)
            {
                throw new InvalidOperationException("No billable booking type exists");
            }

            var account = new Account { Name = uniqueName };
            await InsertTestRecord<Account>(account);
            // One reference to the new account serves as customer for every project and for the
            // invoice.
            var customer = new EntityReference { Id = account.Id, LogicalName = "account" };

            // Only bookings count toward progress: with 2 projects, 3 assignments and 4 bookings,
            // total is 24, and the sixth booking reports 6 * 100 / 24 = 25. If any count is zero,
            // the booking loop never runs, so there is no division by zero.
            int total = projectCount * assignmentCount * bookingCount;
            int done = 0;
            for (int p = 1; p <= projectCount; p++)
            {
                var project = new Project
                {
                    Name = string.Format("{0} project {1}", uniqueName, p),
                    Customer = customer,
                    DefaultBookingType = new EntityReference { Id = billableBookingType.Id, LogicalName = "zenlafen_activityrecordtype" },
                    BookingType = bookingtype.Billable,
                    Start = DateTime.Today
                };
                await InsertTestRecord<Project>(project);

                for (int a = 1; a <= assignmentCount; a++)
                {
                    var assignment = new ProjectAssignment
                    {
                        Name = string.Format("{0} on {1}", employee.Name, project.Name),
                        ProjectId = project.Id,
                        EmployeeId = employee.Id
                    };
                    await InsertTestRecord<ProjectAssignment>(assignment);

                    for (int b = 1; b <= bookingCount; b++)
                    {
                        // rnd.Next(0, 60) gives 0 to 59, so dates fall between today and 59 days
                        // ago.
                        var booking = new Booking
                        {
                            Name = string.Format("{0} booking {1}", uniqueName, b),
                            ProjectAssignmentId = assignment.Id,
                            BookingTypeId = billableBookingType.Id,
                            Date = DateTime.Today.AddDays(-rnd.Next(0, 60)),
                            // Half hours from 0.5 to 8.
                            Hours = rnd.Next(1, 17) / 2.0
                        };
                        await InsertTestRecord<Booking>(booking);
                        ProgressReporter(++done * 100 / total);
                    }
                }
            }

            // The invoice is inserted last, so clean-up deletes it first.
            await InsertTestRecord<Invoice>(new Invoice { Name = uniqueName + " invoice", Customer = customer });
            // With 2, 3 and 4 as the counts, testData holds 1 + 2 + 6 + 24 + 1 = 34 records.
            Messager.AddLine(string.Format("Created {0} records: 1 account, {1} projects, {2} assignments, {3} bookings, 1 invoice",
                testData.Count, projectCount, projectCount * assignmentCount, total));
        }

        /// <summary>
        /// Deletes what testData holds, newest first, so no record goes before those that point to
        /// it. A deleted record leaves testData, so a failed clean-up can be run again.
        /// </summary>
        private async Task CleanUpInvoiceTestData()
        {
            int deleted = 0;
            // ToList copies the reversed order, so removing from testData inside the loop does not
            // disturb the enumeration.
            foreach (var record in Enumerable.Reverse(testData).ToList())
            {
                var deleteRequest = DeleteRequest.Create<BaseEntity>(record, DeleteRequest.DeleteType.Delete);
                var deleteResponse = (DeleteResponse)await DomainObjectContext.Instance.ExecuteAsync(deleteRequest);
                if (!deleteResponse.Successful)
                {
                    // A failure leaves this record and all older ones in testData for the next
                    // run.
                    throw deleteResponse.Error;
                }
                testData.Remove(record);
                // deleted + testData.Count stays at the starting count: with 34 records, the
                // seventeenth delete reports 17 * 100 / 34 = 50.
                ProgressReporter(++deleted * 100 / (deleted + testData.Count));
            }
            Messager.AddLine(string.Format("Deleted {0} records", deleted));
        }

        /// <summary>
        /// T picks the entity type of the insert; the record joins testData only after a successful
        /// insert.
        /// </summary>
        private async Task InsertTestRecord<T>(BaseEntity record) where T : IDomainObject
        {
            var insertResponse = (InsertResponse)await DomainObjectContext.Instance.ExecuteAsync(InsertRequest.Create<T>(record));
            if (!insertResponse.Successful)
            {
                throw insertResponse.Error;
            }
            testData.Add(record);
        }
    }
}
