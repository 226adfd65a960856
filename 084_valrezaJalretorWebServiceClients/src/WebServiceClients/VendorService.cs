/*
 * Static helpers that call the SOAP vendor client for loading, searching and saving vendors. Each
 * call builds a new client inside a delegate passed to RetryLogic.Run, routes it through
 * UrlCorrector.CorrectURL, and passes the loaded array to ObjectPrinter.Print. GetAllKeys asks for
 * only keys and change dates, then filters and sorts them, and GetNextFreeAccountNo builds on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Jalretor.WebServiceClients.JalretorVendor;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
  public class VendorService
  {
    public static Vendor[] GetAll(string session)
    {
      var search = new Vendor();

      VendorUsedFields fields_to_load = null;
      // The client is created inside the delegate, so each run of it gets a new client, which the
      // using block disposes.
      return RetryLogic<Vendor[]>.Run(
        () =>
        {
          using (var service = UrlCorrector.CorrectURL(new JalretorVendor.VendorService()))
          {
            var account = service.LoadTab(session, search, 0, fields_to_load, null, out var messages);
            ObjectPrinter.Print(account);
            return account.Cast<Vendor>().ToArray();
          }
        });
    }

    
    public static List<string> GetAllKeys(string session,DateTime minChangeDate)
    {
      var search = new Vendor();

      var fields_to_load = new VendorUsedFields();
      // Only Key and ChangeDate are set, so this request asks for just these two fields.
      fields_to_load.Key = "Y";
      fields_to_load.ChangeDate = "Y";
      var accounts = RetryLogic<Vendor[]>.Run(
        () =>
        {
          using (var service = UrlCorrector.CorrectURL(new JalretorVendor.VendorService()))
          {
            var account = service.LoadTab(session, search, 0, fields_to_load, null, out var messages);
            ObjectPrinter.Print(account);
            return account.Cast<Vendor>().ToArray();
          }
        });

      // Only the date part of minChangeDate is used, so a vendor changed at any time on that day
      // is kept; DateTime.MinValue keeps every vendor.
      accounts = accounts.Where(v => v.ChangeDate >= minChangeDate.Date).ToArray();
      // Keys are sorted as strings, so "100" comes before "99".
      return (from v in accounts
              let vc = v.Key
              orderby vc
              select v.Key
             ).ToList();

    }

    public static Vendor[] GetByKey(string session, string supplierKey)
    {
      var search = new Vendor();
      // Only Key is set on the search object given to LoadTab.
      search.Key = supplierKey;
      
      return RetryLogic<Vendor[]>.Run(
        () =>
        {
          using (var service = UrlCorrector.CorrectURL(new JalretorVendor.VendorService()))
          {
            var account = service.LoadTab(session, search, 0, null, null, out var messages);
            ObjectPrinter.Print(account);
            return account.Cast<Vendor>().ToArray();
          }
        });
    }

    public static JalretorResultMessage Save(string session, Vendor vendor)
    {
      
      return RetryLogic<JalretorResultMessage>.Run(
        () =>
        {
          using (var service = UrlCorrector.CorrectURL(new JalretorVendor.VendorService()))
          {

            var result = service.Save(session, vendor, 0, null, out var key, out var messages);
            // The key returned by Save is written back into the caller's vendor object.
            vendor.Key = key;
            return new JalretorResultMessage(result, messages.Select(m => m.Text));
          }
        });
    }
    public static string GetNextFreeAccountNo(string sessionId)
    {
      // DateTime.MinValue makes the change-date filter keep every key.
      var keys = GetAllKeys(sessionId,DateTime.MinValue);
      // Keys are compared by their numeric value, so "99" < "100" holds regardless of width.
      // Keys that are not numbers are skipped.
      var biggestNo = keys.Select(x => int.TryParse(x, out var n) ? (int?)n : null).Max();
      if (biggestNo != null)
      {
        // Leading zeros are dropped by the increment:
        // "0099" yields "100", not "0100".
        var no = biggestNo.Value;
        return (no + 1).ToString();
      }
      // This is reached only when no vendor key is numeric.
      throw new OperationCanceledByJalretorException("Keine Freie Externe Nummer gefunden!", false, null);
    }
  }
}
