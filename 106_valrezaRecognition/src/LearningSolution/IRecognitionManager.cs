using System.Collections.Generic;
using System.IO;
using valreza.Data;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.Recognition.Configuration;
using valreza.Learning;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;

namespace valreza.Recognition.LearningSolution
{
	/// <summary>
	/// Interface for the recognition manager
	/// Describes all functions of the recognition manager
	/// </summary>
	public interface IRecognitionManager
	{
		/// <summary>
		/// Should recognition results get written into the Statistic DB.
		/// </summary>
		/// <value><c>true</c> if ignore statistic; otherwise, <c>false</c>.</value>
		bool IgnoreStatisticWriting { get; set; }
		/// <summary>
		/// Gets the ocr results.
		/// </summary>
		/// <value>The ocr results.</value>
		MultiPageResultReader OcrResults { get; }

		/// <summary>
		/// Determines if a form recognition should be applied.
		/// </summary>
		/// <value><c>true</c> if [use form recognition]; otherwise, <c>false</c>.</value>
		bool UseFormRecognition { get; set; }

		/// <summary>
		/// This indicates if the release check should be used. In the release state the recognition manager queries if a change of a file is done before the recognition. If the file was changed the recognition results are skipped.
		/// </summary>
		bool ForceReleaseCheck { get; set; }

		/// <summary>
		/// Gets the current profile.
		/// Throws an exception if no database connection is available.
		/// </summary>
		/// <value>The current profile.</value>
		Profile CurrentProfile { get; }

		/// <summary>
		/// Gets the manager instance.
		/// </summary>
		/// <value>The manager instance.</value>
		IMainManager Manager { get; }

		/// <summary>
		/// Gets the database connection.
		/// </summary>
		/// <value>The database connection.</value>
		IDBConnection DBConnection { get; }

		/// <summary>
		/// Gets or sets the mode of recognition manager.
		/// </summary>
		/// <value>The mode.</value>
		ManagerMode Mode { get; set; }

		/// <summary>
		/// Gets or sets the form recognition.
		/// </summary>
		/// <value>The form recognition.</value>
		string FormRecognitionName { get; set; }

		/// <summary>
		/// Initializes the Recognition Manager with a OLE Database connection and the setting to use a workflow.
		/// </summary>
		/// <param name="server">Server of the catalog <see cref="Server"/></param>
		/// <param name="user">The User to login on Mainframe <see cref="User"/></param>
		/// <param name="password">The Password to authenticate the user of Mainframe systems<see cref="Password"/></param>
		/// <param name="catalog">Name of the databse catalog (MainData)<see cref="Catalog"/></param>
		/// <param name="integratedSecurity">If true the windows username will be use to authenticate on database catalogs or files<see cref="IntegratedSecurity"/></param>
		/// <param name="provider">The used Database Provider <see cref="DatabaseProvider"/></param>
		/// <param name="useWorkflow">if true the recognition manager is used in a workflow</param>
		void Initialize(string server, string user, string password, string catalog,
			bool integratedSecurity,
			DatabaseProvider provider, bool useWorkflow);

		/// <summary>
		/// Initializes the Recognition Manager with a database connection.
		/// </summary>
		/// <param name="server">Server of the catalog <see cref="Server"/></param>
		/// <param name="user">The User to login on Mainframe <see cref="User"/></param>
		/// <param name="password">The Password to authenticate the user of Mainframe systems<see cref="Password"/></param>
		/// <param name="catalog">Name of the databse catalog (MainData)<see cref="Catalog"/></param>
		/// <param name="integratedSecurity">If true the windows username will be use to authenticate on database catalogs or files<see cref="IntegratedSecurity"/></param>
		/// <param name="provider">The used Database Provider <see cref="DatabaseProvider"/></param>
		void Initialize(string server, string user, string password, string catalog,
			bool integratedSecurity,
			DatabaseProvider provider);

		/// <summary>
		/// Initializes the specified database connection.
		/// </summary>
		/// <param name="connection">The database connection.</param>
		void Initialize(IDBConnection connection);

		/// <summary>
		/// Initializes the specified database connection. Should a workflow be used?
		/// </summary>
		/// <param name="connection">The database connection.</param>
		/// <param name="useWorkflow">if set to <c>true</c> a workflow is used.</param>
		void Initialize(IDBConnection connection, bool useWorkflow);

