/*
 * Builds RemoteCsvRepository instances in one of two ways: from profile custom settings for a
 * client, or from a CSV data-source model. Both copy CSV parsing options and encoding onto the new
 * repository. The row overload unwraps a data-source row to its data source and reuses the model
 * overload.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public class RemoteCsvRepositoryFactory : IRemoteObjectRepositoryFactory
    {
        public IRemoteObjectRepository CreateRemoteObjectRepository(Profile profile, string clientNumber = "")
        {
            RemoteCsvRepository result = new RemoteCsvRepository();
            // Each setting is read for the given client, falling back to the global value and then
            // to the default passed here.
            result.ColumnSeparator = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_CSV_ColumnSeparator, ';', clientNumber);
            result.QuoteChar = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_CSV_QuoteChar, '"',  clientNumber);
            result.AutoDetectQuoteChar = profile.GetCustomSettingValueForClientOrGlobal( ProfileCustomSettingConstants.MasterDataSync_CSV_AutoDetectQuoteChar, true,  clientNumber);
            result.AutoDetectColumnSeparator = profile.GetCustomSettingValueForClientOrGlobal( ProfileCustomSettingConstants.MasterDataSync_CSV_AutoDetectColumnSeparator, true,  clientNumber);

            // Empty defaults leave the repository's own fallbacks in force: the built-in
            // SourcePrefix and SourcePostfix, and ".mapping" for the mapping extension.
            result.SourcePrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_FilePrefix, "", clientNumber);
            result.SourcePostfix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_FilePostfix, "", clientNumber);

            result.MappingFileExtension = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_MappingFileExtension, "", clientNumber);

            result.Encoding = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_FileEncoding, System.Text.Encoding.Default, clientNumber);

            return result;
        }

        public IRemoteObjectRepository CreateRemoteObjectRepository(IDatasourceImportModel datasource)
        {
            // The cast throws InvalidCastException for any model that is not a
            // CsvDatasourceImportModel.
            var sqlDb = (CsvDatasourceImportModel)datasource;
            // The encoding is looked up by code page number. SourcePrefix and SourcePostfix stay
            // unset here, so the context-based GetData would use their defaults.
            var remoteRepo = new RemoteCsvRepository()
            {
                ColumnSeparator = sqlDb.ColumnSeparator,
                QuoteChar = sqlDb.QuoteChar,
                AutoDetectQuoteChar = sqlDb.AutoDetectQuoteChar,
                AutoDetectColumnSeparator = sqlDb.AutoDetectColumnSeparator,

                MappingFileExtension = sqlDb.MappingFileExtension,
                Encoding = System.Text.Encoding.GetEncoding(sqlDb.FileEncodingCodePage),
                ImportPath = sqlDb.ImportPath,
                FileExtension = sqlDb.FileExtension,
                FileNamePrefix = sqlDb.FileNamePrefix,
                FileNameSuffix = sqlDb.FileNameSuffix
            };

            return remoteRepo;
        }

        public IRemoteObjectRepository CreateRemoteObjectRepository(BaseDatasourceRowImportModel datasourceRow)
        {
            // Same cast rule as above: other row models throw InvalidCastException.
            var basicDatasourceRowImportModel = (BasicDatasourceRowImportModel)datasourceRow;
            return CreateRemoteObjectRepository(basicDatasourceRowImportModel.DataSource);
        }
    }
}
