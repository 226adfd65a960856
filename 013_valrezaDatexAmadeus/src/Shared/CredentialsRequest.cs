/*
 * Login payload that Authenticate posts to api/v1/tokens, sent as user_number, user_password and
 * mandant_number.
 */
namespace valreza.DatexAmadeus.Shared
{
    public class CredentialsRequest
    {
        public int UserNumber { get; set; }
        public string UserPassword { get; set; }
        public int MandantNumber { get; set; }
    }
}
