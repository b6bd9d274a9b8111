using System;
using System.Collections.Generic;
using System.IO;

namespace Zallavio.SearchEngine.WindowsService
{
	/// <summary>
	/// The index service's own settings: the folders of the indexes it rebuilds. They are kept in a file of the
	/// user's application data, so that they last between runs of the tool and the service reads them.
	/// </summary>
	public class Configuration
	{
		internal const string FileName = "IndexDirectories.txt";

		private readonly string settingsFile;

		public Configuration()
			: this(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Zallavio Index Manager Service"), FileName))
		{
		}

		internal Configuration(string settingsFile)
		{
			this.settingsFile = settingsFile;
		}

		/// <summary>
		/// The index folders, or null when none were set.
		/// </summary>
		public string[] GetIndexDirectories()
		{
			if (!File.Exists(settingsFile))
				return null;
			// There is one folder per line, and the lines are returned as read.
			return File.ReadAllLines(settingsFile);
		}

		/// <summary>
		/// Keeps the index folders (blank lines are left out).
		/// </summary>
		public void SetIndexDirectories(string[] directories)
		{
			List<string> kept = new List<string>();
			// A null array, or a null entry reaching Trim, throws.
			foreach (string directory in directories)
			{
				// Entries are trimmed, so "  C:\idx " is stored as "C:\idx", and whitespace-only
				// entries are dropped.
				if (directory.Trim().Length > 0)
					kept.Add(directory.Trim());
			}
			// The settings folder is created when missing, and WriteAllLines replaces the whole
			// file.
			Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
			File.WriteAllLines(settingsFile, kept.ToArray());
		}
	}
}
