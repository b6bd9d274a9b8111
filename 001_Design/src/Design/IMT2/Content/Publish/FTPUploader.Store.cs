using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    public partial class FTPUploader
    {
        /// <summary>
        /// The FTP folder's URL for an address written as server:port@folder (as IndexModel and RepublishTask
        /// write it); an address that already is a URL is kept.
        /// </summary>
        internal static string ToFtpUrl(string address)
        {
            if (address.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                int at = address.IndexOf('@');
                string server = at < 0 ? address : address.Substring(0, at);
                string folder = at < 0 ? "" : address.Substring(at + 1).Replace('\\', '/').Trim('/');
                address = "ftp://" + server.TrimEnd('/') + "/" + (folder.Length > 0 ? folder + "/" : "");
            }
            // Callers append file names directly to the result, so it always ends with "/".
            return address.EndsWith("/") ? address : address + "/";
        }

        private FtpWebRequest CreateRequest(string url, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Credentials = new NetworkCredential(_FtpUsername, _FtpPassword);
            return request;
        }

        public string[] GetRemoteIndexDirectoryList()
        {
            List<string> names = new List<string>();
            using (WebResponse response = CreateRequest(_DestinationFolder, WebRequestMethods.Ftp.ListDirectory).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines are skipped, and any path in a listing line is cut down to its
                    // file name, so callers get names only.
                    line = line.Trim();
                    if (line.Length > 0)
                    {
                        names.Add(Path.GetFileName(line.Replace('\\', '/')));
                    }
                }
            }
            return names.ToArray();
        }

        public bool Delete(string[] files)
        {
            // Deleting carries on after a failure, and the result is false if any file could not
            // be deleted.
            bool deleted = true;
            foreach (string file in files)
            {
                try
                {
                    CreateRequest(_DestinationFolder + Path.GetFileName(file), WebRequestMethods.Ftp.DeleteFile).GetResponse().Close();
                    _Logger("Deleted " + Path.GetFileName(file));
                }
                catch (WebException e)
                {
                    _Logger("Could not delete " + Path.GetFileName(file) + ": " + e.Message);
                    deleted = false;
                }
            }
            return deleted;
        }
    }
}
