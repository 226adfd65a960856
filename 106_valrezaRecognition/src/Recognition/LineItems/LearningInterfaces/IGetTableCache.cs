/*
 * Lets a caller obtain a TableCache from an implementing object.
 */
using valreza.Recognition.LineItems.Learning;

namespace valreza.Recognition.Recognition.LineItems.LearningInterfaces
{
	public interface IGetTableCache
	{
		TableCache GetTableCache();
	}
}
