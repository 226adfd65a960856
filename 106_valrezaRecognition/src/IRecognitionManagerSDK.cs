namespace valreza.Recognition
{
	using System.Collections.Generic;
	using System.IO;

	using valreza.AF.Common.PageOcr;
	using valreza.CaptureThis.Common.Classification;
	using valreza.Learning.Domain.ValueObjects.Recognition;
	using valreza.Recognition.Analyzer;
	using valreza.Recognition.Configuration;
	using valreza.Recognition.Logging;

	/// <summary>
	/// Entry point for host applications. Recognize runs on OCR XML streams for a profile and
	/// archive; doctypes says which types are recognized. Profile ids select doctypes and fields.
	/// Connection setters change where supplier master data comes from and must precede recognition
	/// that uses it. Completion and write-back methods exchange opaque byte containers.
	/// UploadArchiveAssemblies supplies assemblies by path.
	/// </summary>
	public interface IRecognitionManagerSDK
	{
		/// <summary>
		/// Recognizes the specified XML streams.
		/// </summary>
		/// <param name="xmlFiles">The XML streams.</param>
		/// <param name="profileId">The profile id.</param>
		/// <param name="archiveId">The archive id.</param>
		/// <param name="doctypes">The doctypes which should be recognized.</param>
		RecognitionDocument Recognize(Stream[] xmlFiles, int profileId, string archiveId, Dictionary<string, bool> doctypes);

		/// <summary>
		/// Gets the supplier fields.
		/// </summary>
		Dictionary<string, string> GetSupplierFields();

		/// <summary>
		/// Gets the client fields.
		/// </summary>
		Dictionary<string, string> GetClientFields();

		/// <summary>
		/// Gets the doctype field name.
		/// </summary>
		/// <returns>the name of the designated field</returns>
		string GetDoctypeFieldName();

		/// <summary>
		/// Gets the supplier id field name.
		/// </summary>
		/// <returns>the name of the designated field</returns>
		string GetSupplierIdFieldName();

		/// <summary>
		/// Sets the supplier connectionstring.
		/// </summary>
		/// <param name="connectionString">The connectionstring to the supplierbase.</param>
		/// <param name="profileId">The profile id.</param>
		void SetSupplierConnectionstring(string connectionString, int profileId);


		/// <summary>
		/// Retrieves the doctypes for a profile as a List of strings.
		/// </summary>
		/// <param name="profileId">The id of the profile to be considered.</param>
		/// <returns>a List with all doctypenames</returns>
		List<string> GetDoctypes(int profileId);


		/// <summary>
		/// Retrieves the field (name) for a doctype as a List of strings.
		/// </summary>
		/// <param name="doctypeName">Name of the doctype.</param>
		/// <param name="profileId">The profile id.</param>
		/// <returns>a List with all field names</returns>
		List<string> GetFieldsForDoctype(string doctypeName, int profileId);

		/// <summary>
		/// Gets the X DPI.
		/// </summary>
		int GetDpiX();

		/// <summary>
		/// Gets the Y DPI.
		/// </summary>
		int GetDpiY();

		/// <summary>
		/// Sets the default LCID.
		/// </summary>
		/// <param name="lcid">The value.</param>
		void SetDefaultLcid(int lcid);

		/// <summary>
		/// Sets the supplier connection.
		/// </summary>
		/// <param name="connectionString">The connectionstring.</param>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="databaseProvider">The database provider.</param>
		/// <param name="fieldMapping">The field mapping.</param>
		/// <param name="profileId">The profile id.</param>
		void SetSupplierConnection(string connectionString, string tableName, string databaseProvider, Dictionary<string, string> fieldMapping, int profileId);

		/// <summary>
		/// Determines whether [is table valid] [the specified table name].
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <returns>
		/// 	<c>true</c> if [is table valid] [the specified table name]; otherwise, <c>false</c>.
		/// </returns>
		bool IsTableValid(string tableName);

		/// <summary>
		/// Retrieves all recognitionfields (from Doctypes and ProfileFields) of a profile as a List of string.
		/// </summary>
		/// <param name="profileId">The id of the profile to be considered.</param>
		/// <returns>a list with unique recognitionfield names</returns>
		List<string> GetAllRecognitionFields(int profileId);

		/// <summary>
		/// Retrieves the fields for a profile.
		/// </summary>
		/// <param name="profileId">The id of the profile to be considered.</param>
		/// <returns>a list of names</returns>
		List<string> GetFieldsForProfile(int profileId);

		/// <summary>
		/// Gets the XML for line items.
		/// </summary>
		string GetXmlForLineItems();

		/// <summary>
		/// Gets the common completion data.
		/// </summary>
		byte[] GetCommonCompletionData();

		/// <summary>
		/// Gets the completion data.
		/// </summary>
		/// <param name="container">The container.</param>
		byte[] GetCompletionData(byte[] container);

		/// <summary>
		/// Writes the back.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="archiveId">The archive id.</param>
		void WriteBack(byte[] container, string archiveId);

		/// <summary>
		/// Uploads the archive assemblies.
		/// </summary>
		/// <param name="archiveAssemblies">The archive assemblies.</param>
		void UploadArchiveAssemblies(string[] archiveAssemblies);
	}
}
