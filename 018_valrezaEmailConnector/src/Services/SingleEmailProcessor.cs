using System;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.EmailConnector.Services
{
	/// <summary>
	/// Puts one fetched mail into the client's import folder: each attachment as its own file, and beside
	/// each the whole mail as "name.eml", which the input station takes into the document with it.
	/// A mail without attachments throws, so the connector sends it the error way (clearing mail, error folder).
	/// </summary>
	public class SingleEmailProcessor
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(SingleEmailProcessor));

		public void Process(InternalMailMessage mail, string destinationDirectory, Profile profile, int clientId, int barcodeEmailGroupId)
		{
			if (mail == null) throw new ArgumentNullException(nameof(mail));
			if (string.IsNullOrWhiteSpace(destinationDirectory)) throw new OperationCanceledException("No import directory for the mail " + mail);

			var attachments = mail.Attachments.Where(x => x.Attachment != null && x.Attachment.Length > 0).ToList();
			if (!attachments.Any())
			{
				throw new OperationCanceledException("The mail " + mail + " has no attachment to import.");
			}

			Directory.CreateDirectory(destinationDirectory);
			var prefix = "Mail_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_";
			for (int i = 0; i < attachments.Count; i++)
			{
				var fileName = Path.Combine(destinationDirectory, prefix + (i + 1) + "_" + GetSafeFileName(attachments[i].Name));
				// The mail goes first, so it is there when the input station finds the document.
				if (mail.EmlFileContent != null && mail.EmlFileContent.Length > 0)
				{
					File.WriteAllBytes(Path.ChangeExtension(fileName, "eml"), mail.EmlFileContent);
				}
				// Written under a temporary name and renamed, so the input station never reads a half-written file.
				File.WriteAllBytes(fileName + ".tmp", attachments[i].Attachment);
				File.Move(fileName + ".tmp", fileName);
				_log.InfoFormat("Mail {0}: attachment written to '{1}' (client {2})", mail, fileName, clientId);
			}
		}

		private static string GetSafeFileName(string name)
		{
			var fileName = Path.GetFileName(name ?? string.Empty);
			foreach (var c in Path.GetInvalidFileNameChars())
			{
				fileName = fileName.Replace(c, '_');
			}
			return string.IsNullOrWhiteSpace(fileName) ? "attachment" : fileName;
		}
	}
}
