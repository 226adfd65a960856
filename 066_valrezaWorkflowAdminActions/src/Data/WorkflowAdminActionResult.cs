/*
 * Serializable result made of a flag and a text value. An instance whose properties were never set
 * reports true and an empty string, because the backing fields start with those values.
 */
using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    [DataContract]
    public class WorkflowAdminActionResult
    {
        private bool _boolValue = true;

        [DataMember]
        public bool BoolValue
        {
            get { return _boolValue; }
            set { _boolValue = value; }
        }
        private string _stringValue = "";

        [DataMember]
        public string StringValue
        {
            get { return _stringValue; }
            set { _stringValue = value; }
        }
    }
}
