/*
 * A request to delete one domain object, where DeleteMethod chooses between deleting and changing
 * status. Both Execute and ExecuteAsync hand the request to the DomainObjectContext singleton.
 * Create is the only way to build one from outside, because the constructor is protected.
 */
using System;
using System.Threading.Tasks;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm.Request
{
    public class DeleteRequest : RequestBase
    {
        public enum DeleteType
        {
            ChangeStatus,
            Delete
        }

        #region .ctors

        protected DeleteRequest(Type type)
            : base(type)
        {
        }

        #endregion

        #region Properties

        public DeleteType DeleteMethod { get; set; }

        public IDomainObject Entity { get; set; }

        public Action<DeleteResponse> Callback { get; set; }

        #endregion

        #region Creation methods

        /// <summary>
        /// T only constrains the call; the recorded type comes from entity.GetType(). A null entity
        /// throws ArgumentNullException, and the method defaults to Delete.
        /// </summary>
        public static DeleteRequest Create<T>(IDomainObject entity, DeleteType type = DeleteType.Delete)
            where T : IDomainObject
        {
            if (entity == null)
            {
                throw new ArgumentNullException();
            }

            return new DeleteRequest(entity.GetType())
                       {
                           DeleteMethod = type,
                           Entity = entity
                       };
        }

        #endregion

        #region Request execution

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteDeleteRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteDeleteRequestAsync(this);
        }
        #endregion
    }
}
