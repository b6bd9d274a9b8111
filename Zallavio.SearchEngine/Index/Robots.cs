using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The rules of the sites' robots.txt files, read once per site, as they apply to this crawler.
    /// </summary>
    internal class Robots
    {
        /// <summary>The name the crawler gives in its requests and looks for in robots.txt.</summary>
        internal const string UserAgent = "ZallavioSearch";

        private readonly Configuration configuration;
        private readonly Hashtable rulesBySite = new Hashtable();

        internal Robots(Configuration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>Whether robots.txt lets the crawler read the given address: the longest matching rule decides.</summary>
        internal bool IsAllowed(Uri uri)
        {
            string site = uri.GetLeftPart(UriPartial.Authority);
            ArrayList rules = (ArrayList)rulesBySite[site];
            if (rules == null)
            {
                rules = Parse(Read(new Uri(site + "/robots.txt")));
                rulesBySite[site] = rules;
            }
            string path = uri.PathAndQuery;
            Rule decisive = null;
            foreach (Rule rule in rules)
            {
                if (rule.Matches(path) && (decisive == null || rule.Length > decisive.Length || (rule.Length == decisive.Length && rule.Allow)))
                    decisive = rule;
            }
            return decisive == null || decisive.Allow;
        }

        private string Read(Uri robotsUri)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(robotsUri);
                request.UserAgent = UserAgent;
                request.Timeout = Documents.Document.RequestTimeout;
                if (configuration.WebProxySet)
                    request.Proxy = configuration.WebProxy;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return "";
            }
            catch (IOException)
            {
                return "";
            }
        }

        /// <summary>The rules of the group for this crawler, or else of the group for every crawler ("*").</summary>
        internal static ArrayList Parse(string text)
        {
            ArrayList own = null;
            ArrayList any = null;
            ArrayList current = null;
            bool readingAgents = false;
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine;
                int comment = line.IndexOf('#');
                if (comment >= 0)
                    line = line.Substring(0, comment);
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                string field = line.Substring(0, colon).Trim().ToLowerInvariant();
                string value = line.Substring(colon + 1).Trim();
                if (field == "user-agent")
                {
                    if (!readingAgents)
                        current = new ArrayList();
                    readingAgents = true;
                    if (value == "*" && any == null)
                        any = current;
                    else if (value.Length > 1 && UserAgent.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0 && own == null)
                        own = current;
                }
                else if ((field == "disallow" || field == "allow") && current != null)
                {
                    readingAgents = false;
                    if (value.Length > 0)
                        current.Add(new Rule(value, field == "allow"));
                }
                else
                {
                    readingAgents = false;
                }
            }
            return own ?? any ?? new ArrayList();
        }

        internal class Rule
        {
            private readonly Regex pattern;

            internal Rule(string path, bool allow)
            {
                Allow = allow;
                Length = path.Length;
                string expression = "^" + Regex.Escape(path).Replace(@"\*", ".*");
                if (expression.EndsWith(@"\$"))
                    expression = expression.Substring(0, expression.Length - 2) + "$";
                pattern = new Regex(expression);
            }

            internal bool Allow { get; private set; }

            internal int Length { get; private set; }

            internal bool Matches(string path)
            {
                return pattern.IsMatch(path);
            }
        }
    }
}
