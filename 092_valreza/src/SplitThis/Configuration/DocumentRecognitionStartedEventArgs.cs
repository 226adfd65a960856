/*
 * Event data marking the start of recognition for one file path. Time takes local DateTime.Now at
 * construction and, like the path, can be overwritten.
 */
using System;

namespace valreza.SplitThis.Configuration
{
	public class DocumentRecognitionStartedEventArgs : EventArgs
	{
		private string filePath;
		private DateTime time;

		public DocumentRecognitionStartedEventArgs(string filePath)
		{
			this.filePath = filePath;
			this.time = DateTime.Now;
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
