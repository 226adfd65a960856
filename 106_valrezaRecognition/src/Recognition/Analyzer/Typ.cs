/*
 * Three analyzer kinds with the plain values 0, 1 and 2.
 */
namespace valreza.Recognition.Recognition.Analyzer
{
	public enum Typ
	{
		DAT,
		Audatex,
		DAT3
	}
}
