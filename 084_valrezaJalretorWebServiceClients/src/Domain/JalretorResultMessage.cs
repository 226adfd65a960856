using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.Domain
{
    /// <summary>
    /// The result of a save call together with the texts of the messages the service returned.
    /// </summary>
    public class JalretorResultMessage
    {
        public JalretorResultMessage(bool result, IEnumerable<string> messages)
        {
            Result = result;
            Messages = messages != null ? messages.ToList() : new List<string>();
        }

        public bool Result { get; private set; }

        public List<string> Messages { get; private set; }

        public override string ToString()
        {
            return Result + ": " + string.Join("; ", Messages);
        }
    }

    /// <summary>
    /// The general status of an IIB transaction by which the list service selects.
    /// </summary>
    public enum GeneralStatus
    {
        IntegrativNeu,
        IntegrativErfasst,
    }
}