		/// <summary>
		/// Initializes the specified recognition manager.
		/// </summary>
		/// <param name="manager">The recognition manager.</param>
		void Initialize(IMainManager manager);

		/// <summary>
		/// Initializes the specified SQL connection string.
		/// </summary>
		/// <param name="sqlConnectionString">The SQL connection string.</param>
		void Initialize(string sqlConnectionString);

		/// <summary>
		/// Initializes the recognition manager without connection to the database.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Configures the script processor.
		/// </summary>
		/// <param name="profile">The profile.</param>
		/// <param name="sp">The script processor.</param>
		/// <param name="fieldIds">The field ids.</param>
		void ConfigureScriptProcessor(Profile profile, ScriptProcessor sp, List<int> fieldIds);

		/// <summary>
		/// Initializes the script processor.
		/// </summary>
		/// <param name="profile">The profile.</param>
		/// <param name="fieldIds">The field ids.</param>
		void InitializeScriptProcessor(Profile profile, List<int> fieldIds);

		/// <summary>
		/// Explicit initialisation of the VFP analyzer because this analyzer sometimes needs an update.
		/// </summary>
		void ReInitializeSupplierFpAnalyzer();

		/// <summary>
		/// Recognizes the specified xml file and returns the recognition results.
		/// </summary>
		/// <param name="xmlFile">The XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <returns></returns>
		RecognitionDocument Recognize(Stream xmlFile, int profileId, string archiveId);

		/// <summary>
		/// Recognizes the specified xml file and returns the recognition results.
		/// </summary>
		/// <param name="xmlFile">The XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <returns></returns>
		RecognitionDocument Recognize(Stream xmlFile, int profileId, string archiveId, string customerSupplierNumber);

		/// <summary>
		/// Recognizes the specified xml file and returns the recognition results.
		/// </summary>
		/// <param name="xmlFile">The XML file.</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <returns></returns>
		RecognitionDocument Recognize(Stream xmlFile, string profileName, string archiveId);

		/// <summary>
		/// Recognizes the specified xml file and returns the recognition results.
		/// </summary>
		/// <param name="xmlFile">The XML file.</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <returns></returns>
		RecognitionDocument Recognize(Stream xmlFile, string profileName, string archiveId, string customerSupplierNumber);

		/// <summary>
		/// Recognizes the specified XML file and return a complete Classification and RecognitionResult Object.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		RecognitionDocument Recognize(string xmlFileName, int profileId);

		/// <summary>
		/// Recognizes the specified XML file and return a complete Classification and 
		/// RecognitionResult Object.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		RecognitionDocument Recognize(string xmlFileName, int profileId, string customerSupplierNumber, string archiveId);

		/// <summary>
		/// Recognizes the xml file with a specific profile and create all
		/// recognition results. In addition, it tags all fields in the xml
		/// containing the recongition results.
		/// 
		/// Furthermore, the known supplier number of the source document 
		/// must be passed. So this method will also function, if the 
		/// supplier number cannot be found by the integrated recognition 
		/// algorithms.
		/// </summary>
		/// <param name="xmlFileName">An XML-file in the Instantiation syntax format.</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <returns></returns>
		RecognitionDocument Recognize(string xmlFileName, string profileName, string customerSupplierNumber);

		/// <summary>
		/// Recognizes the xml file with a specific profile and create all
		/// recognition results. In addition, it tags all fields in the xml
		/// containing the recongition results.
		/// 
		/// Furthermore, the known supplier number of the source document 
		/// must be passed. So this method will also function, if the 
		/// supplier number cannot be found by the integrated recognition 
		/// algorithms.
		/// </summary>
		/// <param name="xmlFileName">An XML-file in the Instantiation syntax format.</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <returns></returns>
		RecognitionDocument Recognize(string xmlFileName, string profileName, string customerSupplierNumber, string archiveId);

		/// <summary>
		/// Named apart from the Recognize overloads because Recognize(string, string, string) has
		/// the same parameter types but takes customerSupplierNumber third. The third argument here
		/// is the archive id.
		/// </summary>
		RecognitionDocument RecognizeWithArchiveId(string ocrFileName, string profileName, string archiveId);

