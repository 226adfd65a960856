/*
 * Declares a connection test that takes any email configuration and returns its result.
 */
using valreza.Learning.Domain.Entities.Email;


namespace valreza.EmailConnector
{
	public interface IEmailConnectorWithTokenCache
	{
		ConnectionTestResult TestConnection( IEmailConfiguration emailConfiguration );
	}
}
