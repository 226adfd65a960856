/*
 * Keeps process-wide learning trace state in public static fields: one base object and nine
 * processing-detail slots that any code can read or assign. Initialize creates a fresh base in
 * test mode for a given page. NulLDetails resets every slot and the base to null, so Initialize
 * must run again before LastBase is dereferenced.
 */
using valreza.AF.Common.Recognition;

using valreza.Recognition;

namespace valreza.Recognition.Learning
{
	public static class LearningTrace
	{
		public static bool old = false;

		public static RecognitionObjectBase LastBase = null;

		public static RecognitionObjectProcessingDetail DetailMain;

		public static RecognitionObjectProcessingDetail DetailField;

		public static RecognitionObjectProcessingDetail DetailLearningField;

		public static RecognitionObjectProcessingDetail SubDetail1;

		public static RecognitionObjectProcessingDetail SubDetail2;

		public static RecognitionObjectProcessingDetail SubDetail3;

		public static RecognitionObjectProcessingDetail SubDetail4;

		public static RecognitionObjectProcessingDetail SubDetail5;

		public static RecognitionObjectProcessingDetail SubDetail6;

		/// <summary>
		/// Independent of LastBase.Page; Initialize sets the base's page but leaves this value
		/// unchanged.
		/// </summary>
		public static int Page = 1;
		public static void Initialize(int page)
		{
			LastBase = new LearningDetailBase();
			LastBase.Testmode = true;
			LastBase.Page = page;
		}

		public static void NulLDetails()
		{
			DetailMain = null;
			DetailField = null;
			DetailLearningField = null;
			SubDetail1 = null;
			SubDetail2 = null;
			SubDetail3 = null;
			SubDetail4 = null;
			SubDetail5 = null;
			SubDetail6 = null;
			LastBase = null;
		}

	}
}
