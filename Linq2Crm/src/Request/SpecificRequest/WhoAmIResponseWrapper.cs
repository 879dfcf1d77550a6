/*
 * Result of a who-am-I request. The user, business unit and organization ids stay Guid.Empty until
 * they are set, and UserSettings starts as an empty dictionary.
 */
using System;
using System.Collections.Generic;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class WhoAmIResponseWrapper : ResponseBase
    {
        #region Constructors

        public WhoAmIResponseWrapper()
        {
            UserSettings = new Dictionary<string, object>();
        }

        #endregion

        #region Properties

        public Guid UserId { get; set; }

        public Guid BusinessUnitId { get; set; }

        public Guid OrganizationId { get; set; }

        public Dictionary<string, object> UserSettings { get; set; }

        #endregion
    }
}
