/*
 * Entity with an id, a description and a connection string, all held in virtual properties, plus a
 * copy and a display form. Description and connection string start as "" rather than null.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.CI.ODBC
{
    public class ODBCSetting:AF.Common.IEntitiy<int>, ICloneable
    {
        private int _id;
        public virtual int Id
        {
            get => _id;
            set => _id = value;
        }

        private string _description = "";
        public virtual string Description
        {
            get => _description;
            set => _description = value;
        }

        private string _connectionString = "";
        public virtual string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value;
        }

        /// <summary>
        /// Returns a new ODBCSetting carrying the three field values, even when called on a derived
        /// type.
        /// </summary>
        public virtual object Clone()
        {
            return new ODBCSetting
            {
                Id = _id,
                ConnectionString = _connectionString,
                Description = _description
            };
        }

        /// <summary>
        /// Descriptions longer than 20 characters are cut to their first 17 plus "...", which makes
        /// exactly 20. A 25-character description becomes 17 characters plus "...", while a
        /// 20-character one is shown whole. Output is "connection (description)".
        /// </summary>
        public override string ToString()
        {
            var str = (_description.Length > 20) ? _description.Substring(0, Math.Min(17, _description.Length)) + "..." : _description;
            return String.Format("{0} ({1})", _connectionString, str);
        }
    }

    public class ODBCValdidationSettings
    {
    }
}
