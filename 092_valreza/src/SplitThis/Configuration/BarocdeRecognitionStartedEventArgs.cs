/*
 * Event data for the start of barcode recognition in a directory, with the Count the caller passes
 * in. Time records local DateTime.Now at construction, and all fields remain settable afterwards.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class BarocdeRecognitionStartedEventArgs : EventArgs
	{
		private string directory;
		private int count;
		private DateTime time;

		public BarocdeRecognitionStartedEventArgs(string directory,int count)
		{
			this.directory = directory;
			this.time = DateTime.Now;
			this.count = count;
		}

		public string Directory
		{
			get { return directory; }
			set { directory = value; }
		}

		public int Count
		{
			get { return count; }
			set { count = value; }
		}

		public DateTime Time
		{
			get { return time; }
			set { time = value; }
		}

	}
}
