/*
 * Defines three batch kinds with fixed integer values starting at one.
 */
namespace valreza.Data.Logging
{
	public enum BatchType
	{
		/// <summary>
		/// Because numbering starts at 1, default(BatchType), which is 0, matches no named member.
		/// </summary>
		Recognition = 1,
		Completion = 2,
		Testset = 3
	}
}
