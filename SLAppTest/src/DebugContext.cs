/*
 * Supplies a fixed organization name and server address; both setters ignore assigned values.
 */
namespace SLApp_Test
{
    public class DebugContext
    {
        public string OrganizationName { get { return "TestSystem21"; } set { } }
        public string ServerUrl { get { return "http://crm-dev.example:5555/"; } set { } }
    }
}
