/*
 * An image-viewable control that can also show a named test set.
 */
using valreza.ImageViewer;

namespace valreza.Statistic
{
	public interface IStatisticControl : IImageViewable
	{
		void ShowTestset(string testset);
	}
}
