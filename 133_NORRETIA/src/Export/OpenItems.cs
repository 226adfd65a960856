/*
 * Extracts the customer, job and invoice numbers from a posting text that holds a reference like
 * K123-A45-R678, which gives 123, 45 and 678. Only the first match counts. Without a match,
 * IsMatch is false and all three numbers stay empty strings.
 */
using System.Text.RegularExpressions;

namespace NORRETIA.Export
{
  public class OpenItems
  {
    private readonly string _customerNumber;
    private readonly string _jobNumber;
    private readonly string _invoiceNumber;

    private const string Pattern = @"K\d+-A\d+-R\d+";

    public OpenItems(string postingText)
    {
      _customerNumber = "";
      _jobNumber = "";
      _invoiceNumber = "";

      Regex regex = new Regex(Pattern);
      var match = regex.Match(postingText);
      IsMatch = match.Success;
      if (!match.Success) return;

      string[] result = match.Value.Split('-');

      // Substring(1) drops the leading K, A or R.
      _customerNumber = result[0].Substring(1);
      _jobNumber = result[1].Substring(1);
      _invoiceNumber = result[2].Substring(1);
    }

    public bool IsMatch { get; private set; }

    public string GetCustomerNumber()
    {
      return _customerNumber;
    }

    public string GetJobNumber()
    {
      return _jobNumber;
    }

    public string GetInviceNumber()
    {
      return _invoiceNumber;
    }


  }
}
