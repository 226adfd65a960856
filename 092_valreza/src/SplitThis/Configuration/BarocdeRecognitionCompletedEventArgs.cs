/*
 * Event data for a finished barcode recognition over a directory, carrying the elapsed
 * milliseconds supplied by the caller. Time is stamped with local DateTime.Now when the object is
 * built, not when recognition ended, and every property stays writable.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class BarocdeRecognitionCompletedEventArgs : EventArgs
	{
		private long elapsedMilliseconds;
		private string directory;
		private DateTime time;

		public BarocdeRecognitionCompletedEventArgs(string directory, long elapsedMilliseconds)
		{
			this.directory = directory;
			this.elapsedMilliseconds = elapsedMilliseconds;
			this.time = DateTime.Now;
		}

		public long ElapsedMilliseconds
		{
			get { return elapsedMilliseconds; }
			set { elapsedMilliseconds = value; }
		}

		public string Directory
		{
			get { return directory; }
			set { directory = value; }
		}

		public DateTime Time
		{
			get { return time; }
			set { time = value; }
		}
	}
}
