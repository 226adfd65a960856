/*
 * Declares lookups from a VAT id to an LCID or ISO code, and from an LCID to an ISO code of
 * letterCount letters.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
  public interface IGlobalizationService: IService
  {
    int GetLcidFromVat(string vatId);
    string GetISOCodeFromVAT(string vatId, int letterCount);
    string GetISOCodeFromLcid(int lcid, int letterCount);
  }
}
