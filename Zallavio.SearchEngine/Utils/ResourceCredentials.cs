using System.Net;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// A user name and password for a web site that the crawler reads.
    /// </summary>
    public class ResourceCredentials
    {
        public ResourceCredentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public NetworkCredential ToNetworkCredential()
        {
            return new NetworkCredential(UserName, Password);
        }
    }
}
