using System;
using System.Collections;
using System.Text;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The pages of a web site still to read: from the start page, through the links to the same host
    /// (and its sub-domains when the configuration says so), leaving out what robots.txt and the source exclude.
    /// </summary>
    internal class Crawler
    {
        private readonly Uri start;
        private readonly Configuration configuration;
        private readonly ArrayList excludedUrls;
        private readonly Robots robots;
        private readonly Queue queue = new Queue();
        private readonly Hashtable known = new Hashtable();
        private readonly StringBuilder log = new StringBuilder();

        internal Crawler(Uri start, Configuration configuration, ArrayList excludedUrls)
        {
            this.start = start;
            this.configuration = configuration;
            this.excludedUrls = excludedUrls;
            if (configuration.RespectsRobotsTXT)
                robots = new Robots(configuration);
            Enqueue(start);
        }

        /// <summary>How many addresses the crawl has found so far.</summary>
        internal int KnownCount
        {
            get { return known.Count; }
        }

        /// <summary>What the crawl did, line by line.</summary>
        internal StringBuilder Log
        {
            get { return log; }
        }

        /// <summary>The next page to read, or null when there is none left.</summary>
        internal Uri Next()
        {
            while (queue.Count > 0)
            {
                Uri uri = (Uri)queue.Dequeue();
                if (robots != null && !robots.IsAllowed(uri))
                {
                    WriteLog("Left out by robots.txt: " + uri.AbsoluteUri);
                    continue;
                }
                return uri;
            }
            return null;
        }

        /// <summary>Queues the links of a page read that lead to pages of the site.</summary>
        internal void AddLinks(Document document)
        {
            foreach (Uri link in document.Links)
            {
                if (IsInSite(link))
                    Enqueue(link);
            }
        }

        internal void WriteLog(string line)
        {
            log.AppendLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
        }

        private void Enqueue(Uri uri)
        {
            string key = uri.AbsoluteUri;
            if (known.ContainsKey(key))
                return;
            known[key] = true;
            foreach (string excluded in excludedUrls)
            {
                if (excluded.Length > 0 && key.StartsWith(excluded, StringComparison.OrdinalIgnoreCase))
                {
                    WriteLog("Left out by the source's excluded URLs: " + key);
                    return;
                }
            }
            queue.Enqueue(uri);
        }

        private bool IsInSite(Uri link)
        {
            if ((link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps) || link.Port != start.Port)
                return false;
            string host = link.Host.ToLowerInvariant();
            string startHost = start.Host.ToLowerInvariant();
            if (host == startHost)
                return true;
            if (!configuration.CrawlSubdomains)
                return false;
            string domain = startHost.StartsWith("www.") ? startHost.Substring(4) : startHost;
            return host == domain || host.EndsWith("." + domain);
        }
    }

    /// <summary>
    /// The start page of a web site import cannot be read, so nothing of the site can be imported.
    /// </summary>
    public class StartUrlCannotBeReadException : ReaderException
    {
        public StartUrlCannotBeReadException(ReaderException cause)
            : base(cause.Url, "The start page " + cause.Url + " cannot be read: " + cause.Message, cause)
        {
        }
    }
}
