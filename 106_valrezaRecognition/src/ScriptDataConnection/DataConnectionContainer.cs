/*
 * Holds an array of data connection objects as one serializable value that the attribute on
 * DataConnections writes to the script.
 */
using System;

using valreza.AF.Common.Attributes;

namespace valreza.Recognition.ScriptDataConnection
{
    [Serializable]
    public class DataConnectionContainer
    {
        private object[] dataConnections = null;

        [SerializeToScript()]
        public object[] DataConnections
        {
            get { return this.dataConnections; }
            set { this.dataConnections = value; }
        }
    }
}
