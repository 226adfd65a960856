/*
 * Defines category names as string constants. GetAllNames fills a static list from
 * GetAllInternalNames on the first call and returns that same list instance afterwards.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using System.Collections.Generic;
	using Recognition;

	public class ProductManagementCategoryName : InternalNameBase
	{
		public const string SachlichePruefung = "Sachliche Prüfung";
		public const string Validierung = "Validierung";

		private static readonly List<string> _allInternalNames = new List<string>();

		public static List<string> GetAllNames()
		{
			if (_allInternalNames.Count == 0)
			{
				List<string> internalNames = GetAllInternalNames(typeof(ProductManagementCategoryName));
				_allInternalNames.AddRange(internalNames);
			}

			return _allInternalNames;
		}
	}
}
