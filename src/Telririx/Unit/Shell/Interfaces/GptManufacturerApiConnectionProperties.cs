/*
 * Connection settings for a remote API: an endpoint, a user name and password, and user pool and
 * client identifiers.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class GptManufacturerApiConnectionProperties
    {
        public string Endpoint { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string UserPoolId { get; set; }

        public string ClientId { get; set; }

    }
}
