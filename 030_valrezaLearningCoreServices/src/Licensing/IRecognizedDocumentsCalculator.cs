/*
 * IncreaseCounterCore returns a RecognizedDocumentCounter given a connection, a counter and an int
 * count; UpdateDataBase takes separate global and client LicensingData.
 */
using valreza.Data;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Core.Services.Licensing
{
    public interface IRecognizedDocumentsCalculator
    {
        RecognizedDocumentCounter IncreaseCounterCore(IDBConnection connection, RecognizedDocumentCounter recognizedDocumentCounter, int count);

        void UpdateDataBase(LicensingData actualLicenseDataForGlobal, LicensingData actualLicenseDataForClient);
    }
}
