/*
 * Checks that a URL can be fetched, logging the failure and returning false when the request
 * fails.
 */
using System;
using System.Net;

namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    public class PageTester
    {
        private Logger logger;

        public PageTester(Logger logger)
        {
            this.logger = logger;
        }

        public bool RunTest(string url)
        {
            using (WebClient wc = new WebClient())
            {
                if (System.Configuration.ConfigurationManager.AppSettings["publicationCredentials"] != null)
                {
                    // The setting is split on spaces; the first token is used as the user name and
                    // the second as the password.
                    string[] parts = System.Configuration.ConfigurationManager.AppSettings["publicationCredentials"].Split(' ');
                    wc.Credentials = new NetworkCredential(parts[0], parts[1]);
                }

                try
                {
                    // Only opening the response matters; its stream is closed unread. Exceptions
                    // other than the two caught below propagate to the caller.
                    wc.OpenRead(url).Close();
                }
                catch (System.UriFormatException e)
                {
                    logger.Log("Test failed with UriFormatException: " + e.ToString());
                    return false;
                }
                catch (WebException e)
                {
                    logger.Log("Test failed with exception: " + e.ToString());
                    return false;
                }
                return true;
            }
        }

    }

}
