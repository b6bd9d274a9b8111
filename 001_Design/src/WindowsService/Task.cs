using System;
using System.Net;
using System.Net.Mail;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.WindowsService
{
	/// <summary>
	/// Work of the index service that the tool and the republisher share.
	/// </summary>
	public static class Task
	{
		/// <summary>
		/// Sends a message by SMTP with the configuration's server, port, user, password (kept encrypted with
		/// SSTCryptographer), sender and recipients (separated by commas or semicolons). timeout is in milliseconds;
		/// -1 keeps the SMTP client's default.
		/// </summary>
		public static void SendEmail(string subject, string body, Zallavio.SearchEngine.Configuration conf, int timeout)
		{
			using (MailMessage message = new MailMessage())
			{
				message.From = new MailAddress(conf.SmtpEmailFrom);
				// RemoveEmptyEntries drops blanks left by doubled or trailing separators, such as
				// "a@x;;b@x;", and Trim drops spaces after them.
				foreach (string to in conf.SmtpEmailTo.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					message.To.Add(to.Trim());
				}
				message.Subject = subject;
				message.Body = body;
				using (SmtpClient client = new SmtpClient(conf.SmtpMailServer, conf.SmtpServerPort))
				{
					// Zero is applied too; only negative values keep the client's default.
					if (timeout >= 0)
					{
						client.Timeout = timeout;
					}
					if (conf.SmtpUsername != null && conf.SmtpUsername.Length > 0)
					{
						// An empty or missing stored password is sent as an empty string instead
						// of being decrypted.
						string password = conf.SmtpPassword != null && conf.SmtpPassword.Length > 0 ? SSTCryptographer.Decrypt(conf.SmtpPassword) : "";
						client.Credentials = new NetworkCredential(conf.SmtpUsername, password);
					}
					client.Send(message);
				}
			}
		}
	}
}
