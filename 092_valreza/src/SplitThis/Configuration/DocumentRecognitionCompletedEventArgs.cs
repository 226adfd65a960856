/*
 * Event data for finished recognition of a single file, holding its path and the elapsed
 * milliseconds the caller measured. Time is set to local DateTime.Now in the constructor, so it
 * reflects when the args were created.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class DocumentRecognitionCompletedEventArgs : EventArgs
	{
		private long elapsedMilliseconds;
		private string filePath;
		private DateTime time;

		public DocumentRecognitionCompletedEventArgs(string filePath, long elapsedMilliseconds)
		{
			this.filePath = filePath;
			this.time = DateTime.Now;
			this.elapsedMilliseconds = elapsedMilliseconds;
		}

		public long ElapsedMilliseconds
		{
			get { return elapsedMilliseconds; }
			set { elapsedMilliseconds = value; }
		}

		public string FilePath
		{
			get { return filePath; }
			set { filePath = value; }
		}

		public DateTime Time
		{
			get { return time; }
			set { time = value; }
		}
	}
}
