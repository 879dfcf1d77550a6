/*
 * Describes a read of domain objects of one type. Create<T> seeds the base Query with an empty
 * in-memory queryable of T, which callers can shape with LINQ before the request runs. Execute and
 * ExecuteAsync both hand the request to the DomainObjectContext singleton, and only the async path
 * passes ReportProgress along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm.Request
{
    public class GetRequest : RequestBase
    {
        #region Constructors

        private GetRequest(Type type)
            : base(type)
        {
        }

        #endregion

        #region Properties

        public Action<GetResponse> Callback { get; set; }

        public IProgress<int> ReportProgress { get; set; }

        #endregion

        #region Methods

        public static GetRequest Create<T>() where T : IDomainObject
        {
            // The empty List<T> only supplies an IQueryable<T> of the right element type; its
            // contents are not read in this file.
            return new GetRequest(typeof(T)) {Query = (new List<T>()).AsQueryable()};
        }

        #endregion

        #region CRM5 private area

        public View UseView { get; set; }

        public bool BackgroundTask { get; set; }

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteGetRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteGetRequestAsync(this, this.ReportProgress);
        }

        #endregion
    }
}
