using System;
using System.Collections.Generic;

namespace SLApp_Test.Model
{
    /// <summary>
    /// The user the connection runs as, with the settings the service keeps for that user.
    /// </summary>
    public class User
    {
        public Guid Id { get; set; }

        public Guid BusinessUnitId { get; set; }

        public Guid OrganizationId { get; set; }

        public Dictionary<string, object> UserSettings { get; set; }
    }
}
