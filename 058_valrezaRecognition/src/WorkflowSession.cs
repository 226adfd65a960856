/*
 * Keeps one process-wide workflow connection: host, port and HTTPS settings, plus a monitor proxy
 * and a document-manager proxy built from them. The constructor registers the instance as the
 * kernel's IWorkflowSession, so the static instance, created when the type is first used, is the
 * resolved session unless another instance is constructed later. InitializeWorkflow reads the
 * current settings and replaces both proxies, and the property setters close whatever proxy was
 * held before.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Admin;
using JetBrains.Annotations;
using Ninject;

namespace valreza.Recognition
{
  public class WorkflowSession : IWorkflowSession
  {
    public const string DefaultWorflowHost = "localhost";
    public const string DefaultWorkFlowPort = "8732";
    public const bool DefaultWorkflowUseHttps = false;

    private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowSession));
    [NotNull] private static readonly WorkflowSession _instance = new WorkflowSession();
    [CanBeNull] private Workflow.Core.IDocumentManager _wfDocumentManager;
    [CanBeNull] private IObservationManager _wfMonitor;
    /// <summary>
    /// Cached result of the locality check, where null means not yet computed; the WorkFlowHost
    /// setter resets it so that a changed host is checked again.
    /// </summary>
    [CanBeNull] private bool? _isWorkflowLocal;
    private string _workFlowHost = DefaultWorflowHost;

    public bool UseHttps { get; set; } = DefaultWorkflowUseHttps;

    public WorkflowSession()
    {
      // Rebind replaces any earlier binding, so the most recently constructed session is the one
      // the kernel hands out.
      Kernel.Instance.Rebind<IWorkflowSession>().ToConstant(this);
    }

    public static WorkflowSession Instance => _instance;

    public bool LastCheckSuccessful { get; set; }

    public string WorkFlowHost
    {
      get => _workFlowHost;
      set
      {
        _workFlowHost = value;
        _isWorkflowLocal = null;
      }
    }

    public bool IsWorkflowLocal
    {
      get
      {
        if (_isWorkflowLocal == null)
        {
          // A blank host counts as not local, and that answer is not cached, so a host set later
          // is still checked.
          if (string.IsNullOrWhiteSpace(_workFlowHost))
          {
            return false;
          }

          _isWorkflowLocal = _workFlowHost.IsLocal();
        }

        return _isWorkflowLocal == true;
      }
    }

    public string WorkFlowPort { get; set; } = DefaultWorkFlowPort;

    [CanBeNull]
    public IObservationManager WorkflowMonitor
    {
      get => _wfMonitor;
      set
      {
        if (_wfMonitor != null)
        {
          try
          {
            // The old proxy is closed before it is replaced; a failure is only logged, so the new
            // value is still stored.
            _wfMonitor.Close();
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }
        }

        _wfMonitor = value;
      }
    }

    [CanBeNull]
    public Workflow.Core.IDocumentManager WorkflowDocumentManager
    {
      get => _wfDocumentManager;
      set
      {
        if (_wfDocumentManager != null)
        {
          try
          {
            _wfDocumentManager.Close();
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }
        }

        _wfDocumentManager = value;
      }
    }

    public bool InitializeWorkflow()
    {
      var host = WorkFlowHost;
      var port = WorkFlowPort;
      var https = UseHttps;
      try
      {
        _log.InfoFormat("Host: '{0}' Port: '{1}' Https: '{2}'", host, port, https);
        // The monitor is assigned first, so if the document-manager constructor throws, the new
        // monitor stays set while the old document manager remains; the error is logged and
        // rethrown.
        WorkflowMonitor = new Workflow.Admin.ObservationProxyImpl(host, port, https);
        WorkflowDocumentManager = new Workflow.Stations.SupervisorProxyImpl(host, port, https);
        return true;
      }
      catch (Exception ex)
      {
        _log.ErrorFormat("Host: '{0}' Port: '{1}' Https: '{2}' Err: '{3}'", host, port, https, ex.Message);
        throw;
      }
    }

    public void InitializeWorkflow([NotNull] string host, [NotNull] string port, bool https)
    {
      // Blank arguments are rejected before any setting changes, leaving the previous host, port
      // and HTTPS flag in place.
      if (string.IsNullOrWhiteSpace(host)) throw new ArgumentNullException(nameof(host));
      if (string.IsNullOrWhiteSpace(port)) throw new ArgumentNullException(nameof(port));
      WorkFlowHost = host;
      WorkFlowPort = port;
      UseHttps = https;
      InitializeWorkflow();
    }
  }
}
