/*
 * Event data for an error, carrying only the path involved, which remains writable.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class ErrorOccuredEventArgs : EventArgs
	{
		private string path;

		public ErrorOccuredEventArgs(string path)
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
