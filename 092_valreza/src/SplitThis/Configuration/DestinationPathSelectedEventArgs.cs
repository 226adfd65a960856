/*
 * Event data carrying a selected destination path, which stays writable after construction.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class DestinationPathSelectedEventArgs : EventArgs
	{
		private string path;

		public DestinationPathSelectedEventArgs(string path)
		{
			this.path = path;
		}
		
		public string Path
		{
			get { return path; }
			set { path = value; }
		}
	}
}
