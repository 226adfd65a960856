/*
 * Declares the statistics contract that builds lists of StatisticOverviewData for a supplier and
 * profile within a client and address type, with variants for doctypes, the supplier, document
 * direction and personal account, plus the general GetOverviewDatas. All five list methods share
 * the same six leading arguments, ending with the archive ids from training. FillFileInfos fills
 * an OverviewRuleData using an ICacheFieldService that the caller supplies.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
  public interface IFieldStatisticService : IService
  {
    /// <summary>
    /// The flag is named checkIgnoredFields in the doctype and supplier variants and
    /// removeIgnoredFields in the other three, though it sits in the same position in all five.
    /// </summary>
    List<StatisticOverviewData> GetOverviewDatasForDoctypes(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool checkIgnoredFields, List<string> archiveIdsFromTraining);
    List<StatisticOverviewData> GetOverviewDatasForSupplier(Supplier supplier, Profile profile, int clientId, AddressType addressType,  bool checkIgnoredFields, List<string> archiveIdsFromTraining);
    /// <summary>
    /// overviewField is optional and defaults to null, so callers without a particular field can
    /// omit it.
    /// </summary>
    List<StatisticOverviewData> GetOverviewDatas(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining, Field overviewField = null);
    List<StatisticOverviewData> GetOverviewDataForDocumentDirection(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining);
    List<StatisticOverviewData> GetOverviewDataForPersonalAccount(Supplier supplier, Profile profile, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining);
    void FillFileInfos(OverviewRuleData overviewRuleData, ICacheFieldService cacheFieldManager);
  }
}
