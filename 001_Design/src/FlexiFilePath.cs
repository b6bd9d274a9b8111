/*
 * Holds a path string that may start with "~" and turns it into an absolute path according to a
 * mode fixed at construction. The two-argument constructor selects Core mode, which resolves "~"
 * against the hosting environment's web root. The one-argument constructor selects Windows mode,
 * which hands the string back unchanged. In Web mode, "~" paths are passed to GetSitePath instead.
 */
using Zallavio.SearchEngine.Utils;
using Microsoft.AspNetCore.Hosting;
using System;
using System.IO;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Represents flexible file path which can be converted to an absolute path
    /// </summary>
    public partial class FlexiFilePath
    {
        private readonly IHostingEnvironment _hostingEnvironment;
        private PathMode _type;
        private string _flexiPath;

        private string GetAbsolutePath(string path)
        {
            if (path.StartsWith("~"))
            {
                // Leading separators are trimmed because Path.Combine returns its second argument
                // unchanged when that argument is rooted; for example, with web root /srv/www,
                // "~/data/idx" becomes "data/idx" and then /srv/www/data/idx, rather than
                // /data/idx.
                path = path.Substring(1).TrimStart('/', '\\');
                // An empty web root is replaced by the process's current directory, and that value
                // is written into the shared hosting environment, so later callers see it too.
                if (string.IsNullOrEmpty(_hostingEnvironment.WebRootPath))
                    _hostingEnvironment.WebRootPath = Directory.GetCurrentDirectory();

                return Path.Combine(_hostingEnvironment.WebRootPath, path);
            }
            return path; 
        }

        #region Constructors

        public FlexiFilePath(string flexiPath, IHostingEnvironment hostingEnvironment)
        {
            _flexiPath = flexiPath;
            _hostingEnvironment = hostingEnvironment;
            _type = PathMode.Core;
        }
        
        public FlexiFilePath(string flexiPath)
        {
            _flexiPath = flexiPath;
            _type = PathMode.Windows;
        }

        #endregion

        public void SetFlexiPath(string newPath)
        {
            _flexiPath = newPath;
        }

        /// <summary>
        /// Gets the path, uses flexi syntax (rather than absolute).
        /// </summary>
        public string FlexiPath
        {
            get
            {
                return _flexiPath;
            }
        }

        /// <summary>
        /// Gets the absolute path.
        /// </summary>
        public string AbsoluteFilePath
        {
            get
            {
                if(_type == PathMode.Windows)
                    return _flexiPath;

                // An ArgumentException raised while resolving is swallowed and the stored string
                // is returned as is; an InvalidOperationException is rethrown, wrapped, with the
                // path in its message.
                try
                {
                    if (_flexiPath.StartsWith("~"))
                    {
                        return _type == PathMode.Web ? GetSitePath(_flexiPath) : GetAbsolutePath(_flexiPath);
                    }

                    return GetAbsolutePath(_flexiPath);
                }
                catch (ArgumentException)
                {
                    //this exception is thrown if path is already absolute
                }
                catch (InvalidOperationException e)
                {
                    throw new ApplicationException("Error converting index path: " + _flexiPath + ": " + e.Message, e);
                }

                return _flexiPath; //assume its already absolute
            }
        }

        /// <summary>
        /// Gets a string representation of the index path.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _flexiPath;
        }

        public FlexiFilePath Clone()
        {
            FlexiFilePath clone = null;
            // Only Core mode keeps the hosting environment; any other mode is rebuilt through the
            // one-argument constructor and so comes back in Windows mode.
            if (_type == PathMode.Core)
            {
                clone = new FlexiFilePath(_flexiPath, _hostingEnvironment);
            }
            else
            {
                clone = new FlexiFilePath(_flexiPath);
            }

            return clone;
        }
    }
}
