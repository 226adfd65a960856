/*
 * Builds a SimpleCSVFileRepository from profile settings, reading each value for the given client
 * or globally, with the default passed in each call.
 */
using System.Text;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.ImportExport.Import
{
  public class SimpleCsvFileRepositoryFactory
  {
        /// <summary>
        /// clientNumber defaults to empty text and is passed unchanged to every setting lookup.
        /// </summary>
        public SimpleCSVFileRepository CreateSimpleCSVFileRepository(Profile profile, string clientNumber="")
        {
            SimpleCSVFileRepository simpleCSVFileRepository = new SimpleCSVFileRepository();

            simpleCSVFileRepository.ColumnSeparator = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_CSV_ColumnSeparator, ';', clientNumber);
            simpleCSVFileRepository.QuoteChar = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_CSV_QuoteChar, '"', clientNumber);
            // Order matters: the setters of these two flags switch each other off when set true,
            // so with both defaults true the result is separator detection on and quote-char
            // detection off.
            simpleCSVFileRepository.AutoDetectQuoteChar = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_CSV_AutoDetectQuoteChar, true,clientNumber);
            simpleCSVFileRepository.AutoDetectColumnSeparator = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_CSV_AutoDetectColumnSeparator, true,clientNumber);

            // Prefix and postfix are later concatenated into the file path; a blank prefix makes
            // the base class return its built-in default directory.
            simpleCSVFileRepository.SourcePrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_FilePrefix, "",clientNumber);
            simpleCSVFileRepository.SourcePostfix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_FilePostfix, "",clientNumber);
            simpleCSVFileRepository.IgnoreNonExistingSources = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_IgnoreNonExistingFiles, true,clientNumber);
            // An empty value here makes the base class report ".mapping" as the extension.
            simpleCSVFileRepository.MappingFileExtension = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_MappingFileExtension, "",clientNumber);

                    // Encoding.Default is passed as the fallback for the file encoding.
                    Encoding encodingStr = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_FileEncoding, Encoding.Default, clientNumber);

            simpleCSVFileRepository.Encoding = encodingStr;

            return simpleCSVFileRepository;
        }



  }
}
