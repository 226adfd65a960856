/*
 * Lets a caller obtain a HeaderCache from an implementing object.
 */
using valreza.Recognition.LineItems.Learning;

namespace valreza.Recognition.Recognition.LineItems.LearningInterfaces
{
	public interface IGetHeaderCache
	{
		HeaderCache GetHeaderCache();
	}
}
