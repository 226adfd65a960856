using System;

namespace valreza.Learning.RemotingServer
{
	/// <summary>
	/// What a remote caller hands to the learning form: the user, whether the user administers assistants,
	/// the skin and the file to load; LogOut and Launch steer the form.
	/// </summary>
	[Serializable]
	public class RemotingArguments
	{
		public string BenutzerName { get; set; }

		public bool IsAdmin { get; set; }

		public string Skin { get; set; }

		/// <summary>Archive id of the document to load.</summary>
		public string ArchiveId { get; set; }

		public bool Launch { get; set; }

		public bool LogOut { get; set; }
	}
}
