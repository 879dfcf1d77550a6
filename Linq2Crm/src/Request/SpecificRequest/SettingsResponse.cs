/*
 * Result of a settings request. UserSettings is a string-keyed dictionary that starts empty, so
 * callers can read it without a null check.
 */
using System.Collections.Generic;

namespace Linq2Crm.Request.SpecificRequest
{
    public sealed class SettingsResponse : ResponseBase
    {
        #region Constructors

        public SettingsResponse()
        {
            UserSettings = new Dictionary<string, object>();
        }

        #endregion

        #region Properties

        public Dictionary<string, object> UserSettings { get; set; }

        #endregion
    }
}
