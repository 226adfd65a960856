/*
 * Registers a process-wide server certificate check on ServicePointManager that logs policy errors
 * and can accept certificates listed by hash. Once Initialize has hooked the handler, each
 * certificate with policy errors is logged. Such a certificate is accepted if its hash is in
 * CertificateHashesToAllow, and otherwise only when DefaultValidationResult is true.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
  public class ServicePointManagerValidationCallback
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(ServicePointManagerValidationCallback));

    /// <summary>
    /// Remembers logged messages so each distinct combination of error, issuer and hash reaches the
    /// log once. The debug line below is still written every time.
    /// </summary>
    private static readonly List<string> CertificateMsgList = new List<string>();

    private static volatile bool _initialized = false;

    /// <summary>
    /// Result for certificates with policy errors whose hash is not allowed
    /// </summary>
    public static bool DefaultValidationResult = false;

    /// <summary>
    /// Hashes of certificates that are accepted despite policy errors
    /// </summary>
    public static readonly List<string> CertificateHashesToAllow = new List<string>();

    public static bool Initialized
    {
      get { return _initialized; }
    }

    private static bool OnServerCertificateValidationCallback(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {

      if (!_initialized)
      {
        Initialize();
      }
      if (cert != null)
      {
        #region Hashcode-Filter
        var certHash = cert.GetCertHashString();
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
          var msg = string.Format("ServerCertificateValidationCallback ERR: {0} ({1} | {2})", sslPolicyErrors, cert.Issuer, certHash);
          if (!CertificateMsgList.Contains(msg))
          {
            _log.Warn(msg);
            CertificateMsgList.Add(msg);
          }
          DebugCTTools.WriteLine4Debug(msg, true);

        }
        // The allow list is checked even when there are no policy errors, and a match accepts the
        // certificate whatever its errors. Entries must equal the hex hash string exactly, because
        // List.Contains compares strings ordinally.
        if (CertificateHashesToAllow.Contains(certHash))
        {
          return true;
        }
        #endregion
      }

      return sslPolicyErrors == SslPolicyErrors.None || DefaultValidationResult;
    }

    public static void Initialize()
    {
      if (!_initialized)
      {
        if (ServicePointManager.ServerCertificateValidationCallback != null)
        {

          // Removing the handler before adding it keeps it from being registered twice in the
          // multicast delegate.
          ServicePointManager.ServerCertificateValidationCallback -= OnServerCertificateValidationCallback;
        }

        ServicePointManager.ServerCertificateValidationCallback += OnServerCertificateValidationCallback;
        _initialized = true;
      }
    }

  }
}
