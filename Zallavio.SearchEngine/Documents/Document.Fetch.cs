using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Reading a document from its address (HTTP, HTTPS or file) and taking its title, description and text.
    /// </summary>
    public partial class Document
    {
        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout expects: 30000 gives a 30 second limit on each
        /// request.
        /// </summary>
        internal const int RequestTimeout = 30000;
        /// <summary>
        /// In characters. Summary cuts text longer than this at a space and appends " ...".
        /// </summary>
        private const int SummaryLength = 200;

        private static readonly Regex TitlePattern = new Regex(@"<title[^>]*>(.*?)</title\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex MetaPattern = new Regex(@"<meta\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex AttributePattern = new Regex(@"\b([\w-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.Singleline);
        private static readonly Regex LinkPattern = new Regex(@"<(a|area|i?frame|base)\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Takes out the whole head, which holds the title and meta tags. ParseHtml therefore reads
        /// those before applying this pattern.
        /// </summary>
        private static readonly Regex HiddenPattern = new Regex(@"<!--.*?-->|<script\b.*?</script\s*>|<style\b.*?</style\s*>|<head\b.*?</head\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex TagPattern = new Regex(@"<[^>]*>", RegexOptions.Singleline);
        private static readonly Regex SpacePattern = new Regex(@"\s+");
        /// <summary>
        /// Matches a charset in a Content-Type header and in a meta tag. For example "text/html;
        /// charset=iso-8859-1" gives "iso-8859-1".
        /// </summary>
        private static readonly Regex CharsetPattern = new Regex(@"charset\s*=\s*[""']?([\w-]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Consulted only when there is no media type, as with files. For web responses the
        /// Content-Type decides.
        /// </summary>
        private static readonly string[] HtmlExtensions = { ".htm", ".html", ".xhtml", ".shtml", ".asp", ".aspx", ".php", ".jsp" };

        /// <summary>
        /// Stays empty unless the content was parsed as HTML.
        /// </summary>
        private ArrayList links = new ArrayList();

        /// <summary>
        /// Reads the document at the given address, through the configured proxy and with the configured
        /// web site credentials; throws <see cref="ReaderException"/> when it cannot be read.
        /// </summary>
        public Document(string url, Configuration config)
            : this(new DocumentRecord(new Uri(url)), config)
        {
            // The document is read as soon as it is built. FromFile goes through ReadFile instead
            // and never calls Fetch.
            Fetch();
        }

        /// <summary>The addresses this document links to (HTML only), without fragments.</summary>
        internal ArrayList Links
        {
            get { return links; }
        }

        /// <summary>
        /// Reads a file of this machine as the document at the given address (a folder source's virtual path).
        /// </summary>
        internal static Document FromFile(Uri uri, string path, Configuration config)
        {
            Document document = new Document(new DocumentRecord(uri), config);
            document.ReadFile(path);
            return document;
        }

        private void ReadFile(string path)
        {
            string url = DocumentRecord.Uri.AbsoluteUri;
            try
            {
                byte[] content = File.ReadAllBytes(path);
                DocumentRecord.LastModified = File.GetLastWriteTime(path);
                // With no content type, HTML is recognised by the file's extension and text by the
                // absence of zero bytes.
                Parse(content, null, Path.GetExtension(path), DocumentRecord.Uri);
            }
            catch (IOException e)
            {
                throw new ReaderException(url, "The file " + path + " cannot be read: " + e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new ReaderException(url, "The file " + path + " cannot be read: " + e.Message, e);
            }
        }

        private void Fetch()
        {
            Uri uri = DocumentRecord.Uri;
            if (uri.IsFile)
            {
                ReadFile(uri.LocalPath);
                return;
            }
            // Anything else, such as ftp or mailto, is rejected before any request is made.
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new ReaderException(uri.AbsoluteUri, "The address " + uri.AbsoluteUri + " is neither HTTP(S) nor a file.");

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Timeout = RequestTimeout;
                request.UserAgent = Index.Robots.UserAgent;
                if (Configuration.WebProxySet)
                    request.Proxy = Configuration.WebProxy;
                ResourceCredentials credentials = FindCredentials(uri, Configuration);
                if (credentials != null)
                    request.Credentials = credentials.ToNetworkCredential();
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    string mediaType = MediaType(response.ContentType);
                    // Rejects non-HTML, non-text responses before the body is downloaded. A
                    // response with no Content-Type still goes through and is judged by its
                    // extension and bytes.
                    if (mediaType.Length > 0 && !IsHtml(mediaType) && !mediaType.StartsWith("text/"))
                        throw NotReadable(mediaType);
                    MemoryStream content = new MemoryStream();
                    stream.CopyTo(content);
                    string lastModified = response.Headers[HttpResponseHeader.LastModified];
                    // HttpWebResponse.LastModified gives the current time when the header is
                    // absent. MinValue marks the date as unknown instead, and IsUnchanged then
                    // treats the document as changed.
                    DocumentRecord.LastModified = lastModified != null ? response.LastModified : DateTime.MinValue;
                    // Links resolve against ResponseUri, the address after any redirects. The
                    // extension still comes from the requested path.
                    Parse(content.ToArray(), response.ContentType, Path.GetExtension(uri.AbsolutePath), response.ResponseUri);
                }
            }
            catch (Exception e) when (e is WebException || e is ProtocolViolationException || e is NotSupportedException || e is IOException)
            {
                throw new ReaderException(uri.AbsoluteUri, "The address " + uri.AbsoluteUri + " cannot be read: " + e.Message, e);
            }
        }

        /// <summary>The credentials configured for the site of the given address: the key is the site's address or host.</summary>
        private static ResourceCredentials FindCredentials(Uri uri, Configuration config)
        {
            foreach (DictionaryEntry entry in config.WebsiteCredentials)
            {
                string site = Convert.ToString(entry.Key);
                // An empty key would be a prefix of every address, so it is skipped.
                if (site.Length == 0)
                    continue;
                bool underSite = uri.AbsoluteUri.StartsWith(site, StringComparison.OrdinalIgnoreCase)
                    && (site.EndsWith("/") || uri.AbsoluteUri.Length == site.Length || "/?#:".IndexOf(uri.AbsoluteUri[site.Length]) >= 0);
                // The first entry in the dictionary's enumeration order that matches wins, whether
                // it matched by address prefix or by host alone.
                if (underSite || string.Equals(uri.Host, site, StringComparison.OrdinalIgnoreCase))
                    return entry.Value as ResourceCredentials;
            }
            return null;
        }

        /// <summary>Takes title, description, text and links (relative to the given address) from the document's content.</summary>
        private void Parse(byte[] content, string contentType, string extension, Uri baseUri)
        {
            DocumentRecord.Size = content.Length;
            string mediaType = MediaType(contentType);
            // A media type, when present, decides alone. The extension list applies only without
            // one.
            bool html = IsHtml(mediaType) || (mediaType.Length == 0 && Array.IndexOf(HtmlExtensions, (extension ?? "").ToLowerInvariant()) >= 0);
            bool text = mediaType.StartsWith("text/") || (mediaType.Length == 0 && !IsBinary(content));
            if (!html && !text)
                throw NotReadable(mediaType.Length > 0 ? mediaType : "binary");

            string body = Decode(content, contentType);
            if (html)
                ParseHtml(body, baseUri);
            else
                ParseText(body);
        }

        private static string MediaType(string contentType)
        {
            // "text/html; charset=utf-8" gives "text/html". A null header gives "".
            return contentType == null ? "" : contentType.Split(';')[0].Trim().ToLowerInvariant();
        }

        private static bool IsHtml(string mediaType)
        {
            return mediaType == "text/html" || mediaType == "application/xhtml+xml";
        }

        private ReaderException NotReadable(string kind)
        {
            return new ReaderException(DocumentRecord.Uri.AbsoluteUri, "The document " + DocumentRecord.Uri.AbsoluteUri + " is not HTML or text (" + kind + ").");
        }

        private static bool IsBinary(byte[] content)
        {
            // Only the first 8192 bytes are scanned. A zero byte after that does not mark the
            // content as binary.
            int length = Math.Min(content.Length, 8192);
            for (int i = 0; i < length; i++)
                if (content[i] == 0)
                    return true;
            return false;
        }

        private static string Decode(byte[] content, string contentType)
        {
            Encoding encoding = null;
            Match charset = CharsetPattern.Match(contentType ?? "");
            // Without a charset in the header, the first 2048 bytes are searched for one, as in a
            // meta tag. Non-ASCII bytes become '?', which cannot disturb the match.
            if (!charset.Success)
                charset = CharsetPattern.Match(Encoding.ASCII.GetString(content, 0, Math.Min(content.Length, 2048)));
            if (charset.Success)
            {
                try
                {
                    // An unknown charset name throws ArgumentException and falls back to UTF-8.
                    encoding = Encoding.GetEncoding(charset.Groups[1].Value);
                }
                catch (ArgumentException)
                {
                }
            }
            return (encoding ?? Encoding.UTF8).GetString(content);
        }

        private void ParseHtml(string html, Uri baseUri)
        {
            // Links are taken before ignore blocks are removed, so links inside those blocks are
            // still followed.
            links = ExtractLinks(html, baseUri);
            // Ignore blocks go before title, description and text are read, so none of these can
            // come from them.
            html = RemoveIgnoreBlocks(html, Configuration.IgnoreBlockBeginPattern, Configuration.IgnoreBlockEndPattern);

            Match title = TitlePattern.Match(html);
            string description = "";
            foreach (Match meta in MetaPattern.Matches(html))
            {
                Hashtable attributes = GetAttributes(meta.Value);
                // When several description meta tags are present, the last one wins.
                if (string.Equals(attributes["name"] as string, "description", StringComparison.OrdinalIgnoreCase))
                    description = CleanText(attributes["content"] as string ?? "");
            }

            // Scripts, styles and comments must go before tags are stripped. Otherwise their
            // contents would stay behind as text.
            string text = HiddenPattern.Replace(html, " ");
            text = CleanText(TagPattern.Replace(text, " "));
            // Markup inside the title is stripped and entities are decoded.
            DocumentRecord.Title = title.Success ? CleanText(TagPattern.Replace(title.Groups[1].Value, " ")) : "";
            DocumentRecord.Text = text;
            DocumentRecord.Description = description.Length > 0 ? description : Summary(text);
            if (DocumentRecord.Title.Length == 0)
                DocumentRecord.Title = DefaultTitle();
        }

        private void ParseText(string text)
        {
            text = RemoveIgnoreBlocks(text, Configuration.IgnoreBlockBeginPattern, Configuration.IgnoreBlockEndPattern);
            text = SpacePattern.Replace(text, " ").Trim();
            DocumentRecord.Title = DefaultTitle();
            DocumentRecord.Text = text;
            DocumentRecord.Description = Summary(text);
        }

        private string DefaultTitle()
        {
            string[] segments = DocumentRecord.Uri.Segments;
            string last = segments.Length > 0 ? Uri.UnescapeDataString(segments[segments.Length - 1]).Trim('/') : "";
            return last.Length > 0 ? last : DocumentRecord.Uri.AbsoluteUri;
        }

        internal static string Summary(string text)
        {
            if (text.Length <= SummaryLength)
                return text;
            // Searches backward from index 200. For 250 characters with the last space at 195, the
            // result is 195 characters plus " ...". With no space, or only one at index 0, the cut
            // falls at 200.
            int end = text.LastIndexOf(' ', SummaryLength);
            return text.Substring(0, end > 0 ? end : SummaryLength) + " ...";
        }

        private static string CleanText(string text)
        {
            // Entities are decoded before spaces are collapsed, so an encoded non-breaking space
            // is collapsed too.
            return SpacePattern.Replace(HttpUtility.HtmlDecode(text), " ").Trim();
        }

        /// <summary>Drops every part that lies between the begin pattern and the end pattern (both included).</summary>
        internal static string RemoveIgnoreBlocks(string content, string beginPattern, string endPattern)
        {
            // Both patterns are needed. If either is empty the content comes back as it is.
            if (string.IsNullOrEmpty(beginPattern) || string.IsNullOrEmpty(endPattern))
                return content;
            StringBuilder kept = new StringBuilder();
            int position = 0;
            while (true)
            {
                int begin = content.IndexOf(beginPattern, position, StringComparison.Ordinal);
                // Matching is ordinal and case sensitive. The end is searched only after the
                // begin. With "[" and "]", "a[b]c[d" gives "ac[d": a begin with no end after it is
                // kept, along with everything after it.
                int end = begin < 0 ? -1 : content.IndexOf(endPattern, begin + beginPattern.Length, StringComparison.Ordinal);
                if (end < 0)
                    break;
                kept.Append(content, position, begin - position);
                position = end + endPattern.Length;
            }
            kept.Append(content, position, content.Length - position);
            return kept.ToString();
        }

        private static Hashtable GetAttributes(string tag)
        {
            // Attribute names ignore case. A repeated attribute keeps its last value.
            Hashtable attributes = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (Match attribute in AttributePattern.Matches(tag))
            {
                // The value may be double-quoted, single-quoted or unquoted. Only one of the three
                // groups succeeds.
                string value = attribute.Groups[2].Success ? attribute.Groups[2].Value : attribute.Groups[3].Success ? attribute.Groups[3].Value : attribute.Groups[4].Value;
                attributes[attribute.Groups[1].Value] = HttpUtility.HtmlDecode(value);
            }
            return attributes;
        }

        private static ArrayList ExtractLinks(string html, Uri baseUri)
        {
            ArrayList found = new ArrayList();
            foreach (Match tag in LinkPattern.Matches(html))
            {
                Hashtable attributes = GetAttributes(tag.Value);
                string name = tag.Groups[1].Value.ToLowerInvariant();
                // Frames and iframes link through src. a, area and base link through href.
                string target = (name.EndsWith("frame") ? attributes["src"] : attributes["href"]) as string;
                if (string.IsNullOrEmpty(target))
                    continue;
                Uri link;
                if (!Uri.TryCreate(baseUri, target.Trim(), out link))
                    continue;
                // A base tag changes the base only for links after it in the page. It is not
                // itself reported as a link.
                if (name == "base")
                {
                    baseUri = link;
                    continue;
                }
                // Other schemes, such as mailto or javascript, are dropped. File links are kept.
                if (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps && link.Scheme != Uri.UriSchemeFile)
                    continue;
                if (link.Fragment.Length > 0)
                    link = new Uri(link.GetLeftPart(UriPartial.Query));
                found.Add(link);
            }
            return found;
        }
    }
}
