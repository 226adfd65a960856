/*
 * Offers a creation method that takes a profile and, as written, returns null.
 */
using valreza.Learning.Domain.Entities.Profiles;


namespace valreza.ImportExport.Import
{
  public class RemoteLdapRepositoryFactory
  {
    public RemoteLdapRepository CreateRemoteLdapRepository(Profile profile)
    {
      return null;
    }
  }
}
