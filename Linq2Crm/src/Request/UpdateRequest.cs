/*
 * Describes an update of one domain object. Create<T> rejects a null entity, then sets the base
 * Query through CreateQuery<T> and stores the entity. The DomainObjectContext singleton performs
 * the update through Execute or ExecuteAsync.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Linq2Crm.ObjectModel.DomainObject;
using SilverCrmSoap.CrmSdk;

namespace Linq2Crm.Request
{
    public sealed class UpdateRequest : RequestBase
    {
        #region Constructors

        private UpdateRequest(Type type)
            : base(type)
        {
        }

        #endregion

        #region Properties

        public IDomainObject Entity { get; set; }

        public Action<UpdateResponse> Callback { get; set; }

        #endregion

        #region Methods

        public static UpdateRequest Create<T>(IDomainObject entity) where T : IDomainObject
        {
            if(entity == null)
            {
                throw new ArgumentNullException();
            }

            // T and the entity's runtime type are not compared, so the type recorded in the base
            // can differ from the entity's.
            return new UpdateRequest(typeof(T)) {Query = CreateQuery<T>(), Entity = entity};
        }

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteUpdateRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteUpdateRequestAsync(this);
        }

        #endregion
    }
}
