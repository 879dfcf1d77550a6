/*
 * The base for requests. It holds the domain object type and an optional Query, and subclasses
 * supply Execute and ExecuteAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Linq2Crm.Request
{
    public abstract class RequestBase
    {
        #region .ctors

        protected RequestBase(Type type)
        {
            DomainObjectType = type;
        }

        #endregion

        #region Properties

        public IQueryable Query { get; set; }

        internal Type DomainObjectType { get; set; }

        #endregion

        #region Static creators

        public static IQueryable<T> CreateQuery<T>()
        {
            // The queryable wraps a new empty list, so enumerating it directly yields no elements.
            return new List<T>().AsQueryable();
        }

        #endregion

        #region Abstract methods

        internal abstract void Execute();
        internal abstract Task<ResponseBase> ExecuteAsync();

        #endregion
    }
}
