/*
 * Exposes a readable and writable image viewer property.
 */
namespace valreza.ImageViewer
{
	using valreza.AF.Common.ImageViewer;

	public interface IImageViewable
	{
		IImageviewer Viewer
		{
			get;
			set;
		}
	}
}
