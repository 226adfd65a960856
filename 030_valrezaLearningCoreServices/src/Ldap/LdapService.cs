/*
 * Builds an LDAP connection setup from a profile's custom settings or from a given container,
 * passes it to the repository's connection factory, and collects attribute names from a directory
 * search. InitializeByProfile reads the settings through
 * GetLdapConnectionConfigurationContainerByProfile and then calls the factory's Setup.
 * InitializeByContainer calls Setup directly. GetAttributeNamesFromSearch sends its search through
 * the same repository that these methods configure. Each failure is rethrown with a translated
 * message placed before the original message, after being written to the console; LdapException
 * stays an LdapException, and other exceptions become a plain Exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices.Ldap;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Ldap;
using valreza.Learning.Data.Repositories.Ldap;
using valreza.Learning.Domain.Entities.Profiles;
using Profile = valreza.Learning.Domain.Entities.Profiles.Profile;

#region

using valreza.AF.Common.IoC_Kernel;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

#endregion

namespace valreza.Learning.Core.Services.Ldap
{
  public class LdapService : ServiceBase.ServiceBase, ILdapService 
  {
    #region Ctor

    public LdapService()
    {
      // Every instance creates its own repository, so configuration set through one service
      // instance is applied only to that instance's connection factory.
      LdapRepository = new LdapRepository();
    }

    #endregion

    #region Properties

    private ILdapRepository LdapRepository { get; set; }
    /// <summary>
    /// Set by InitializeByProfile before the settings are read, so it holds the profile even when
    /// reading or setup then throws; InitializeByContainer leaves it unchanged.
    /// </summary>
    private Profile CurrentProfile { get; set; }

    #endregion

    #region ILdapService Members

    public void InitializeByProfile(Profile profile)
    {
      CurrentProfile = profile;
      LdapConnectionConfigurationContainer ldapConnectionConfigurationContainer = null;
      try
      {
        // Reading the settings and setting up the connection sit in separate try blocks, so a
        // non-LDAP failure here is reported with a different translated key than the same kind of
        // failure during Setup.
        ldapConnectionConfigurationContainer = GetLdapConnectionConfigurationContainerByProfile(profile);
      }
      catch (LdapException ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_Verbindung_nicht_initialisiert);
        // The new message is the translated text, a line break, and then the caught exception's
        // message.
        LdapException fullInitEx = new LdapException(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        // Throwing here stops the method, so Setup is never reached with a null container.
        throw fullInitEx;
      }
      catch (Exception ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Einstellungen_nicht_geladen);
        Exception fullInitEx = new Exception(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        throw fullInitEx;

      }

      try
      {
        LdapRepository.LdapConnectionFactory.Setup(ldapConnectionConfigurationContainer);
      }
      catch (LdapException ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_Verbindung_nicht_initialisiert);
        LdapException fullInitEx = new LdapException(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        throw fullInitEx;
      }
      catch (Exception ex)
      {
        // Any exception other than LdapException that Setup raises gets this key and comes back as
        // a plain Exception.
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_Verbindung_nicht_moeglich);
        Exception fullInitEx = new Exception(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        throw fullInitEx;
      }
    }

    /// <summary>
    /// Skips the profile settings and gives the caller's container straight to Setup, with the same
    /// wrapping of errors as the second step of InitializeByProfile.
    /// </summary>
    public void InitializeByContainer(LdapConnectionConfigurationContainer container)
    {
      try
      {
        LdapRepository.LdapConnectionFactory.Setup(container);
      }
      catch (LdapException ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_Verbindung_nicht_initialisiert);
        LdapException fullInitEx = new LdapException(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        throw fullInitEx;
      }
      catch (Exception ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_Verbindung_nicht_moeglich);
        Exception fullInitEx = new Exception(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        throw fullInitEx;

      }


    }


    #region Constants

    /// <summary>
    /// Caps how many result entries are scanned for attribute names, so a large result set still
    /// gives a bounded union of names.
    /// </summary>
    private const int MaxResultsToCollectAttributes = 50;
    private static readonly ILog _log = LogManager.GetLogger(typeof(LdapService));

    #endregion

    #endregion

    /// <summary>
    /// Returns the sorted, distinct attribute names found across the first entries of the search
    /// result. A null response or a nonzero result code gives an empty list rather than an error.
    /// </summary>
    public IEnumerable<string> GetAttributeNamesFromSearch(string baseDn, string filter, SearchScope searchScope)
    {
      var attributeNames = new List<string>();
      try
      {
        SearchResponse searchResponse = LdapRepository.SendSearchRequest(baseDn, filter, searchScope);

        var collectAttributeEntriesCnt = 0;
        if (searchResponse != null && searchResponse.ResultCode == 0)
        {
          foreach (SearchResultEntry searchResultEntry in searchResponse.Entries)
          {
            // The count rises once per entry, so with the cap of 50 entries 51 onward are skipped
            // even if they carry new attribute names.
            if (collectAttributeEntriesCnt >= MaxResultsToCollectAttributes)
            {
              break;
            }

            var attributes = searchResultEntry.Attributes;
            foreach (DictionaryEntry attribute in attributes)
            {
              // The list is used as a set: an attribute name that already appears in an earlier
              // entry is added only once.
              if (attributeNames.Contains(attribute.Key.ToString()))
              {
                continue;
              }
              attributeNames.Add(attribute.Key.ToString());
            }

            collectAttributeEntriesCnt++;
          }
        }
      }
      catch (LdapException ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_nicht_abfrage);
        LdapException fullInitEx = new LdapException(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(fullInitEx);

        throw fullInitEx;
      }
      catch (Exception ex)
      {
        string text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Ldap_nicht_abfrage);
        Exception fullInitEx = new Exception(text + Environment.NewLine + ex.Message, ex.InnerException);
        Console.WriteLine(ex);

        throw fullInitEx;
      }

      // Sorting happens after the try block and runs only when no exception was thrown, so callers
      // get names in ordinal-independent list order from List.Sort's default string comparer.
      attributeNames.Sort();

      return attributeNames;
    }

    #region private stuff

    /// <summary>
    /// Gets the LDAP connection configuration container.
    /// </summary>
    private static LdapConnectionConfigurationContainer GetLdapConnectionConfigurationContainerByProfile(Profile profile)
    {
      // Each value is read by its profile setting key and converted to the type given in angle
      // brackets, including the AuthType enum.
      string serverName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_ServerName);
      int serverPort = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.LDAP_ServerPort);
      bool useSSL = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LDAP_UseSSL);
      AuthType authType = profile.GetCustomSettingValue<AuthType>(ProfileCustomSettingConstants.LDAP_AuthType);

      int protocolVersion = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.LDAP_ProtocolVersion);
      bool trustAllCertificates = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LDAP_TrustAllCertificates);
      string bdindDn = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_BindDn);
      string bindPassword = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.LDAP_BindPasswort);

      // Copies the eight settings into the container unchanged; no defaults or checks are applied
      // here.
      var ldapConnectionConfigurationContainer = new LdapConnectionConfigurationContainer
                                                 {
                                                     ServerName = serverName,
                                                     Port = serverPort,
                                                     UseSsl = useSSL,
                                                     Protcollversion = protocolVersion,
                                                     AuthType = authType,
                                                     BindDn = bdindDn,
                                                     BindPassword = bindPassword,
                                                     TrustAllCertificates = trustAllCertificates
                                                 };

      return ldapConnectionConfigurationContainer;
    }

    #endregion
  }
}
