/*
 * Holds a fixed success flag and an optional message for a connection test. ToString adds the
 * message only when it has non-whitespace text, so (false, "timeout") renders as "Failed: timeout"
 * and (true, null) renders as "Successful".
 */
namespace valreza.EmailConnector
{
    public class ConnectionTestResult
    {
        private readonly bool _successful;
        private readonly string _message;

        public ConnectionTestResult(bool successful, string message)
        {
            _successful = successful;
            _message = message;
        }

        public bool Successful => _successful;

        public string Message => _message;

        public override string ToString()
        {
            string result = _successful ? "Successful" : "Failed";
            if (string.IsNullOrWhiteSpace(_message))
                return result;

            return $"{result}: {_message}";
        }
    }
}
