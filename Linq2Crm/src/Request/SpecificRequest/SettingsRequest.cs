/*
 * Requests the settings of one user by id. The public constructor chains to the private one with a
 * null type, so the request has no domain object type. Create is a shorthand for that constructor,
 * and both execute paths forward to the DomainObjectContext singleton.
 */
using System;
using System.Threading.Tasks;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class SettingsRequest : RequestBase
    {
        #region Constructors

        private SettingsRequest(Type type)
            : base(type)
        {
        }

        #endregion

        #region Properties

        public Action<SettingsResponse> Callback { get; set; }

        #endregion

        #region Methods

        public SettingsRequest(Guid userId) : this(null)
        {
            UserId = userId;
        }

        /// <summary>
        /// The setter is private, so the id can only be set through the constructor.
        /// </summary>
        public Guid UserId { get; private set; }

        internal override void Execute()
        {
            DomainObjectContext.Instance.ExecuteSettingsRequest(this);
        }

        internal async override Task<ResponseBase> ExecuteAsync()
        {
            return await DomainObjectContext.Instance.ExecuteSettingsRequestAsync(this);
        }

        public static SettingsRequest Create(Guid userId)
        {
            return new SettingsRequest(userId);
        }

        #endregion
    }
}
