/*
 * Serves as the abstract base for script data connections. It stores the connection's name,
 * enabled flag, identifier, script path, configuration, exception callback and per-type data
 * providers. It also supplies default implementations of the query and validation members, so
 * subclasses override only what they support. The parameterless Validate throws until overridden,
 * while the other query members return null or false. No member here reads Enabled or Initialized,
 * and Initialize does nothing, so any call order is left to subclasses and callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using valreza.AF.Common;
using valreza.Core.DataConnection;
using valreza.Recognition.Configuration;
using valreza.Recognition.Static;
using valreza.Data.MasterData;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Recognition.ScriptDataConnection
{
    [Serializable]
    public abstract class ScriptDataConnectionBase : IScriptDataConnection
    {
        private object[] dataconnections;

        public object[] Dataconnections
        {
            get { return dataconnections; }
            set { dataconnections = value; }
        }

        /// <summary>
        /// Gets or sets the data provider.
        /// </summary>
        /// <value>
        /// The data provider.
        /// </value>
        private Dictionary<Type, object> dataProvider = new Dictionary<Type, object>();
        /// <summary>
        /// Keyed by type, so one provider object can be registered per type; starts empty rather
        /// than null.
        /// </summary>
        public Dictionary<Type, object> DataProvider
		{
			get { return dataProvider; }
			set { dataProvider = value; }
		}

        ScriptConfiguration configuration;
        /// <summary>
        /// Configuration
        /// </summary>
        public ScriptConfiguration Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }


        ExceptionDelegate exceptionDelegate;
        /// <summary>
        /// Exception Delegate um Nachrichten zurueckzuschicken.
        /// </summary>
        public ExceptionDelegate ExceptionDelegate
        {
            get { return exceptionDelegate; }
            set { exceptionDelegate = value; }
        }


        /// <summary>
        /// Finaler Check ob eine Datenverbindung wirklich existiert bevor das Script in der Datenbank geschrieben wird.
        /// </summary>
        public virtual bool Validate()
        {
            // Subclasses must override this; the base throws NotImplementedException on every
            // call.
            throw new NotImplementedException("Cannot tryout connection. AddFIeldCombination not implemented.");
        }


     
        /// <summary>
        /// Defaults to true; no member of this base class checks it.
        /// </summary>
        private bool enabled = true;
		/// <summary>
		/// Gets/sets the flag which indicates whether the datacollection is enabled.
		/// </summary>
		[SerializeToScript]
		[ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "Main", "Is the Dataconnection active", 1)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

        [Browsable(false)]
        public virtual Dictionary<string, string[]> QueryResult 
        {
            get { return dictQueryResult; }
            set { dictQueryResult = value; }
        }
        /// <summary>
        /// Internal backing field, so code in the same assembly can set query results directly
        /// without going through a possibly overridden QueryResult property.
        /// </summary>
        internal Dictionary<string, string[]> dictQueryResult;


        /// <summary>
        /// Only a flag; Initialize below does not set it, so callers or subclasses must keep it in
        /// step.
        /// </summary>
        private bool initialized = false;


        [Browsable(false)]
        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }


        private string name;
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Main", "The name of the Dataconnection", 0)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// Performs the validation.
        /// </summary>
        /// <param name="DataInput">The data input.</param>
        public virtual IDataOutput Validate(IDataInput DataInput)
        {
            // Default returns null, so callers must handle a connection that produces no output.
            return null;
        }
        /// <summary>
        /// Queries the results.
        /// </summary>
        /// <param name="DataInput">The data input.</param>
        public virtual IDataOutput QueryResults(IDataInput DataInput)
        {
            return null;
        }


        public virtual IDataOutput QueryResults(string query)
        { return null; }


        /// <summary>
        /// Empty by default, so calling it on a subclass that does not override it changes nothing.
        /// </summary>
        public virtual void Initialize()
        { }


        private string scriptPath;
        /// <summary>
        /// Script Path.
        /// </summary>
        [Browsable(false)]
        public string ScriptPath
        {
            get { return scriptPath; }
            set { scriptPath = value; }
        }

        public virtual bool ValueExist(string Value, string Column, string table)
        {
            // Default reports every value as absent.
            return false;
        }


        /// <summary>
        /// Each instance gets a fresh Guid when constructed; the setter lets a stored identifier
        /// replace it.
        /// </summary>
        private Guid identifier = Guid.NewGuid();

        [SerializeToScript]
        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }


        /// <summary>
        /// Gets the validation.
        /// </summary>
        /// <param name="supplierRefId">The supplier reference id.</param>
        /// <param name="type">The type.</param>
        public virtual IEnumerable<ValidationData> GetValidation(string supplierRefId, int type)
	    {
            // Returns null rather than an empty sequence, so enumerating the default result
            // throws.
            return null;
	    }


    }
}