		/// <summary>
		/// Recognizes the specified XML file and return a complete Classification and RecognitionResult Object.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		/// <exception cref="System.IO.FileNotFoundException">The xmlfile does not exist</exception>
		/// <exception cref="RecognitionException">Thrown if no classification or no profile could
		/// be instantiated.</exception>
		RecognitionDocument Recognize(string xmlFileName, string profileName);

		/// <summary>
		/// Recognizes the specified XML file and return a complete Classification and 
		/// RecognitionResult Object.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		RecognitionDocument Recognize(string xmlFileName, int profileId, string customerSupplierNumber);

		/// <summary>
		/// Recognizes the specified mlr ocr results and return a complete Classification and 
		/// RecognitionResult Object.
		/// </summary>
		/// <param name="ocrResults">The multi page result reader.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="customerSupplierNumber">The customer supplier number.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		RecognitionDocument Recognize(MultiPageResultReader ocrResults, int profileId, string customerSupplierNumber, string archiveId);

		/// <summary>
		/// Recognizes the specified XML file and return a complete Classification and 
		/// RecognitionResult Object.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="fieldIds">The field ids.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		RecognitionDocument Recognize(string xmlFileName, int profileId, List<int> fieldIds, string archiveId);

		/// <summary>
		/// Recognizes the specified XML file and return a complete Classification and 
		/// RecognitionResult Object.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="fieldIds">The field ids.</param>
		/// <returns>A detailled recogntion result for fields and recognized 
		/// and sorted text for the user</returns>
		RecognitionDocument Recognize(string xmlFileName, int profileId, List<int> fieldIds);

		/// <summary>
		/// Gets the recognition result set from last document.
		/// </summary>
		/// <returns></returns>
		RecognitionResultSet GetRecognitionResultSetFromLastDocument();

		/// <summary>
		/// Occurs when all documents have been recognized over the entire archive (batchrecognition only).
		/// </summary>
		event DocumentRecognitionBatchCompletedEventHandler DocumentRecognitionBatchCompleted;

		/// <summary>
		/// Occurs when a page has been recognized.
		/// </summary>
		event PageRecognitionCompletedEventHandler PageRecognitionCompleted;

		/// <summary>
		/// Occurs when a page recognition was started.
		/// </summary>
		event PageRecognitionStartedEventHandler PageRecognitionStarted;

		/// <summary>
		/// Occurs when the Build OCR process has been started.
		/// </summary>
		event OcrBuildStartedEventHandler OcrBuildStarted;

		/// <summary>
		/// Occurs when the Build OCR process has been completed.
		/// </summary>
		event OcrBuildCompletedEventHandler OcrBuildCompleted;

		/// <summary>
		/// Occurs whenever line items recognition will be started.
		/// </summary>
		event LineItemsStartedEventHandler LineItemsStarted;

		/// <summary>
		/// Occurs whenever line items recognition was completed.
		/// </summary>
		event LineItemsCompletedEventHandler LineItemsCompleted;

		/// <summary>
		/// Occurs whenever a DMS-birdseed recognition was completed.
		/// </summary>
		event DmsFingerprintRecognitionCompletedEventHandler DmsFingerprintRecognitionCompleted;

		/// <summary>
		/// Occurs whenever a DMS-birdseed recognition was started.
		/// </summary>
		event DmsFingerprintRecognitionStartedEventHandler DmsFingerprintRecognitionStarted;

		/// <summary>
		/// Occurs whenever the supplier form recognition is completed.
		/// </summary>
		event SupplierRecognitionCompletedEventHandler SupplierRecognitionCompleted;
		/// <summary>
		/// Occurs whenever the supplier form recognition is started. 
		/// </summary>
		event SupplierRecognitionStartedEventHandler SupplierRecognitionStarted;
		/// <summary>
		/// Occurs when learning recognition is started.
		/// </summary>
		event LearningRecognitionStartedEventHandler LearningRecognitionStarted;
		/// <summary>
		/// Occurs when learning recognition is completed.
		/// </summary>
		event LearningRecognitionCompletedEventHandler LearningRecognitionCompleted;
	}
}
