/*
 * Carries an error message as a data contract, with Message as the only serialized member, backed
 * by the report field.
 */
using System.Runtime.Serialization;

namespace valreza.Workflow.Core.Supervisor
{
    [DataContract] // must define it again, to support this "Vererbung"
    public class SupervisorConnectionFault
    {
        private string report;

        public SupervisorConnectionFault(string message)
        {
            report = message;
        }

        [DataMember]
        public string Message
        {
            get { return report; }
            set { report = value; }
        }
    }
}
