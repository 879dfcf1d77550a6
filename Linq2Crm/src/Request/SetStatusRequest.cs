/*
 * Carries a request to change one entity's state and status codes, and defines the response type
 * it produces. Create<T> rejects a null entity and stores the state as the enum's int value next
 * to the raw status number. Execution goes through the DomainObjectContext singleton, either
 * synchronously or by awaiting its async counterpart.
 */
using System;
using System.Threading.Tasks;
using Linq2Crm.ObjectModel;
using Linq2Crm.ObjectModel.DomainObject;

namespace Linq2Crm.Request
{
    public class SetStatusRequest : RequestBase
    {
        #region Constructors

        protected SetStatusRequest(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// This overload sets both codes but leaves Entity null; only Create&lt;T&gt; checks for a
        /// null entity.
        /// </summary>
        internal SetStatusRequest(Type type, RecordStateCode stateCode, int statusCode)
            : this(type)
        {
            StateCode = (int) stateCode;
            StatusCode = statusCode;
        }

        #endregion

        #region Properties

        public IDomainObject Entity { get; set; }

        public Action<SetStatusResponse> Callback { get; set; }

        public int StatusCode { get; set; }

        public int StateCode { get; set; }

        #endregion

        #region Methods

        public static SetStatusRequest Create<T>(IDomainObject entity, RecordStateCode stateCode, int statusCode)
            where T : IDomainObject
        {
            if(entity == null)
            {
                throw new ArgumentNullException();
            }

            // For example, passing Inactive with status 2 gives StateCode 1 and StatusCode 2.
            return new SetStatusRequest(typeof (T)) {StateCode = (int) stateCode, StatusCode = statusCode, Entity = entity};
        }

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteSetStatusRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteSetStatusRequestAsync(this);
        }

        #endregion
    }

    public class SetStatusResponse : ResponseBase
    {
        #region Constructors

        public SetStatusResponse()
        {
        }

        #endregion
    }
}
