/*
 * A request to insert one domain object. Execute and ExecuteAsync hand it to the
 * DomainObjectContext singleton.
 */
using System;
using System.Threading.Tasks;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm.Request
{
    public class InsertRequest : RequestBase
    {
        #region .ctors

        protected InsertRequest(Type type) : base(type)
        {
        }

        internal InsertRequest(Type type, IDomainObject entity)
            : this(type)
        {
            Entity = entity;
        }

        #endregion

        #region Properties

        public IDomainObject Entity { get; set; }

        public Action<InsertResponse> Callback { get; set; }

        #endregion

        #region Creation methods

        /// <summary>
        /// The recorded type is typeof(T), not the runtime type, so Create&lt;View&gt;(new
        /// SystemView()) records View. A null entity throws ArgumentNullException.
        /// </summary>
        public static InsertRequest Create<T>(IDomainObject entity) where T : IDomainObject
        {
            if (entity == null)
            {
                throw new ArgumentNullException();
            }

            return new InsertRequest(typeof(T))
                       {
                           Entity = entity
                       };
        }

        #endregion

        #region Request execution

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteInsertRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteInsertRequestAsync(this);
        }
        #endregion
    }
}
