/*
 * Declares updates of organization level records from synced source data. The company is updated
 * from a Client and its Address. Four addressee kinds are updated from a source key, a field name
 * and a source row, whose type is reached through a using alias. A bulk call syncs addressees for
 * a Profile. Every update defaults to creating the record when it does not exist.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using System.Collections.Generic;
using CaptureThisCommonValueListRow = valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Implements methods for scanning the current data and insert the differences from synced source data.
    /// </summary>
    public interface IOrganizationvalreZaSyncService
    {
        /// <summary>
        /// companyIsGlobal defaults to false and createCompanyIfNotExists to true, so a caller
        /// passing only the client and address gets a non-global company created on demand.
        /// </summary>
        void UpdateCompany(Client client, Address clientAddress, bool companyIsGlobal = false, bool createCompanyIfNotExists = true);

        /// <summary>
        /// UpdateReceiver, UpdateSenderOfGoods, UpdateReceiverOfGoods and UpdateReceiverOfInvoice
        /// share one parameter list, so a caller can switch between them without changing
        /// arguments.
        /// </summary>
        void UpdateReceiver(string sourceKey, string sourceFieldName, CaptureThisCommonValueListRow sourceRow, bool createIfNotExists = true);

        void UpdateSenderOfGoods(string sourceKey, string sourceFieldName, CaptureThisCommonValueListRow sourceRow, bool createIfNotExists = true);

        void UpdateReceiverOfGoods(string sourceKey, string sourceFieldName, CaptureThisCommonValueListRow sourceRow, bool createIfNotExists = true);

        void UpdateReceiverOfInvoice(string sourceKey, string sourceFieldName, CaptureThisCommonValueListRow sourceRow, bool createIfNotExists = true);

        /// <summary>
        /// The Profile and source Field are required. sourceValueList and sourceRowsToSync are
        /// optional and null by default.
        /// </summary>
        void UpdateAdresseesForRecognition(Profile profile, Field sourceField, IValueList sourceValueList = null, List<CaptureThisCommonValueListRow> sourceRowsToSync = null, bool createIfNotExists = true);
    }
}
