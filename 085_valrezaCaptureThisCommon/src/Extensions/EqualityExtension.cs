/*
 * Compares two integer lists element by element in order, so [1,2] and [2,1] are unequal; a null
 * list throws.
 */
namespace valreza.CaptureThis.Common.Extensions
{
	using System.Collections.Generic;

	public static class EqualityExtension
	{
		public static bool ListOfIdsEqual(this List<int> list, List<int> fieldTypesInDB)
		{
			if (list.Count != fieldTypesInDB.Count) return false;
			else
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i] != fieldTypesInDB[i]) return false;
				}

				return true;
			}
		}
	}
}
