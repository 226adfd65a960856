/*
 * Holds process-wide static slots for five recognition processing details, a flag and the last
 * recognition object, shared by any code that reads or writes them.
 */
namespace valreza.Recognition.LineItems
{
	public static class LineItemTrace 
	{

		public static RecognitionObjectProcessingDetail Detail;

		public static RecognitionObjectProcessingDetail Detail2;

		public static RecognitionObjectProcessingDetail Detail3;

		public static RecognitionObjectProcessingDetail Detail4;

		public static RecognitionObjectProcessingDetail Detail5;

		public static bool old;

		public static RecognitionObjectBase LastBase;

		/// <summary>
		/// Clears the five detail slots and LastBase; the old flag keeps its value.
		/// </summary>
		public static void NulLDetails() {
			LineItemTrace.Detail = null;
			LineItemTrace.Detail2 = null;
			LineItemTrace.Detail3 = null;
			LineItemTrace.Detail4 = null;
			LineItemTrace.Detail5 = null;
			LineItemTrace.LastBase = null;
		}
	}
}
