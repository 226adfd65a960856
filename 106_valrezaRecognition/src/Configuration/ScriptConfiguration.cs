/*
 * Holds a recognition script's settings. Flags and strings are read from and written to a script
 * file through the SerializeToScript properties, while run-time objects such as the current
 * profile, supplier, page and fingerprints stay in memory only. Load builds an instance from a
 * file and Save writes it back. Merge loads two files, folds the second file's field nodes and
 * missing configuration nodes into the first, and saves the first. Field and configuration nodes
 * sit in arrays that the Add methods replace on every insert, and InitializeZipCity creates sender
 * and receiver zip/city containers from ActiveCountries that DeleteContainer will not remove.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Fuzzy;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.ObjectBuilder;
using valreza.CaptureThis.Common.Validation;
using valreza.Data;
using valreza.Learning;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Recognition.ImproveAndNormalize;
using valreza.Recognition.LearningSolution;
using valreza.Recognition.Validation;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Configuration
{
	[Serializable]
	public class ScriptConfiguration : IEquatable<ScriptConfiguration>, IFuzzyConfiguration
	{
		public IIsBadNumber IsBadNumber = null;

		public IPreCorrectionProvider InvoiceNoPreCorrection = null;

		public bool foundDiscount = false;

		public bool FindArticleNumberWithoutHeader = true;

		#region Private Members

		private valreza.Data.DatabaseProvider provider = DatabaseProvider.SQLServer;
		private string poMask = "{SAP}";
		private bool enablePo = false;
		private bool multiClient = false;
		private bool createDefaultValues = false;
		private bool supplierLearning = false;
		private bool standardLearning = true;
		private bool learningProcessed = false;
		private decimal amountTolerance = 0.02m;
		/// <summary>
		/// Comma-separated integers. InitializeZipCity splits this on ',' and passes each part to
		/// Convert.ToInt32, so every part must be an integer and there can be no empty parts.
		/// </summary>
		private string activeCountries = "1031,1036,7177,3081,2057";
		/// <summary>
		/// Same comma-separated number format as activeCountries; the receiver strings below use it
		/// too.
		/// </summary>
		private string zipCodeLeft = "0,1031,1036";
		private string zipCodeRight = "0,1033,7177,3081,2057";
		private string receiverRight = "1036,7177,3081";
		private string receiverLeft = "0,1031,7177,3081,2057";
		private bool invoiceLineItems = false;
		private bool enableFreeForm;
		private bool enableSupplierRecognition;
		private bool enableClassificationLearning = false;
		private bool enableValidDoctypes = false;
		/// <summary>
		/// Pipe-separated doctype names, exposed as ValidDoctypes and paired with the
		/// EnableValidDoctypes switch, which defaults to false.
		/// </summary>
		private string validDoctypes = "INVOICE|CREDIT NOTE";

		/// <summary>
		/// Left out by runtime formatters of this [Serializable] class and not marked for the
		/// script file either.
		/// </summary>
		[NonSerialized]
		private IMainManager mainManager;

		private valreza.Data.IDatabaseAdapter databaseAdapter;

		private Profile profile;
		private Supplier supplier;
		/// <summary>
		/// Source for GetSupplierAlternatives; while it is null that method returns an empty list.
		/// </summary>
		private List<FuzzyMatchResultSet> matchedSuppliers;
		private DmsFingerprint dmsFingerprint;
		private RecognitionPage currentPage;
		private IFingerprint variantFingerprint;
		private IFingerprint doctypeFingerprint;

		private RecognitionManager recognitionManager;

		private List<int> fieldIds;

		/// <summary>
		/// The runtime formatters skip this field, but the script file still carries it through the
		/// ConfigurationNodes property, which is marked SerializeToScript.
		/// </summary>
		[NonSerialized]
		private ConfigurationNode[] configurationNodes;

		/// <summary>
		/// As with configurationNodes, the script file carries this through the FieldNodes
		/// property.
		/// </summary>
		[NonSerialized]
		private RunFieldNode[] fieldNodes;

		private bool trace = false;

		private bool log = false;
		private string amountFormat = "n";
		private int amountCulture = 0;
		private int amountCountry = 0;
		private bool vatEnough = false;
		private DatabaseConnections dataConnections;
		private bool useExportNames = false;
		private string[] args;
		private FuzzyImprovementConfiguration fuzzyConfig;
		private ImproveAndNormalize.FuzzyImprovement.DBComparisonConfigurations subConfigurations;
		private bool sortColumns = false;
		private bool removeZeroPositions = true;
		/// <summary>
		/// The ^ and $ wrap the whole alternation, so a unit must match one alternative in full
		/// rather than merely contain it. Exposed and saved through UnitRegex.
		/// </summary>
		private string unitRegex = @"^(((St\.?)|(ZE)|((S|5)t(ue|ü|u)ck)|(Pa)|(kg)|(Pack)|(Packungen)|(Paletten)|((S|5)tck)|(ST)|((S|5)TK)|(AW)|((S|5)TD)|((S|5)TUNDEN?)|(Tag(e)?)|(SAVL))|(STK)|(PK)|(Pg)|(Kiste(n)?)|(Stk)|(Stück)|(Stueck)|STUECK|Bg|(DS)|(Dose(n)?)|(RO)|(BE)|(PO)|(KT)|(EI)|(BT)|(ML)|(SH)|(BD)|(GL)|AW|STD|L|STCK|Stck|Fl|FL|Flasche(n)?|Ltr|Satz|LTR|Liter)$";
		private bool oneDoctypeperFile = true;
		private bool removePositionTest = false;
		/// <summary>
		/// Null until InitializeZipCity or AddContainer creates it; GetContainer and
		/// DeleteContainer treat null as an empty list.
		/// </summary>
		private List<ZipCityConfigContainer> zipCityConfigContainers;
		private bool forceInvoice = false;
		private bool stopSupplierAfterFirstMatch;

		#endregion Private Members

		#region Private Constants

		/// <summary>
		/// Fixed ids of the default receiver and sender containers. InitializeZipCity uses them to
		/// detect defaults already present in a loaded file, and DeleteContainer refuses to remove
		/// them, so they must stay constant across saved files or defaults would be added twice.
		/// </summary>
		internal static readonly Guid receiverGuid = new Guid("{671C829F-3D44-447a-B7B6-41865BEA0F41}");
		internal static readonly Guid senderGuid = new Guid("{D21658C9-A3B2-4f43-8812-D44C53E356B4}");

		#endregion Private Constants

		#region Initialisation

		/// <summary>
		/// Parameterless constructor; every default comes from the field initializers above.
		/// </summary>
		public ScriptConfiguration()
		{
		}

		/// <summary>
		/// Can be called repeatedly: each default container is added only when no container with
		/// its id exists, so containers already loaded keep their Lcids. Both new containers get
		/// lists parsed from ActiveCountries at call time, e.g. "1,2" gives [1,2]. Changing
		/// ActiveCountries later does not touch existing containers.
		/// </summary>
		public void InitializeZipCity()
		{
			if (zipCityConfigContainers == null)
				zipCityConfigContainers = new List<ZipCityConfigContainer>();

			// ActiveCountries must be non-null here, because Split is called on it directly.
			string[] lcids = activeCountries.Split(',');
			if (!zipCityConfigContainers.Any(v => v.UniqueId == senderGuid))
			{
				ZipCityConfigContainer container = new ZipCityConfigContainer(senderGuid);
				container.Name = "Absender";
				// ConvertAll builds a separate list for each container, so editing the sender's
				// Lcids leaves the receiver's unchanged.
				container.Lcids = lcids.ToList().ConvertAll(i => Convert.ToInt32(i));
				zipCityConfigContainers.Add(container);
			}

			if (!zipCityConfigContainers.Any(v => v.UniqueId == receiverGuid))
			{
				ZipCityConfigContainer container = new ZipCityConfigContainer(receiverGuid);
				container.Name = "Empfänger";
				container.Lcids = lcids.ToList().ConvertAll(i => Convert.ToInt32(i));
				zipCityConfigContainers.Add(container);
			}
			lcids = null;
		}

		#endregion Initialisation

		#region Public Properties

		public bool EnableFreeForm
		{
			get { return enableFreeForm; }
			set { enableFreeForm = value; }
		}

		public bool EnableSupplierRecognition
		{
			get { return enableSupplierRecognition; }
			set { enableSupplierRecognition = value; }
		}

		public IMainManager MainManager
		{
			get
			{
				return mainManager;
			}
			set
			{
				mainManager = value;
			}
		}

		public IDatabaseAdapter DatabaseAdapter
		{
			get
			{
				return databaseAdapter;
			}

			set
			{
				databaseAdapter = value;
			}
		}

		public Profile Profile
		{
			get
			{
				return profile;
			}

			set
			{
				profile = value;
			}
		}

		internal Supplier Supplier
		{
			get
			{
				return supplier;
			}
			set
			{
				supplier = value;
			}
		}

		public List<FuzzyMatchResultSet> MatchedSuppliers
		{
			get
			{
				return matchedSuppliers;
			}
			set
			{
				matchedSuppliers = value;
			}
		}

		/// <summary>
		/// Returns distinct SupplierRefId values from the matched result sets, ordered from highest
		/// to lowest Treshold. Example: sets with thresholds 0.9 (id "A"), 0.8 (id "B") and 0.7 (id
		/// "A") give ["A","B"]. Sets without a SupplierRefId entry, or with an empty value,
		/// contribute nothing.
		/// </summary>
		public List<string> GetSupplierAlternatives()
		{
			if (matchedSuppliers != null)
			{
				List<string> result = new List<string>();
				List<FuzzyMatchResultSet> list = new List<FuzzyMatchResultSet>();
				// OrderByDescending is stable, so sets with equal thresholds keep their order from
				// matchedSuppliers.
				var resultSet = matchedSuppliers.OrderByDescending(c => c.Treshold);
				foreach (var set in resultSet)
				{
					if (set.Results.Any(c => c.Name == "SupplierRefId"))
					{
						FuzzyMatchResult refId = set.Results.FirstOrDefault(c => c.Name == "SupplierRefId");

						// An id already taken from a higher-threshold set is skipped, so each id
						// keeps the position of its best match.
						if (!string.IsNullOrEmpty(refId.DataValue) && !result.Contains(refId.DataValue))
						{
							result.Add(refId.DataValue);
							list.Add(set);
						}
					}
				}
				return result;
			}
			else
			{
				return new List<string>();
			}
		}

		public DmsFingerprint DmsFingerprint
		{
			get
			{
				return dmsFingerprint;
			}

			set
			{
				dmsFingerprint = value;
			}
		}

		public RecognitionPage CurrentPage
		{
			get
			{
				return currentPage;
			}

			set
			{
				currentPage = value;
			}
		}

		internal IFingerprint VariantFingerprint
		{
			get
			{
				return variantFingerprint;
			}

			set
			{
				variantFingerprint = value;
			}
		}

		internal IFingerprint DoctypeFingerprint
		{
			get
			{
				return doctypeFingerprint;
			}

			set
			{
				doctypeFingerprint = value;
			}
		}

		public RecognitionManager RecognitionManager
		{
			get
			{
				return recognitionManager;
			}

			set
			{
				recognitionManager = value;
			}
		}

		internal List<int> FieldIds
		{
			get
			{
				return fieldIds;
			}

			set
			{
				fieldIds = value;
			}
		}

		public string LearningIdentifier = null;

		public List<string> LearningIdentifiers = null;

		public IDbConnection InvoiceNoValidationConnection = null;

		public string InvoiceNoValidationTableName = "V_RECO_VALIDATIONS";

		public string InvoiceNoValidationSupplierCOlumn = "PARTNER";

		public string InvoiceNoValidationQuery = "Select Regex from {0} where {1} = '{2}'";

		public bool ExportGermanDate = false;


		#endregion

		#region static Operations

		/// <summary>
		/// Loads both files and merges theirs into mine in place, then saves only myFilename.
		/// Returns false without writing anything when either file is missing, because Load then
		/// returns null.
		/// </summary>
		public static bool Merge(string myFilename, string theirFilename)
		{
			ScriptConfiguration mine = Load(myFilename);
			ScriptConfiguration theirs = Load(theirFilename);
			if (theirs != null && mine != null)
			{
				if (theirs.FieldNodes != null)
				{
					if (mine.FieldNodes == null)
					{
						// When mine has no field nodes, it adopts theirs' array as a whole,
						// Enabled values included.
						mine.FieldNodes = theirs.FieldNodes;
					}
					else
					{
						foreach (var node in theirs.FieldNodes)
						{
							RunFieldNode my = mine.GetFieldNode(node.Name);
							if (my != null)
							{
								// For a name found in both files only LinkedDoctypes is copied;
								// mine keeps its Enabled value. GetFieldNode returns the first
								// match, so only the first of several same-named nodes is updated.
								my.LinkedDoctypes = node.LinkedDoctypes;
							}
							else
							{
								mine.AddFieldNode(node);
							}
						}
					}
				}

				if (theirs.ConfigurationNodes != null)
				{
					if (mine.ConfigurationNodes == null)
					{
						mine.ConfigurationNodes = theirs.ConfigurationNodes;
					}
					else
					{
						foreach (var node in theirs.ConfigurationNodes)
						{
							ConfigurationNode my = mine.GetConfigurationNode(node.Name);
							// Configuration nodes already present in mine keep their Value; only
							// names missing from mine are appended.
							if (my == null)
							{
								mine.AddConfigurationNode(node);
							}
						}
					}
				}

				mine.Save(myFilename);
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Writes every property marked SerializeToScript under the "Valreza.Configuration" root,
		/// so properties without the attribute are not saved.
		/// </summary>
		public void Save(String fileName)
		{
			ObjectSerializer.Serialize(fileName, "Valreza.Configuration", "Valreza.Configuration", this);
		}

		/// <summary>
		/// Returns null for a path that does not exist instead of throwing. BuildUp reads the
		/// Property entries under the same "Valreza.Configuration" root that Save writes.
		/// </summary>
		public static ScriptConfiguration Load(String fileName)
		{
			if (File.Exists(fileName))
			{
				return ObjectBuilderBaseFactory.BuildUp<ScriptConfiguration>(fileName, "Valreza.Configuration/Property");
			}
			return null;
		}

		/// <summary>
		/// Returns the first node whose name matches exactly with a case-sensitive string
		/// comparison, or null when there are no nodes or no match.
		/// </summary>
		public RunFieldNode GetFieldNode(string fieldName)
		{
			if (fieldNodes != null)
			{
				return fieldNodes.FirstOrDefault(c => c.Name == fieldName);
			}
			return null;
		}

		/// <summary>
		/// Copies into a new array on every call, so a reference to the old array taken from
		/// FieldNodes does not see the new node. Duplicate names are not checked, and GetFieldNode
		/// only ever finds the first of them.
		/// </summary>
		public void AddFieldNode(RunFieldNode node)
		{
			if (fieldNodes == null)
			{
				fieldNodes = new RunFieldNode[1];
				fieldNodes[0] = node;
			}
			else
			{
				var list = fieldNodes.ToList();
				list.Add(node);
				fieldNodes = list.ToArray();
			}
		}

		/// <summary>
		/// Returns the Value of every configuration node with this name, in array order. It returns
		/// null, not an empty sequence, when no nodes exist. The query is lazy but bound to the
		/// array present at call time, and AddConfigurationNode swaps in a new array, so a sequence
		/// obtained before an add won't include the added node.
		/// </summary>
		public IEnumerable<string> this[string configNodeName]
		{
			get
			{
				if (configurationNodes != null)
				{
					IEnumerable<string> result = configurationNodes.Where(v => v.Name == configNodeName).Select(v => v.Value);
					return result;
				}
				else return null;
			}
		}

		#endregion static Operations

		#region Serialize Support

		[ShowConfiguration(typeof(StringConfiguration), "", "", "The PO Number Mask", 0)]
		[SerializeToScript()]
		public String POMask
		{
			get
			{
				return poMask;
			}
			set
			{
				poMask = value;
			}
		}

		[SerializeToScript()]
		public Boolean EnablePO
		{
			get
			{
				return enablePo;
			}
			set
			{
				enablePo = value;
			}
		}

		[SerializeToScript()]
		public Boolean MultiClient
		{
			get
			{
				return multiClient;
			}
			set
			{
				multiClient = value;
			}
		}

		[SerializeToScript()]
		public Boolean CreateDefaultValues
		{
			get
			{
				return createDefaultValues;
			}
			set
			{
				createDefaultValues = value;
			}
		}

		/// <summary>
		/// This flag and the next two learning flags have no SerializeToScript attribute, so Save
		/// does not write them to the script file.
		/// </summary>
		public bool SupplierLearning
		{
			get
			{
				return supplierLearning;
			}
			set
			{
				supplierLearning = value;
			}
		}

		public bool StandardLearning
		{
			get
			{
				return standardLearning;
			}
			set
			{
				standardLearning = value;
			}
		}

		public bool LearningProcessed
		{
			get
			{
				return learningProcessed;
			}
			set
			{
				learningProcessed = value;
			}
		}

		[SerializeToScript()]
		public Boolean Trace
		{
			get
			{
				return trace;
			}
			set
			{
				trace = value;
			}
		}

		[SerializeToScript()]
		public decimal AmountTolerance
		{
			get
			{
				return amountTolerance;
			}

			set
			{
				amountTolerance = value;
			}
		}

		[SerializeToScript()]
		public Boolean Log
		{
			get
			{
				return log;
			}
			set
			{
				log = value;
			}
		}

		[SerializeToScript()]
		public String ActiveCountries
		{
			get
			{
				return activeCountries;
			}
			set
			{
				activeCountries = value;
			}
		}

		[SerializeToScript()]
		public string ZipCodeLeft
		{
			get
			{
				return zipCodeLeft;
			}
			set
			{
				zipCodeLeft = value;
			}
		}

		[SerializeToScript()]
		public string ZipCodeRight
		{
			get
			{
				return zipCodeRight;
			}
			set
			{
				zipCodeRight = value;
			}
		}

		[SerializeToScript()]
		public string ReceiverRight
		{
			get
			{
				return receiverRight;
			}
			set
			{
				receiverRight = value;
			}
		}

		[SerializeToScript()]
		public string ReceiverLeft
		{
			get
			{
				return receiverLeft;
			}
			set
			{
				receiverLeft = value;
			}
		}

		[SerializeToScript()]
		public Boolean VatEnough
		{
			get
			{
				return vatEnough;
			}
			set
			{
				vatEnough = value;
			}
		}

		[SerializeToScript()]
		public Boolean InvoiceLineItems
		{
			get
			{
				return invoiceLineItems;
			}
			set
			{
				invoiceLineItems = value;
			}
		}

		/// <summary>
		/// DataConnections, Args, FuzzyConfig and SubConfigurations are also not marked for the
		/// script file and exist only in memory.
		/// </summary>
		public DatabaseConnections DataConnections
		{
			get
			{
				return dataConnections;
			}
			set
			{
				dataConnections = value;
			}
		}

		[SerializeToScript()]
		public bool EnableClassificationLearning
		{
			get
			{
				return enableClassificationLearning;
			}
			set
			{
				enableClassificationLearning = value;
			}
		}

		public String[] Args
		{
			get
			{
				return args;
			}
			set
			{
				args = value;
			}
		}

		public FuzzyImprovementConfiguration FuzzyConfig
		{
			get
			{
				return fuzzyConfig;
			}

			set
			{
				fuzzyConfig = value;
			}
		}

		public ImproveAndNormalize.FuzzyImprovement.DBComparisonConfigurations SubConfigurations
		{
			get
			{
				return subConfigurations;
			}

			set
			{
				subConfigurations = value;
			}
		}

		[SerializeToScript()]
		public bool SortColumns
		{
			get
			{
				return sortColumns;
			}
			set
			{
				sortColumns = value;
			}
		}

		[ShowConfiguration(typeof(BooleanConfiguration), "", "", "Enable valid doctypes:", 10)]
		[SerializeToScript()]
		public bool EnableValidDoctypes
		{
			get
			{
				return enableValidDoctypes;
			}
			set
			{
				enableValidDoctypes = value;
			}
		}

		[ShowConfiguration(typeof(StringConfiguration), "", "", "Valid Doctypes", 9)]
		[SerializeToScript()]
		public string ValidDoctypes
		{
			get
			{
				return validDoctypes;
			}
			set
			{
				validDoctypes = value;
			}
		}

		[SerializeToScript()]
		public string AmountFormat
		{
			get
			{
				return amountFormat;
			}

			set
			{
				amountFormat = value;
			}
		}

		[SerializeToScript()]
		public int AmountCulture
		{
			get
			{
				return amountCulture;
			}

			set
			{
				amountCulture = value;
			}
		}

		/// <summary>
		/// Returns the first container with this id, or null when the list is missing or has no
		/// match.
		/// </summary>
		public ZipCityConfigContainer GetContainer(Guid uniqueId)
		{
			if (zipCityConfigContainers != null)
			{
				return zipCityConfigContainers.FirstOrDefault(c => c.UniqueId == uniqueId);
			}
			return null;
		}

		/// <summary>
		/// Does not check for an existing id. A container whose id is already present is stored,
		/// but GetContainer keeps returning the earlier one.
		/// </summary>
		public void AddContainer(ZipCityConfigContainer container)
		{
			if (zipCityConfigContainers == null)
				zipCityConfigContainers = new List<ZipCityConfigContainer>();

			zipCityConfigContainers.Add(container);
		}

		/// <summary>
		/// Removes the first container with this id. Returns false when the list is missing, the id
		/// is absent, or the id is senderGuid or receiverGuid. The two defaults therefore survive,
		/// and true means exactly one entry was removed.
		/// </summary>
		public bool DeleteContainer(Guid uniqueId)
		{
			if (zipCityConfigContainers != null)
			{
				int index = zipCityConfigContainers.FindIndex(c => c.UniqueId == uniqueId);
				if (index >= 0 && zipCityConfigContainers[index].UniqueId != receiverGuid && zipCityConfigContainers[index].UniqueId != senderGuid)
				{
					zipCityConfigContainers.RemoveAt(index);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A loaded file replaces the whole list; a later InitializeZipCity call only adds defaults
		/// that are still missing.
		/// </summary>
		[SerializeToScript()]
		public List<ZipCityConfigContainer> ZipCityConfigContainers
		{
			get
			{
				return zipCityConfigContainers;
			}

			set
			{
				zipCityConfigContainers = value;
			}
		}

		/// <summary>
		/// Internal and not marked for the script file, so its value exists only in memory.
		/// </summary>
		internal int AmountCountry
		{
			get
			{
				return amountCountry;
			}

			set
			{
				amountCountry = value;
			}
		}

		[SerializeToScript()]
		public bool UseExportNames
		{
			get
			{
				return useExportNames;
			}

			set
			{
				useExportNames = value;
			}
		}

		/// <summary>
		/// Defaults to true, and Save does not write it because it has no SerializeToScript
		/// attribute.
		/// </summary>
		public bool RemoveZeroPositions
		{
			get
			{
				return removeZeroPositions;
			}

			set
			{
				removeZeroPositions = value;
			}
		}

		[SerializeToScript]
		public string UnitRegex
		{
			get
			{
				return unitRegex;
			}

			set
			{
				unitRegex = value;
			}
		}

		[SerializeToScript]
		public bool ForceInvoice
		{
			get
			{
				return forceInvoice;
			}
			set
			{
				forceInvoice = value;
			}
		}

		[SerializeToScript]
		public bool OneDoctypePerFile
		{
			get
			{
				return oneDoctypeperFile;
			}
			set
			{
				oneDoctypeperFile = value;
			}
		}

		[SerializeToScript]
		public bool RemovePositionText
		{
			get
			{
				return removePositionTest;
			}
			set
			{
				removePositionTest = value;
			}
		}

		#endregion Serialize Support

		#region IEquatable<ScriptConfiguration>

		/// <summary>
		/// Compares only ActiveCountries, the configuration nodes, CreateDefaultValues, Log,
		/// MultiClient, Provider, Trace and the two zip-code strings; FieldNodes, PO settings,
		/// AmountTolerance and the other settings are ignored. The strings are compared ordinally
		/// and case-sensitively, so "1,2" and "1, 2" differ.
		/// </summary>
		public bool Equals(ScriptConfiguration other)
		{
			if (!ActiveCountries.Equals(other.ActiveCountries))
				return false;
			if (ConfigurationNodes == null && other.ConfigurationNodes != null)
				return false;
			if (ConfigurationNodes != null && other.ConfigurationNodes == null)
				return false;
			// Nodes are compared position by position, so the same nodes in a different order make
			// the configurations unequal.
			if (ConfigurationNodes != null && other.ConfigurationNodes != null)
			{
				if (!(ConfigurationNodes.Length == other.ConfigurationNodes.Length))
					return false;
				for (int i = 0; i < ConfigurationNodes.Length; i++)
				{
					if (!ConfigurationNodes[i].Equals(other.ConfigurationNodes[i]))
						return false;
				}
			}

			if (!CreateDefaultValues.Equals(other.CreateDefaultValues))
				return false;
			if (!Log.Equals(other.Log))
				return false;
			if (!MultiClient.Equals(other.MultiClient))
				return false;
			if (!Provider.Equals(other.Provider))
				return false;
			if (!Trace.Equals(other.Trace))
				return false;
			if (!ZipCodeLeft.Equals(other.ZipCodeLeft))
				return false;
			if (!ZipCodeRight.Equals(other.ZipCodeRight))
				return false;
			return true;
		}

		#endregion IEquatable<ScriptConfiguration>

		#region Configuration Support

		/// <summary>
		/// Exact, case-sensitive lookup returning the first match, or null when no nodes exist.
		/// </summary>
		public ConfigurationNode GetConfigurationNode(string p)
		{
			if (configurationNodes == null)
			{
				return null;
			}
			else
				return configurationNodes.FirstOrDefault(c => c.Name == p);
		}

		/// <summary>
		/// Like AddFieldNode, this replaces the array on each insert and allows duplicate names;
		/// the indexer returns every value stored under a shared name.
		/// </summary>
		public void AddConfigurationNode(ConfigurationNode node)
		{
			if (configurationNodes == null)
			{
				configurationNodes = new ConfigurationNode[1];
				configurationNodes[0] = node;
			}
			else
			{
				var list = configurationNodes.ToList();
				list.Add(node);
				configurationNodes = list.ToArray();
			}
		}

		#endregion Configuration Support

		#region Attributes

		/// <summary>
		/// The setter replaces the whole array; Merge uses it to adopt the other file's nodes when
		/// this configuration has none.
		/// </summary>
		[SerializeToScript()]
		public ConfigurationNode[] ConfigurationNodes
		{
			get
			{
				return configurationNodes;
			}
			set
			{
				configurationNodes = value;
			}
		}

		[SerializeToScript()]
		public RunFieldNode[] FieldNodes
		{
			get
			{
				return fieldNodes;
			}
			set
			{
				fieldNodes = value;
			}
		}

		[SerializeToScript()]
		public DatabaseProvider Provider
		{
			get
			{
				return provider;
			}
			set
			{
				provider = value;
			}
		}


		public bool StopSupplierAfterFirstMatch
		{
			set => stopSupplierAfterFirstMatch = value;
			get => stopSupplierAfterFirstMatch;
		}

		/// <summary>
		/// Not marked for the script file; holds a result at run time only.
		/// </summary>
		public RecognitionResult SupplierResult { get; set; }

		#endregion Attributes
	}

	/// <summary>
	/// A name/value pair. Several nodes may share one name, and ScriptConfiguration's indexer then
	/// yields all of their values.
	/// </summary>
	public class ConfigurationNode : IEquatable<ConfigurationNode>
	{
		private string name;

		private string value;

		[ShowConfiguration(typeof(StringConfiguration), "", "", "The node name", 0)]
		[SerializeToScript()]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the value", 0)]
		[SerializeToScript()]
		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Falls back to a fixed label when the name is null or empty.
		/// </summary>
		public override string ToString()
		{
			if (!String.IsNullOrEmpty(name))
			{
				return name;
			}
			else
				return "ConfigurationNode";
		}

		#region IEquatable<ConfigurationNode> Members

		/// <summary>
		/// Name and Value are compared with ordinal, case-sensitive string equality.
		/// </summary>
		public bool Equals(ConfigurationNode other)
		{
			if (!Name.Equals(other.Name))
				return false;
			if (!Value.Equals(other.Value))
				return false;
			return true;
		}

		#endregion IEquatable<ConfigurationNode> Members
	}

	/// <summary>
	/// Pairs a file name with a configuration object; it holds no logic of its own.
	/// </summary>
	public class ScriptConfigurationContainer
	{
		private string fileName;

		private ScriptConfiguration scriptConfig;

		public string FileName
		{
			get
			{
				return fileName;
			}

			set
			{
				fileName = value;
			}
		}

		public ScriptConfiguration ScriptConfig
		{
			get
			{
				return scriptConfig;
			}

			set
			{
				scriptConfig = value;
			}
		}
	}

	/// <summary>
	/// A named field or field group with an on/off switch and a list of linked doctypes; Merge
	/// matches these nodes by Name.
	/// </summary>
	public class RunFieldNode : IEquatable<RunFieldNode>
	{
		#region Private Members

		private string name;
		private bool enabled;

		private string[] linkedDoctypes;

		#endregion Private Members

		#region Serialize Support

		[ShowConfiguration(typeof(StringConfiguration), "", "", "Der Name des Feldes / der Feldgruppe:", 0)]
		[SerializeToScript()]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[ShowConfiguration(typeof(BooleanConfiguration), "", "", "Soll die Erkennung für das Feld / die Gruppe aktiviert werden?", 1)]
		[SerializeToScript()]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		[SerializeToScript()]
		public string[] LinkedDoctypes
		{
			get
			{
				return linkedDoctypes;
			}

			set
			{
				linkedDoctypes = value;
			}
		}

		#endregion Serialize Support

		public override string ToString()
		{
			if (!String.IsNullOrEmpty(name))
			{
				return name;
			}
			else
				return "Feld / Feldgruppe (bitte Namen konigurieren)";
		}

		/// <summary>
		/// Static, so one value is shared by all RunFieldNode instances; it is separate from the
		/// instance field ScriptConfiguration.ExportGermanDate.
		/// </summary>
		public static bool ExportGermanDate = false;

		#region IEquatable<RunFieldNode> Members

		/// <summary>
		/// LinkedDoctypes is not compared, so two nodes that differ only in linked doctypes are
		/// equal.
		/// </summary>
		public bool Equals(RunFieldNode other)
		{
			if (!name.Equals(other.name))
				return false;
			if (!enabled.Equals(other.enabled))
				return false;
			return true;
		}

		#endregion IEquatable<RunFieldNode> Members
	}

	/// <summary>
	/// A named list of integers identified by UniqueId; the configuration looks containers up, and
	/// refuses to delete them, by that id.
	/// </summary>
	[Serializable]
	public class ZipCityConfigContainer
	{
		#region Private Members

		private string name;
		private Guid uniqueId;

		private List<int> lcids;

		#endregion Private Members

		#region Serialization

		[SerializeToScript]
		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		[SerializeToScript]
		public Guid UniqueId
		{
			get
			{
				return uniqueId;
			}

			set
			{
				uniqueId = value;
			}
		}

		[SerializeToScript]
		public List<int> Lcids
		{
			get
			{
				return lcids;
			}

			set
			{
				lcids = value;
			}
		}

		#endregion Serialization

		/// <summary>
		/// Every container built this way gets the same id until UniqueId is set, and GetContainer
		/// returns only the first of them.
		/// </summary>
		public ZipCityConfigContainer()
		{
			lcids = new List<int>();
			uniqueId = new Guid();
			name = "neue Verbindung";
		}

		/// <summary>
		/// Used by InitializeZipCity, which then overwrites the placeholder name and fills Lcids.
		/// </summary>
		public ZipCityConfigContainer(Guid uniqueId)
		{
			lcids = new List<int>();
			this.uniqueId = uniqueId;
			this.name = "neue Verbindung";
		}

		/// <summary>
		/// Returns the name as stored, which is null if Name was set to null.
		/// </summary>
		public override string ToString()
		{
			return name;
		}
	}
}
