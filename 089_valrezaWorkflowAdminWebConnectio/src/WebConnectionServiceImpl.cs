/*
 * Serves catalogue data to remote clients as WCF operations. The data covers doctypes, fields and
 * field types, capture-intelligence rules and cultures, profiles, licensing data, line-item tables
 * and display settings. Every operation takes the same path: start an auto-stopwatch, open a unit
 * of work, get a repository bound to it from RepositoryFactory, call one repository method, pack
 * the result with PayloadHelper when the contract returns bytes, commit, and return. Byte-array
 * inputs are unpacked with the same engine that packs outputs, so clients must use PayloadHelper's
 * default engine too. Every exception goes through HandleException and is then rethrown unchanged
 * to the WCF layer.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Data.IRepositories.Licensing;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Workflow.Core.Util;

namespace valreza.Workflow.Admin.WebConnection {
	public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService {
		/// <summary>
		/// Static, so one value is shared by every service instance in the process, and assigning
		/// it affects all later calls.
		/// </summary>
		public static string ManagerDbConnectionString { get; set; }
		/// <summary>
		/// Static like ManagerDbConnectionString, so one assignment applies to every instance in
		/// the process.
		/// </summary>
		public static string DbConnectionString { get; set; }
		/// <summary>
		/// When info logging is disabled, the static AutoStopwatch.FileName is left as it was and
		/// no new file name is chosen.
		/// </summary>
		public static void InitWebConnectionPerformanceLog() {
			if ( _log.IsInfoEnabled ) {
				// The path is relative and sits under a log folder. The name embeds the start time
				// to the second, so each start of the service normally gets its own stopwatch
				// file.
				AutoStopwatch.FileName = string.Format( "log\\WebConnectionServiceImplStopwatch_{0}.csv.log",
				                                        DateTime.Now.ToString( "yyyyMMdd_hhmmss" ) );
			}
		}

		public WebConnectionServiceImpl() {
			// Runs on every construction. Each time WCF creates an instance, the kernel's
			// IWebConnectionService binding is replaced with a binding to this type.
			Kernel.Instance.Rebind<IWebConnectionService>().To<WebConnectionServiceImpl>();
		}

		/// <summary>
		/// The single place that picks the engine for both packing results and unpacking requests.
		/// Changing it changes the wire format of every operation at once, so clients have to
		/// change with it.
		/// </summary>
		private static CompressionEngine GetCompressionType() {
			return PayloadHelper.GetDefault();
		}

		/// <summary>
		/// Shared by every operation's catch block. It only logs and never rethrows, leaving the
		/// rethrow to each caller's bare throw so the original exception survives.
		/// </summary>
		private static void HandleException( Exception ex ) {
			try {
				_log.Error( ex );
				// Only Ninject activation failures reset the kernel; every other exception is just
				// logged.
				if ( ex is Ninject.ActivationException ) Kernel.Reset();
			}
			catch (Exception ex2) {
				_log.Fatal(ex2);
			}
		}

		#region WCF Functions

		#region Connection test function

		/// <summary>
		/// Touches no unit of work or repository. A true result shows only that the endpoint
		/// answered and an instance could be built.
		/// </summary>
		public bool CheckConnection() {
			return true;
		}

		#endregion

		#region static data functions

		#region Doctype Functions

		/// <summary>
		/// Pattern for the byte-returning reads below. The repository result is packed while the
		/// unit of work is still open, and the client must unpack it with the same engine to get
		/// back a List&lt;Doctype&gt;.
		/// </summary>
		public byte[] GetAllDoctypes() {
			try {
				// The stopwatch is opened first and disposed last. Its timing therefore spans
				// creating the unit of work, the query, packing, commit and disposing the unit of
				// work.
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IDoctypeRepository repository = RepositoryFactory.Get<IDoctypeRepository>( unitOfWork );
					List<Doctype> dataList = repository.GetAllDoctypes();
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					// Reached only after the query and packing succeed. If either throws, the unit
					// of work is disposed without this commit.
					unitOfWork.Commit();

					// Returning inside both using blocks still disposes the unit of work, then the
					// stopwatch, before the bytes reach the caller.
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				// Logs the failure, and resets the kernel on activation errors, before the
				// exception travels on to WCF.
				HandleException( ex );
				// A bare throw keeps the original exception and its stack trace; throw ex would
				// restart the trace here.
				throw;
			}
		}

		#endregion

		#region CI-Field Type Functions

		public byte[] GetAllFieldTypes() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IFieldTypeRepository repository = RepositoryFactory.Get<IFieldTypeRepository>( unitOfWork );
					List<FieldType> dataList = repository.GetAll();
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					unitOfWork.Commit();

					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Login Functions

		/// <summary>
		/// Credentials and the silent flag go straight to the repository. Whatever User it returns
		/// is packed as is, so what a failed login looks like to the client is decided by
		/// IUserLoginRepository.GetUser.
		/// </summary>
		public byte[] GetUser( string userName, string password, bool silent ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>( unitOfWork );
					User user = repository.GetUser( userName, password, silent );

					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( user, GetCompressionType() );

					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region CI-Rules Functions

		/// <summary>
		/// A request-and-response call. The input is a packed CiDbContentContainer, unpacked with
		/// the same engine later used to pack the List&lt;CiRule&gt; reply.
		/// </summary>
		public byte[] GetCiRules( byte[] container, bool searchExact ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					// If the payload does not unpack to a CiDbContentContainer, this cast throws
					// InvalidCastException before any repository is fetched. That exception is
					// logged and rethrown like any other.
					var param = (CiDbContentContainer)PayloadHelper.CompressedBytesToObject( container, GetCompressionType(), false );

					ICiRepository repository = RepositoryFactory.Get<ICiRepository>( unitOfWork );
					List<CiRule> dataList = repository.GetCiRules( param, searchExact );
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Doctype Fields Functions

		public byte[] GetAllDoctypeFields() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IDoctypeRepository repository = RepositoryFactory.Get<IDoctypeRepository>( unitOfWork );
					List<DoctypeField> dataList = repository.GetAllDoctypeFields();
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					unitOfWork.Commit();

					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Account Functions

		/// <summary>
		/// profileName is passed through unchanged. The reply packs a single Profile, not a list,
		/// so the client must unpack it as one object.
		/// </summary>
		public byte[] GetProfile( string profileName ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IProfileRepository repository = RepositoryFactory.Get<IProfileRepository>( unitOfWork );
					Profile returnValue = repository.GetProfile( profileName );
					byte[] outvalue = PayloadHelper.ObjectToCompressedBytes( returnValue, GetCompressionType() );
					unitOfWork.Commit();
					return outvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// The reply packs whatever collection LoadActiveProfiles returns; its element type comes
		/// from IProfileRepository, not from this method.
		/// </summary>
		public byte[] LoadActiveProfiles() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IProfileRepository repository = RepositoryFactory.Get<IProfileRepository>( unitOfWork );
					var returnvalue = repository.LoadActiveProfiles();
					byte[] outvalue = PayloadHelper.ObjectToCompressedBytes( returnvalue, GetCompressionType() );
					unitOfWork.Commit();
					return outvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Licensing Functions

		/// <summary>
		/// The database identifier arrives as a string, not a Guid, and is handed to the repository
		/// without being parsed here.
		/// </summary>
		public byte[] GetAllFeatureData( string guidOfDatabase ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ILicensingRepository repository = RepositoryFactory.Get<ILicensingRepository>( unitOfWork );
					var returnvalue = repository.GetAllFeatureData( guidOfDatabase );
					byte[] outvalue = PayloadHelper.ObjectToCompressedBytes( returnvalue, GetCompressionType() );
					unitOfWork.Commit();
					return outvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Returns nothing. A caller learns of success only because no fault comes back, since
		/// every exception is rethrown after logging.
		/// </summary>
		public void CreateInitialFeatureValidationEntry( Guid dbGuid ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ILicensingRepository repository = RepositoryFactory.Get<ILicensingRepository>( unitOfWork );
					repository.CreateInitialFeatureValidationEntry( dbGuid );
					unitOfWork.Commit();
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Returns the Guid directly rather than as packed bytes, leaving serialization to WCF.
		/// </summary>
		public Guid GetOrCreateDataBaseID() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ILicensingRepository repository = RepositoryFactory.Get<ILicensingRepository>( unitOfWork );
					var returnvalue = repository.GetOrCreateDataBaseID();
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Field Functions

		/// <summary>
		/// The Field argument arrives packed like the other inputs. The List&lt;int&gt; result,
		/// however, is returned unpacked for WCF to serialize.
		/// </summary>
		public List<int> GetFieldValueListIds( byte[] field ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					// Same rule as in GetCiRules: a payload that is not a Field makes this cast
					// throw InvalidCastException before the repository is fetched.
					var f = (Field)PayloadHelper.CompressedBytesToObject( field, GetCompressionType(), false );
					IFieldRepository repository = RepositoryFactory.Get<IFieldRepository>( unitOfWork );
					List<int> returnvalue = repository.GetFieldValueListIds( f );
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Takes the same packed Field input as GetFieldValueListIds but asks the repository for
		/// field type relations; the ids come back unpacked.
		/// </summary>
		public List<int> GetFieldTypeRelations( byte[] field ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					var f = (Field)PayloadHelper.CompressedBytesToObject( field, GetCompressionType(), false );
					IFieldRepository repository = RepositoryFactory.Get<IFieldRepository>( unitOfWork );
					List<int> returnvalue = repository.GetFieldTypeRelations( f );
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// The nested dictionary is returned as is for WCF to serialize, not packed. The meaning of
		/// its two key levels is defined by IFieldRepository.GetFixedValuesForAllFields.
		/// </summary>
		public Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IFieldRepository repository = RepositoryFactory.Get<IFieldRepository>( unitOfWork );
					var returnvalue = repository.GetFixedValuesForAllFields();
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Unlike the id lookups around it, this returns the full List&lt;Field&gt; packed, so the
		/// client must unpack it with the shared engine.
		/// </summary>
		public byte[] GetFields() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IFieldRepository repository = RepositoryFactory.Get<IFieldRepository>( unitOfWork );
					List<Field> returnvalue = repository.GetFields();
					byte[] compressed = PayloadHelper.ObjectToCompressedBytes( returnvalue, GetCompressionType() );
					unitOfWork.Commit();
					return compressed;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Doctype Tables Functions

		public byte[] GetAllDoctypeTables() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IDoctypeRepository repository = RepositoryFactory.Get<IDoctypeRepository>( unitOfWork );
					List<DoctypeTable> dataList = repository.GetAllDoctypeTables();
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					unitOfWork.Commit();

					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		/// <summary>
		/// Returns the name list directly, without packing, unlike the other doctype reads, which
		/// return bytes.
		/// </summary>
		public List<string> GetDoctypeNames() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IDoctypeRepository repository = RepositoryFactory.Get<IDoctypeRepository>( unitOfWork );
					List<string> returnvalue = repository.GetDoctypeNames();
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// fieldtypeId is passed through unchecked, so how an unknown id is handled is left to the
		/// repository.
		/// </summary>
		public List<int> GetFieldTypeFormatIds( int fieldtypeId ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IFieldTypeRepository repository = RepositoryFactory.Get<IFieldTypeRepository>( unitOfWork );
					List<int> returnvalue = repository.GetFieldTypeFormatIds( fieldtypeId );
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#region Line Item Functions

		/// <summary>
		/// Packs the List&lt;LineItemTable&gt; from ILineItemTableRepository; the client unpacks it
		/// with the shared engine.
		/// </summary>
		public byte[] GetTables() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ILineItemTableRepository repository = RepositoryFactory.Get<ILineItemTableRepository>( unitOfWork );
					List<LineItemTable> returnValue = repository.GetTables();
					byte[] outvalue = PayloadHelper.ObjectToCompressedBytes( returnValue, GetCompressionType() );
					unitOfWork.Commit();
					return outvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		/// <summary>
		/// A write operation: it unpacks a CiRule and hands it to the repository for insertion.
		/// Commit is reached only if both the unpacking and the insert succeed.
		/// </summary>
		public void InsertCiObject( byte[] obj ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					// A payload that is not a CiRule throws InvalidCastException here, so nothing
					// is inserted and Commit is never reached.
					var ciRule = (CiRule)PayloadHelper.CompressedBytesToObject( obj, GetCompressionType(), false );
					ICiRepository repository = RepositoryFactory.Get<ICiRepository>( unitOfWork );
					repository.InsertCiObject( ciRule );
					unitOfWork.Commit();
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#region Capture Intelligence

		/// <summary>
		/// Returns a packed List&lt;CiRule&gt; with no filter input, unlike GetCiRules, which
		/// narrows the rules by a container.
		/// </summary>
		public byte[] GetCaptureIntelligenceBase() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ICiRepository repository = RepositoryFactory.Get<ICiRepository>( unitOfWork );
					List<CiRule> dataList = repository.GetCaptureIntelligenceBase();
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					unitOfWork.Commit();

					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Packs the List&lt;Culture&gt; from the same capture-intelligence repository used for the
		/// rules.
		/// </summary>
		public byte[] GetCultures() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ICiRepository repository = RepositoryFactory.Get<ICiRepository>( unitOfWork );
					List<Culture> dataList = repository.GetCultures();
					byte[] returnvalue = PayloadHelper.ObjectToCompressedBytes( dataList, GetCompressionType() );

					unitOfWork.Commit();

					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Mirrors GetFieldTypeFormatIds for the same field type id, but asks for the special
		/// format ids; the list is returned unpacked.
		/// </summary>
		public List<int> GetFieldTypeSpecialFormatIds( int fieldtypeId ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IFieldTypeRepository repository = RepositoryFactory.Get<IFieldTypeRepository>( unitOfWork );
					List<int> returnvalue = repository.GetFieldTypeSpecialFormatIds( fieldtypeId );
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#region Completion

		/// <summary>
		/// Packs the List&lt;DoctypeDisplaySettingContainer&gt;; the reply bytes are only available
		/// to the caller after Commit succeeds.
		/// </summary>
		public byte[] GetSettingContainers() {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ICompletionFieldBehaviorRepository repository =
						RepositoryFactory.Get<ICompletionFieldBehaviorRepository>( unitOfWork );
					List<DoctypeDisplaySettingContainer> returnvalue = repository.GetSettingContainers();
					var ret = PayloadHelper.ObjectToCompressedBytes( returnvalue, GetCompressionType() );
					unitOfWork.Commit();
					return ret;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		/// <summary>
		/// id is passed through unchecked. The reply packs a single Doctype, so the client unpacks
		/// one object rather than a list.
		/// </summary>
		public byte[] GetDoctype( int id ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					IDoctypeRepository repository = RepositoryFactory.Get<IDoctypeRepository>( unitOfWork );
					Doctype returnValue = repository.GetDoctype( id );
					byte[] outvalue = PayloadHelper.ObjectToCompressedBytes( returnValue, GetCompressionType() );

					unitOfWork.Commit();
					return outvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		/// <summary>
		/// Returns the DateTime directly, without packing. tableName is passed unchecked to
		/// ILastChangeOnRepository, which decides what an unknown name yields.
		/// </summary>
		public DateTime GetLastChangeOn( string tableName ) {
			try {
				using ( AutoStopwatch stopwatch = _autoStopwatchFactory.Create() )
				using ( IUnitOfWork unitOfWork = CreateUnitOfWork( UnitOfWorkType.ReadOnly ) ) {
					ILastChangeOnRepository repository = RepositoryFactory.Get<ILastChangeOnRepository>( unitOfWork );
					var returnvalue = repository.GetLastChangeOn( tableName );
					unitOfWork.Commit();
					return returnvalue;
				}
			}
			catch (Exception ex)
			{
				HandleException( ex );
				throw;
			}
		}

		#endregion

		#endregion
	}
}
