/*
 * Extends SmtpClient so the local host name it sends in its greeting is this machine's fully
 * qualified name. The constructor joins the host and domain names and writes the result into a
 * private SmtpClient field found by reflection. The field is looked up once per type under one
 * name, then a second; if neither exists, LocalHostName reads null and writes are ignored after
 * the argument check.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Reflection;

namespace valreza.AF.Common.Mail
{
    public class SmtpClientFqdn : SmtpClient
    {
        public string LocalHostName
        {
            get
            {
                if (null == _localHostName)
                {
                    return null;
                }
                return (string)_localHostName.GetValue(this);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
                if (null != _localHostName)
                {
                    _localHostName.SetValue(this, value);
                }
            }
        }

        public SmtpClientFqdn(string host, int port)
            : base(host, port)
        {
            Initialize();
        }

        private static FieldInfo GetLocalHostNameField()
        {
            FieldInfo field = typeof(SmtpClient).GetField("clientDomain", BindingFlags.Instance | BindingFlags.NonPublic);

            if (null == field)
            {
                field = typeof(SmtpClient).GetField("_localHostName", BindingFlags.Instance | BindingFlags.NonPublic);
            }
            return field;
        }

        /// <summary>
        /// Sets the name only when both parts are non-empty: host pc1 and domain example.local give
        /// pc1.example.local. With no domain, the client keeps its default name.
        /// </summary>
        private void Initialize()
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            if (!string.IsNullOrEmpty(ipGlobalProperties.HostName) &&
                !string.IsNullOrEmpty(ipGlobalProperties.DomainName))
            {
                LocalHostName = ipGlobalProperties.HostName + "." + ipGlobalProperties.DomainName;
            }
        }

        private static readonly FieldInfo _localHostName = GetLocalHostNameField();
    }
}
