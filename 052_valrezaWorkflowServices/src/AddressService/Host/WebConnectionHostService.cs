/*
 * Runs a WCF endpoint for WebConnectionServiceImpl as a Windows service. OnStart builds the host
 * and points the implementation's static connection strings, the IoC connection factory and
 * NHibernate at one database. It then fills the search caches through WebConnectionCacheLoader,
 * and only after that opens the host. OnStop closes the same host. Failures during setup stop the
 * start by rethrowing, while failures while opening are logged and the host is aborted instead.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceProcess;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;
using valreza.Workflow.Admin.WebConnection;
using valreza.AF.Data.NHibernate;
using System.Linq;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using valreza.Workflow.Services.WebConnection.Host;
using Ninject;

namespace valreza.Workflow.Services.AddressService.Host
{
    /// <summary>
    /// Server für valreza.Workflow.Host
    /// </summary>
    public class WebConnectionHostService : ServiceStationBase
    {
        /// <summary>
        /// Caches the logger.
        /// The type indicates where the logs come from. 
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(WebConnectionHostService));

        /// <summary>
        /// workflow Service wcf-host object
        /// </summary>
        private ServiceHost _webConnectionHost = null;


        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// service constructor
        /// </summary>
        public WebConnectionHostService()
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Beim Start des Dienstes auszuführende Aktionen.
        /// <see cref="System.ServiceProcess.ServiceBase.OnStart"/>.
        /// </summary>
        /// <param name="args">Data passed by the start command.</param>
        protected override void OnStart(string[] args)
        {
            // Any failure in this block is logged and rethrown, so the start fails without opening the host.
            try
            {
                // The host is created here but is not opened until every setup step below has
                // succeeded; the name "WebConnectionService" and the start arguments are handed to
                // ServicePortHelper.
                _webConnectionHost = ServicePortHelper.CreateHost(typeof(WebConnectionServiceImpl), "WebConnectionService", args);

                // One connection string feeds both static strings on the implementation, the
                // connection factory and NHibernate, so all of them address the same database.
                string connString = GetConnectionString();
                WebConnectionServiceImpl.ManagerDbConnectionString = connString;
                WebConnectionServiceImpl.DbConnectionString = connString;
                WebConnectionServiceImpl.InitWebConnectionPerformanceLog();

                // Setup must run before the next line, which reads LastSetupDbConnection from this
                // same factory instance to configure NHibernate.
                var connectionFacttory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                connectionFacttory.Setup(connString);
                NHibernateHelper.SetupFromDBConnection(connectionFacttory.LastSetupDbConnection);

                // InitializeCache resolves its services from the IoC kernel and expects the
                // database provider configured above, so it has to stay after these lines.
                WebConnectionCacheLoader.InitializeCache();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(@"'WebConnectionServiceImpl' konnte nicht erzeugt werden.", ex);
                // Rethrowing lets the service control manager see the start as failed.
                throw;
            }
            try
            {
                // Because the host opens after the cache load, clients can reach the endpoint only
                // once the caches are built.
                _webConnectionHost.Open();
                _log.InfoFormat("WebConnectionHostService auf {0} gestartet", WebConnectionServiceImpl.DbConnectionString);
            }
            catch (ObjectDisposedException oex)
            {
                // Exceptions from Open are logged and the host is aborted but not rethrown, so
                // OnStart returns normally in these cases. Abort tears the host down without the
                // graceful close that Open never reached.
                if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht gestartet werden.", oex);
                _webConnectionHost.Abort();
            }
            catch (InvalidOperationException ioex)
            {
                if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht gestartet werden.", ioex);
                _webConnectionHost.Abort();
            }
            catch (CommunicationObjectFaultedException coex)
            {
                if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht gestartet werden.", coex);
                _webConnectionHost.Abort();
            }
            catch (System.TimeoutException tex)
            {
                if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht gestartet werden.", tex);
                _webConnectionHost.Abort();
            }
            catch (Exception ex)
            {
                // The general handler must stay last, because C# rejects a catch for Exception
                // placed before catches of its derived types.
                if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht gestartet werden.", ex);
                _webConnectionHost.Abort();
            }
        }

        /// <summary>
        /// Beim Beenden des Dienstes auszuführende Aktionen.
        /// <see cref="System.ServiceProcess.ServiceBase.OnStop"/>.
        /// </summary>
        protected override void OnStop()
        {
            // The host is null when OnStart threw before CreateHost returned, or when the service
            // stops without having started.
            if (_webConnectionHost != null)
            {
                try
                {
                    // Close shuts the host down gracefully and can wait until its timeout; any
                    // failure falls back to Abort so the host does not stay half-open.
                    _webConnectionHost.Close();
                }
                catch (ObjectDisposedException oex)
                {
                    if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht beendet werden.", oex);
                    _webConnectionHost.Abort();
                }
                catch (InvalidOperationException ioex)
                {
                    if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht beendet werden.", ioex);
                    _webConnectionHost.Abort();
                }
                catch (CommunicationObjectFaultedException coex)
                {
                    if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht beendet werden.", coex);
                    _webConnectionHost.Abort();
                }
                catch (System.TimeoutException tex)
                {
                    if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht beendet werden.", tex);
                    _webConnectionHost.Abort();
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("WebConnection konnte nicht beendet werden.", ex);
                    _webConnectionHost.Abort();
                }
            }
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen, andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs whether or not disposing is true, after the designer container
            // has been disposed.
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung -
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // AdminService
            // 
            this.ServiceName = "ValrezaWorkflowObservationHostService";



        }

        #endregion

    }
}
