/*
 * Finds keyword conflicts between a supplier's fingerprint rules and the rules of other suppliers,
 * and between those rules and the address data of the supplier's own client, then reports them by
 * throwing a SenderConflictException. Check loads the supplier's rules when none are passed in and
 * runs CheckForFingerprintConflicts for each rule. All results go into one shared list, which
 * CheckAndReactOnSenderConflictList turns into a German text before it throws. Keywords are
 * compared only after normalization by SupplierFingerprintAnalyzer, and services are resolved from
 * the Ninject kernel at call time. Two rules conflict only when their client sets overlap, and a
 * sender group stands for the clients of all its member suppliers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;
using Ninject;

namespace valreza.Learning.Core.Services.Training
{
  /// <summary>
  /// Check Keywords of supplier and/or clientId for conflicts to other suppliers, clients or firmendaten
  /// </summary>
  public class SenderConflictCheck
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof (SenderConflictCheck));

    /// <summary>
    /// Returns normally when nothing conflicts and throws SenderConflictException otherwise.
    /// Passing the supplier's fingerprints saves a lookup; null loads them by supplier.Id.
    /// </summary>
    public void Check(Supplier supplier, List<SupplierFingerprint> allSupplierFingerprintsForSupplier = null)
    {
      if (supplier == null) throw new ArgumentNullException("supplier");

      try
      {
        var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

        if (allSupplierFingerprintsForSupplier == null)
        {
          allSupplierFingerprintsForSupplier = fingerprintService.GetAllSupplierFingerprintsForSupplier(supplier.Id);
        }
        
        var conflicts = new List<SenderConflictInfo>();
        foreach (var supplierFingerprint in allSupplierFingerprintsForSupplier)
        {
          CheckForFingerprintConflicts(fingerprintService, supplierFingerprint, supplier, conflicts);
        }

        CheckAndReactOnSenderConflictList(supplier, conflicts);
      }
      catch (ArgumentOutOfRangeException aoore)
      {
        // Only ArgumentOutOfRangeException is logged and swallowed here; other exceptions
        // propagate to the caller.
        _log.Error(aoore);
      }      
    }

    private void CheckAndReactOnSenderConflictList(Supplier supplier, List<SenderConflictInfo> conflicts)
    {
      if (supplier == null) throw new ArgumentNullException("supplier");
      

      // An empty list returns without effect. For each conflict, the text names the keyword, the
      // current rule id, the supplier and its client, then "und", then the other side.
      if (conflicts.Any())
      {
        var sb = new StringBuilder();
        foreach (var conflict in conflicts)
        {
          sb.AppendLine(string.Format("Konflikt beim Schlüsselwort '{0}' für Absender:", conflict.Keyword));
          sb.AppendLine(string.Format("Regel #{0} bei {1} {2}", conflict.CurrentFingerprint.SupplierFingerprintId, supplier.FullName, conflict.CurrentFingerprint.ClientName));
          sb.AppendLine("und");

          // The subtype decides the second half: either the other fingerprint rule, or the
          // client's company data with the matched field. An unknown subtype is logged and gets no
          // second line, but it still stays in the exception's entries.
          var conflictByFingerprint = conflict as SenderConflictInfoByFingerprint;
          if (conflictByFingerprint != null)
          {
            sb.AppendLine(string.Format("Regel #{0} bei {1} {2}", conflictByFingerprint.OtherFingerprint.SupplierFingerprintId, conflictByFingerprint.OtherFingerprint.SenderName, conflictByFingerprint.OtherFingerprint.ClientName));
          }
          else
          {
            var conflicyByFirmendaten = conflict as SenderConflictInfoByClientData;
            if (conflicyByFirmendaten != null)
            {
              sb.AppendLine("Firmendaten " + conflicyByFirmendaten.ClientName + ": " + conflicyByFirmendaten.Keyword + " (" + conflicyByFirmendaten.Details + ")");
            }
            else
            {
              _log.Error("Unsuppored SenderConflict");
            }
          }
        }

        
        // The full conflict list is attached next to the text, so callers can read the entries one
        // by one.
        var senderConflictException = new SenderConflictException("", sb.ToString(), ExceptionHandlingDefaultActions.Warning);
        senderConflictException.ConflictEntries.AddRange(conflicts);
        throw senderConflictException;        
      }
    }

    /// <summary>
    /// Compares one rule's normalized keywords with every stored supplier fingerprint and appends
    /// any hits to conflicts. Afterwards it checks the same keywords against the current client's
    /// address data.
    /// </summary>
    private void CheckForFingerprintConflicts(IFingerprintService fingerprintService, SupplierFingerprint supplierFingerprint, Supplier supplier, List<SenderConflictInfo> conflicts)
    {
      var allFps = fingerprintService.GetAllSupplierFingerprints();
      
      //durch die Nutzung des Analyzers wird das Verhalten beim Suchen exakt das selbe wie beim Anzeigen der Info im UI sein
      var fingerprintAnalyzer = new SupplierFingerprintAnalyzer();

      var newKeywords = supplierFingerprint.Data.Combinations.Select(x => fingerprintAnalyzer.NormalizeForTextCompare(x.RelatedItem.Text)).ToList();

      var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

      var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
      var currentClient = clientService.Get(supplier.ClientId);

      var allClients = clientService.GetClients();
      List<int> clientsToCompare;
      // For a sender group, the clients to compare are the ClientIds of all suppliers in the group
      // that exist in allClients. Otherwise the only client to compare is the supplier's own
      // ClientId.
      if (supplier.IsSenderGroup)
      {
        var suppliersByCurrentSenderGroup = supplierService.GetSuppliersBySenderGroup(supplier.Id, true);
        clientsToCompare = allClients.Where(x => suppliersByCurrentSenderGroup.Select(xy => xy.ClientId).Contains(x.Id)).Select(x => x.Id).ToList();
      }
      else
      {
        clientsToCompare = new List<int> {supplier.ClientId};
      }
      

      foreach (var fp in allFps)
      {
        // Skips the rule being checked, matched either by its FingerprintId or by its Id.
        if (fp.FingerprintId == supplierFingerprint.FingerprintId || fp.Id == supplierFingerprint.Id)
        {
          continue;
        }

        try
        {
          var mustMatchSynonyms = supplierFingerprint.Data.MustMatchCount;
          var mustMatchForOtherSupplier = fp.Data.MustMatchCount;

          var existingKeywords = fp.Data.Combinations.Select(x => fingerprintAnalyzer.NormalizeForTextCompare(x.RelatedItem.Text)).ToList();

          var gleicheKeywordCountImVergleich = 0;
          foreach (var existingKeyword in existingKeywords)
          {
            // Each keyword of the other rule that also appears among the new keywords counts once.
            // The owning supplier is looked up again for every such keyword.
            if (newKeywords.Contains(existingKeyword))
            {
              var fingerprintSupplierIdForCompare = fingerprintService.GetSupplierIdByFingerprintId(fp.FingerprintId);
              // A missing supplier id or a missing supplier skips only this keyword, not the whole
              // fingerprint.
              if (fingerprintSupplierIdForCompare <= 0)
              {
                _log.Warn(string.Format("Can not find SupplierId for FingerprintId: {0} -> Deleted?", fp.FingerprintId));
                continue;
              }
              var supplierForCompareFingerprint = supplierService.GetSupplier(fingerprintSupplierIdForCompare);
              if (supplierForCompareFingerprint == null)
              {
                _log.Warn(string.Format("Supplier for SupplierId {0} / FingerprintId: {1} not found", fingerprintSupplierIdForCompare, fp.FingerprintId));
                continue;
              }
              
              List<int> idsOfClientsToCompareInFp;
              if (supplierForCompareFingerprint.IsSenderGroup)
              {
                var suppliersBySenderGroup = supplierService.GetSuppliersBySenderGroup(supplierForCompareFingerprint.Id, true);
                idsOfClientsToCompareInFp = allClients.Where(x => suppliersBySenderGroup.Select(xy => xy.ClientId).Contains(x.Id)).Select(x => x.Id).ToList();
              }
              else
              {
                idsOfClientsToCompareInFp = new List<int> {supplierForCompareFingerprint.ClientId};
              }


              //wenn supplierid oder clientid nicht gleich sind => ist kein konflikt

              var intersectClientWithPreviousStoredRule = idsOfClientsToCompareInFp.Intersect(clientsToCompare);
              // The shared keyword counts only if the two client sets overlap. For example, a
              // current client set of {5} and the other rule's group clients of {3, 5} intersect
              // in {5}, so the keyword counts.
              if (intersectClientWithPreviousStoredRule.Any())
              {
                gleicheKeywordCountImVergleich++;

                // The lower of the two MustMatchCount values triggers the conflict. With 2 and 3,
                // the second shared keyword adds a conflict, and every further shared keyword adds
                // another one.
                if (gleicheKeywordCountImVergleich >= mustMatchSynonyms
                    || gleicheKeywordCountImVergleich >= mustMatchForOtherSupplier)
                {
                  var aktuellerFingerprintDaten = GetFingerprintConflictData(supplierFingerprint, supplier, currentClient);
                  var clientOnConflict = clientService.Get(supplierForCompareFingerprint.ClientId);
                
                  var foundInFpData = GetFingerprintConflictData(fp, supplierForCompareFingerprint, clientOnConflict);

                  conflicts.Add(new SenderConflictInfoByFingerprint(aktuellerFingerprintDaten, foundInFpData, existingKeyword));
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          // An error on one fingerprint is logged and that fingerprint is skipped; the loop goes
          // on with the next.
          _log.Error(ex);
        }
      }

      // The company data check runs only when the supplier's client could be loaded.
      if (currentClient != null)
      {
        CheckFingerprintAgainstCompanyData(supplierFingerprint, supplier, conflicts, clientService, currentClient, newKeywords, fingerprintAnalyzer);
      }
    }

    /// <summary>
    /// Compares the new keywords with eight fields of every address of the current client and adds
    /// a SenderConflictInfoByClientData for the matches.
    /// </summary>
    private void CheckFingerprintAgainstCompanyData(SupplierFingerprint supplierFingerprint, Supplier supplier, List<SenderConflictInfo> conflicts,
                          IClientService clientService, Client currentClient, List<string> newKeywords, SupplierFingerprintAnalyzer supplierFingerprintAnalyzer)
    {
      try
      {
        var addressesOfCurrentClient = clientService.GetAddressesForClient(currentClient.Id);
        var addressToCompare = new List<KeyValuePair<string, string>>();
        // The fields of every address are collected, so all addresses of the client are compared.
        foreach (var a in addressesOfCurrentClient)
        {
          addressToCompare.Add(new KeyValuePair<string, string>("Name", a.Name));
          addressToCompare.Add(new KeyValuePair<string, string>("VatId", a.VatId));
          addressToCompare.Add(new KeyValuePair<string, string>("TaxNo", a.TaxNo));
          addressToCompare.Add(new KeyValuePair<string, string>("Iban1", a.Iban1));
          addressToCompare.Add(new KeyValuePair<string, string>("Iban2", a.Iban2));
          addressToCompare.Add(new KeyValuePair<string, string>("Iban3", a.Iban3));
          addressToCompare.Add(new KeyValuePair<string, string>("Iban4", a.Iban4));
          addressToCompare.Add(new KeyValuePair<string, string>("Iban5", a.Iban5));
        }

        //neue Keywoerter gegen Firmendaten der Firma des aktuellen Absenders vergleichen
        var mustMatchSynonyms = supplierFingerprint.Data.MustMatchCount;
        var gleicheKeywordCountImVergleich = 0;
        foreach (var o in addressToCompare)
        {
          // Matches are counted per address, whose fields start with its name.
          if (o.Key == "Name") gleicheKeywordCountImVergleich = 0;
          foreach (var newKeyword in newKeywords)
          {
            var addressDataToCompareWithExistingKeyword = o.Value;
            // Null or blank field values never match.
            if (!string.IsNullOrWhiteSpace(addressDataToCompareWithExistingKeyword))
            {
              var normalizedAddressDataToCompareWithExistingKeyword = supplierFingerprintAnalyzer.NormalizeForTextCompare(addressDataToCompareWithExistingKeyword);
              if (string.Equals(newKeyword, normalizedAddressDataToCompareWithExistingKeyword))
              {
                gleicheKeywordCountImVergleich++;
                // Counts matches across the address's fields together; once the rule's must-match
                // count is reached, each further match adds another conflict.
                if (gleicheKeywordCountImVergleich >= mustMatchSynonyms)
                {
                  // Example with a MustMatchCount of 2: a match on Name counts 1 and adds nothing,
                  // then a match on Iban1 makes 2 and adds one conflict for Iban1 with its raw
                  // value. With a count of 0 or 1, every match adds a conflict.
                  var fpConflictDaten = GetFingerprintConflictData(supplierFingerprint, supplier, currentClient);
                  var conflict = new SenderConflictInfoByClientData(fpConflictDaten, currentClient.FullName, currentClient.Id, addressDataToCompareWithExistingKeyword, o.Key);
                  conflicts.Add(conflict);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any error ends the comparison, and conflicts already added stay in the list.
        _log.Error(ex);
      }
    }

    /// <summary>
    /// Builds the display entry for one rule. Keywords are numbered top to bottom by region, and
    /// the must-match count is shown as matched/total.
    /// </summary>
    private FingerprintConflictEntry GetFingerprintConflictData(SupplierFingerprint supplierFingerprint, Supplier supplier, Client currentClient)
    {
      var entry = new FingerprintConflictEntry();
      entry.SupplierFingerprintId = supplierFingerprint.Id;
      var keywordBuilder = new StringBuilder();
      int ruleCount = 1;
      foreach (var keyword in supplierFingerprint.Data.Combinations.OrderBy(x => x.Region.Top))
      {
        keywordBuilder.AppendLine(string.Format("#{0}: {1}", ruleCount, keyword.Keyword));
        ruleCount++;
      }
      entry.Keywords = keywordBuilder.ToString();
      // For example, MustMatchCount 2 with three combinations gives "2/3".
      entry.MustMatchCount = string.Format("{0}/{1}", supplierFingerprint.Data.MustMatchCount, supplierFingerprint.Data.Combinations.Count);
      entry.SupplierId = supplier.Id;
      entry.SenderName = supplier.FullName;
      if (supplier.IsSenderGroup)
      {
        entry.SenderName = "Absendergruppe: " + supplier.FullName;
      }
      // With no client, the entry is labeled "Global" and gets Client.ValbeNorlientId.
      if (currentClient == null)
      {
        entry.ClientId = Client.ValbeNorlientId;
        entry.ClientName = "Global";
      }
      else
      {
        entry.ClientId = currentClient?.Id;
        entry.ClientName = currentClient?.FullName;
      }
      return entry;
    }
  }
}
