/*
 * Substitutes a client number for the literal {MandantNo} token in a repository's path prefix and
 * postfix, writing the results back onto the repository.
 */
using System;

namespace valreza.ImportExport.Import
{
  public static class RemoteObjectRepositorySolveTextPlaceHolder
  {
    /// <summary>
    /// 
    ///  {MandantNo}
    ///  
    /// </summary>
    public static void SolveTextPlaceHolders(IRemoteObjectRepository repo, string clientNumber)
    {
      if (repo == null)
      {
        throw new ArgumentNullException(nameof(repo));
      }

      repo.SourcePrefix = MandantNoReplacement.ReplaceClientNo(repo.SourcePrefix, clientNumber);
      repo.SourcePostfix = MandantNoReplacement.ReplaceClientNo(repo.SourcePostfix, clientNumber);

    }
  }

  public static class MandantNoReplacement
  {
    /// <summary>
    /// Blank text is returned as is; the replacement is case-sensitive, e.g. "in_{MandantNo}.csv"
    /// with "12" becomes "in_12.csv", and a null client number removes the token.
    /// </summary>
    public static string ReplaceClientNo(string text, string clientNumber)
    {
      if (string.IsNullOrWhiteSpace(text))
        return text;

      string repText = text.Replace("{MandantNo}", clientNumber);

      return repText;
    }
  }
}
