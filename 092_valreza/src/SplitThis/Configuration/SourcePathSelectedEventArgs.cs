/*
 * Event data carrying a selected source path, which stays writable after construction.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class SourcePathSelectedEventArgs : EventArgs
	{
		private string path;

		public SourcePathSelectedEventArgs(string path)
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
