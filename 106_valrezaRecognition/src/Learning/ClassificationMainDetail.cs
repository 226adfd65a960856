/*
 * Holds the result of a classification pass: processing details in a dictionary keyed by an
 * integer, plus a message string. Both stay null until assigned.
 */
using valreza.AF.Common.Recognition;

using valreza.Recognition;

using System.Collections.Generic;

namespace valreza.Recognition.Learning
{
	public class ClassificationMainDetail
	{
		private Dictionary<int, RecognitionObjectProcessingDetail> details;

		private string message;

		public Dictionary<int, RecognitionObjectProcessingDetail> Details
		{
			get
			{
				return this.details;
			}
			set
			{
				this.details = value;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}
	}
}
