using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace valreza.BankAccount.Verification
{
  /// <summary>
  /// Finds the German check-digit method of a bank code (BLZ) in the Bundesbank's bank code file
  /// (fixed-width lines: BLZ in columns 1-8, check method in columns 151-152), read once from
  /// "blz.txt" beside the assembly. An unknown bank code, or no file, gives "XX", which
  /// BankAccountVerification_de never accepts.
  /// </summary>
  public class retrieveBLZCheckMethod
  {
    public const string UnknownMethod = "XX";

    private static Dictionary<string, string> checkMethods;
    private static readonly object syncRoot = new object();

    public string getCheckMethod(string bankCode)
    {
      if (string.IsNullOrEmpty(bankCode))
        return UnknownMethod;

      string method;
      return GetCheckMethods().TryGetValue(bankCode.Replace(" ", ""), out method) ? method : UnknownMethod;
    }

    private static Dictionary<string, string> GetCheckMethods()
    {
      lock (syncRoot)
      {
        if (checkMethods == null)
        {
          checkMethods = new Dictionary<string, string>();
          string file = Path.Combine(Path.GetDirectoryName(typeof(retrieveBLZCheckMethod).Assembly.Location), "blz.txt");
          if (File.Exists(file))
          {
            foreach (string line in File.ReadAllLines(file, Encoding.GetEncoding(1252)))
            {
              if (line.Length >= 152 && !checkMethods.ContainsKey(line.Substring(0, 8)))
                checkMethods.Add(line.Substring(0, 8), line.Substring(150, 2));
            }
          }
        }
        return checkMethods;
      }
    }
  }
}
