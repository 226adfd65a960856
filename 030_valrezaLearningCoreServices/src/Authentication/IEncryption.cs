/*
 * Pairs a string-to-string Encrypt with a Decrypt whose single parameter is named storedPassword.
 */
namespace valreza.Learning.Core.Services.Authentication
{
	public interface IEncryption
	{
		string Encrypt(string plainText);

		string Decrypt(string storedPassword);
	}
}
