/*
 * Opens and authenticates a MailKit mail client against a host, guided by an additional-config
 * string. Connect first tries secure-socket modes (one explicitly configured mode, or a fallback
 * list) with any configured SslProtocols. It then edits the client's authentication mechanism set
 * and authenticates. Config lookups read a key prefixed by client type (IMAP- or SMTP-) before the
 * plain key. On a failed login or a lost connection the client is disposed and an exception
 * escapes, so a caller must not reuse it.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using MailKit;
using MailKit.Net.Pop3;
using MailKit.Security;
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using valreza.AF.Common.Converter;

namespace valreza.EmailConnector.Connectors
{
  public class MailServiceConnector
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(MailServiceConnector));

    /// <summary>
    /// Adds only when absent and logs only a real change, so repeated calls with the same value are
    /// harmless.
    /// </summary>
    public static void Check4AuthentificationAndAddIfNotExists(IMailService mailService, string value)
    {
      if (!mailService.AuthenticationMechanisms.Contains(value))
      {
        mailService.AuthenticationMechanisms.Add(value);
        _log.InfoFormat("Added {0}", value);
      }
    }

    public static void Check4AuthentificationAndRemoveIfExists(IMailService mailService, string value)
    {
      if (mailService.AuthenticationMechanisms.Contains(value))
      {
        mailService.AuthenticationMechanisms.Remove(value);
        _log.InfoFormat("Removed {0}", value);
      }
    }

    /// <summary>
    /// After a normal return the client is connected and authenticated; the caller owns it and must
    /// dispose it.
    /// </summary>
    public void Connect(IMailService mailService, string host, int port, bool useSSL, string username, string pass, string additionalConfig)
    {
      mailService.CheckCertificateRevocation = false; //does not work with gmail

      // Assigned before connecting so every TLS attempt in TrySecureSocketOptions uses it; any
      // policy error rejects the certificate.
      mailService.ServerCertificateValidationCallback = ServerCertificateValidationCallback;

      ServicePointManagerValidationCallback.Initialize();

      var configPrefix = GetConfigPrefixByType(mailService);
      var secureSocketOptions = TrySecureSocketOptions(mailService, host, port, useSSL, additionalConfig, configPrefix);
      // Runs after connecting because MailKit fills AuthenticationMechanisms from what the server
      // advertises during connect, so edits made earlier would be replaced.
      SetAuthenticationMechanism(mailService, additionalConfig);
      try
      {
        _log.DebugFormat("ImapClient TryAuthenticate ImapHost: {0}, ImapPort: {1}, IsSSL: {2}, Username: {3}", host, port, useSSL, username);
        mailService.ServerCertificateValidationCallback = ServerCertificateValidationCallback;

        mailService.Authenticate(username, pass);
        _log.DebugFormat("ImapClient Authenticated ImapHost: {0}, ImapPort: {1}, IsSSL: {2}, Username: {3}", host, port, useSSL, username);
      }
      catch (Exception exAuth)
      {
        // The warning lists the socket mode that connected, the offered mechanisms, the connection
        // details and the exception's Data entries; the password is left out.
        var sb = new StringBuilder();
        sb.AppendLine("Can not login with:");
        sb.AppendFormat("SecureSocketOptions:{0}", secureSocketOptions);
        sb.AppendLine();
        sb.AppendFormat("AuthenticationMechanism: {0}", string.Join(";", mailService.AuthenticationMechanisms));
        sb.AppendLine();
        sb.AppendFormat("Host: {0}, Port: {1}, IsSSL: {2}, Username: {3}", host, port, useSSL, username);
        sb.AppendLine();
        sb.AppendLine(exAuth.Message);
        foreach (var item in exAuth.Data)
        {
          sb.AppendLine($"{((System.Collections.DictionaryEntry)item).Key}={((System.Collections.DictionaryEntry)item).Value}");
        }
        _log.WarnFormat(sb.ToString());
        // Disposed before rethrowing, so the passed-in client is unusable after a failed login.
        mailService.Dispose();
        throw;
      }

      // A client that is no longer connected after authenticating is disposed and reported with a
      // generic exception.
      var isConnected = mailService.IsConnected;
      if (!isConnected)
      {
        mailService.Dispose();
        throw new Exception("Verbindung konnte nicht aufgebaut werden");
      }
    }

  /// <summary>
  /// Picks the key prefix from the upper-cased runtime type name. For MailKit's SmtpClient the name
  /// contains SMTP and yields "SMTP-". IMAP is checked first, and any other type, such as a POP3
  /// client, gets an empty prefix, so only unprefixed keys apply to it.
  /// </summary>
  private static string GetConfigPrefixByType(IMailService mailService)
    {
      var typeName = (mailService.GetType()?.ToString() ?? "").ToUpper();
      if (typeName.Contains("IMAP"))
      {
        return "IMAP-";
      }
      else if (typeName.Contains("SMTP"))
      {
        return "SMTP-";
      }
      else
      {
        return string.Empty;
      }
    }

    private static void SetAuthenticationMechanism(IMailService mailService, string additionalConfig)
    {
      // XOAUTH2 and NTLM are always removed first, so they are used only when the config enables
      // them explicitly.
      Check4AuthentificationAndRemoveIfExists(mailService, "XOAUTH2");
      Check4AuthentificationAndRemoveIfExists(mailService, "NTLM");

      if (!string.IsNullOrWhiteSpace(additionalConfig))
      {
        try
        {
          MultipleKey mk = new MultipleKey();
          var options = mk.ReadFromString(additionalConfig).Data;
          foreach (var kv in options)
          {
            // An entry keyed "AUTH:NTLM" with a value read as true re-adds NTLM; a value read as
            // false removes that mechanism.
            bool isAuthOption = kv.Key.StartsWith("AUTH:");
            if (isAuthOption)
            {
              var authMethod = kv.Key.Replace("AUTH:", "");
              var useMethod = BooleanConverter.ToBoolean(kv.Value, false);

              if (useMethod)
              {
                Check4AuthentificationAndAddIfNotExists(mailService, authMethod);
              }
              else
              {
                Check4AuthentificationAndRemoveIfExists(mailService, authMethod);
              }
            }
          }
        }
        catch (Exception ex)
        {
          // A malformed config is only logged; the mechanism set keeps whatever state it had
          // reached.
          _log.Error(ex);
        }
      }

      // If nothing is left, PLAIN is added as a last resort so authentication still has a
      // mechanism to use.
      if (!mailService.AuthenticationMechanisms.Any())
      {
        _log.WarnFormat("No AuthenticationMechanism will be used!");
        Check4AuthentificationAndAddIfNotExists(mailService, "PLAIN");
      }
      else
      {
        if (_log.IsInfoEnabled)
        {
          _log.InfoFormat("AuthenticationMechanism: {0}", string.Join(";", mailService.AuthenticationMechanisms));
        }
      }

    }

    /// <summary>
    /// Returns the mode that connected, or throws SimpleMessageException when every attempt failed.
    /// Any configured SslProtocols value is applied to the client before the first attempt.
    /// </summary>
    private SecureSocketOptions TrySecureSocketOptions(IMailService mailService, string host, int port, bool ssl, string additionalConfig, string configPrefix)
    {
      SecureSocketOptions socketOption = GetSecureSocketOptionByAdditionalConfig(additionalConfig, configPrefix);
      SecureSocketOptions[] secureSocketOptions = new[] { SecureSocketOptions.Auto };
      
      // Auto stands both for no setting and for an explicit Auto, and both try the whole list.
      // With useSSL true the order is Auto, SslOnConnect, StartTls, StartTlsWhenAvailable, None;
      // otherwise it is Auto, StartTlsWhenAvailable, None.
      if (socketOption == SecureSocketOptions.Auto)//Nur wenn kein expliziter Wert gewünscht wird, dann alle durchprobieren...
      {
        if (ssl)
        {
          secureSocketOptions = new[] { SecureSocketOptions.Auto, SecureSocketOptions.SslOnConnect, SecureSocketOptions.StartTls, SecureSocketOptions.StartTlsWhenAvailable, SecureSocketOptions.None };
        }
        else
        {
          secureSocketOptions = new[] { SecureSocketOptions.Auto, SecureSocketOptions.StartTlsWhenAvailable, SecureSocketOptions.None };
        }
      }
      else
      {
        secureSocketOptions = new[] { socketOption };
      }

      //SslProtocol
      var sslProt = GetSslProtocolsByAdditionalConfig(additionalConfig, configPrefix);
      if (sslProt.HasValue)
      {
        mailService.SslProtocols = sslProt.Value;
      }

      secureSocketOptions = secureSocketOptions.Distinct().ToArray();


      SecureSocketOptions connectionUsed = SecureSocketOptions.Auto;
      // Stops at the first mode that connects. Each failure is logged and followed by a 500 ms
      // pause, so five failed modes cost at least 2.5 seconds.
      foreach (var secOpt in secureSocketOptions)
      {
        try
        {
          _log.InfoFormat("Client try connect: Host: {0}, Port: {1}, secureSocketOptions: {2} and {3}", host, port, secOpt.ToString(), mailService.SslProtocols);
          mailService.Connect(host, port, secOpt);
          _log.InfoFormat("Client connected: Host: {0}, Port: {1}, secureSocketOptions: {2} and {3}", host, port, secOpt.ToString(), mailService.SslProtocols);
          connectionUsed = secOpt;
          break;
        }
        catch (Exception exCon)
        {
          _log.ErrorFormat("Client not connected: Host: {0}, Port: {1}, secureSocketOptions: {2}", host, port, secOpt.ToString());
          _log.Error(exCon);
          System.Threading.Thread.Sleep(500);
          continue;
        }
      }
      // Checked on the client rather than on the loop result, because connectionUsed stays Auto
      // both when Auto connected and when nothing did.
      if (!mailService.IsConnected)
        throw new SimpleMessageException("Can not connect to " + host);

      return connectionUsed;
    }

    /// <summary>
    /// Returning false makes the TLS handshake fail, so that Connect attempt throws and the next
    /// mode in the list is tried.
    /// </summary>
    bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
      if (sslPolicyErrors != SslPolicyErrors.None)
      {
        _log.WarnFormat("SslPolicyError: {0}", sslPolicyErrors);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Null means no setting or an unparsable one; the client's own SslProtocols then stay
    /// untouched.
    /// </summary>
    private SslProtocols? GetSslProtocolsByAdditionalConfig(string additionalConfig, string configPrefix)
    {
      SslProtocols? useProtokol = null;

      try
      {
        AdditionalConfigReader reader = new AdditionalConfigReader();
        // The type-specific key wins: for an SMTP client "SMTP-SslProtocols:" is read first, and
        // "SslProtocols:" only when that value is blank.
        var oldAdditionalConfig = reader.GetAdditionalConfigValue(additionalConfig, configPrefix + "SslProtocols:");
        string myList = oldAdditionalConfig;
        if (string.IsNullOrWhiteSpace(myList))
        {
          myList = reader.GetAdditionalConfigValue(additionalConfig, "SslProtocols:");
        }
        if (!string.IsNullOrWhiteSpace(myList))
        {
          SslProtocols useProt;
          // Enum.TryParse also accepts comma-separated names such as "Tls12, Tls13", which combine
          // the flags.
          if (Enum.TryParse(myList, out useProt))
          {
            _log.Info($"Parsed: {useProt}");
            useProtokol = useProt;
          }
          else
            _log.Error($"Can not Parse '{myList}'");
        }
      }
      catch (Exception ex)
      {
        // Lookup errors are logged and leave the result null.
        _log.Error(ex);
      }

      return useProtokol;
    }

    private SecureSocketOptions GetSecureSocketOptionByAdditionalConfig(string additionalConfig, string configPrefix)
    {
      SecureSocketOptions option = SecureSocketOptions.Auto;

      try
      {
        AdditionalConfigReader reader = new AdditionalConfigReader();
        var oldAdditionalConfig = reader.GetAdditionalConfigValue(additionalConfig, configPrefix + "SecureSocketOptions:");
        //NEW Better  SecureSocketOptions:SslOnConnect
        string myOption = oldAdditionalConfig;
        if (string.IsNullOrWhiteSpace(myOption))
        {
          // Same fallback order as for SslProtocols: the prefixed key first, then the unprefixed
          // one.
          myOption = reader.GetAdditionalConfigValue(additionalConfig, "SecureSocketOptions:");
        }
        if (!string.IsNullOrWhiteSpace(myOption))
        {
          // A failed TryParse sets the out value to the enum's default, so Auto is restored
          // explicitly in the else branch.
          if (Enum.TryParse(myOption, out option))
          {
            _log.Info($"Parsed: {option}");
          }
          else
          {
            option = SecureSocketOptions.Auto;
            _log.Error($"Can not Parse '{myOption}'");
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }


      // Read errors also yield Auto, which TrySecureSocketOptions treats as trying every mode.
      return option;
    }

  }

}
