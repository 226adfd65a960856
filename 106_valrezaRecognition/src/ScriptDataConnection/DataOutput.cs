/*
 * Carries the outcome of a data connection call: a success flag and, optionally, the query rows as
 * a map from column name to that column's values.
 */
using System.Collections.Generic;

using valreza.Core.DataConnection;

namespace valreza.Recognition.ScriptDataConnection
{
    public class DataOutput : IDataOutput
    {
        /// <summary>
        /// Null unless set by the three-argument constructor or the setter; the success-only
        /// constructor leaves it null even when Succeed is true.
        /// </summary>
        private Dictionary<string, string[]> queryResult;
        private bool succeed;

        public DataOutput()
        {
        }

        public DataOutput(bool succeed)
        {
            this.succeed = succeed;
        }

        public DataOutput(bool succeed, Dictionary<string, string[]> queryResult)
        {
            this.succeed = succeed;
            this.queryResult = queryResult;
        }

        public Dictionary<string, string[]> QueryResult
        {
            get { return this.queryResult; }
            set { this.queryResult = value; }
        }

        public bool Succeed
        {
            get { return this.succeed; }
            set { this.succeed = value; }
        }
    }
}
