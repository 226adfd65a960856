/*
 * InitializeValrezaWorkflows fills two name lists from the local services: the start list in the
 * order the system returns them, and the stop list in reverse. StopServices, StartServices and
 * RestartServices then work through those lists, giving each service the default timeout.
 * StartService and StopService wait until the service reaches the target state or the timeout
 * passes. Failures are logged and the loop moves on, so one failing service does not halt the
 * batch. A ServiceStarted or ServiceStopped event fires only when the wait succeeds.
 */
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Tools;
using System.ServiceProcess;

namespace valreza.CaptureThis.Common.Workflow
{
    /// <summary>
    /// Stops and starts the local Windows services whose names contain "VALREZA", and raises an
    /// event for each service that changes state.
    /// </summary>
    public class ServiceManager
    {
        public ServiceManager()
        {
        }

        /// <summary>
        /// One logger shared by all instances. Every per-service failure goes here instead of being
        /// thrown to the caller.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceManager));
        private List<string> _startServices;
        private List<string> _stopServices;
        /// <summary>
        /// The wait for each service in the batch methods, so a batch of n services can block for
        /// up to n times 6000 ms.
        /// </summary>
        private int defaultTimeoutMilliseconds = 6000;

        //***** Properties
        public List<string> ServicesToStop
        {
            get { return _stopServices; }
            set { _stopServices = value; }
        }

        public List<string> ServicesToStart
        {
            get { return _startServices; }
            set { _startServices = value; }
        }

        /// <summary>
        /// Collects every installed service whose name contains "VALREZA", matched by case. The
        /// stop list runs in the reverse of the order the system lists them.
        /// </summary>
        public void InitializeValrezaWorkflows()
        {
            // Both lists are rebuilt on every call, so services removed since the last call drop
            // out.
            _stopServices = new List<string>();
            _startServices = new List<string>();
            foreach (ServiceController sc in ServiceController.GetServices())
            {
                if (sc.ServiceName.Contains("VALREZA"))
                {
                    _stopServices.Add(sc.ServiceName);
                }
            }
            // The start list is copied before the stop list is reversed in place, so the two lists
            // end up in opposite order. If the system lists A, B and C, starting runs A, B, C and
            // stopping runs C, B, A.
            _startServices = new List<string>(_stopServices);
            _stopServices.Reverse(0, _stopServices.Count);
        }

        public static void GatherServices(string name)
        {
        }

        /// <summary>
        /// Every service is stopped before any is started. A stop that fails is only logged, so the
        /// start pass still runs for every service.
        /// </summary>
        public void RestartServices()
        {
            //restart _startServices
            StopServices();
            StartServices();
        }

        /// <summary>
        /// Does nothing while the lists are null, that is, before InitializeValrezaWorkflows or the
        /// setter has run.
        /// </summary>
        public void StartServices()
        {
            if (_startServices != null)
            {
                foreach (string serviceName in _startServices)
                {
                    StartService(serviceName, defaultTimeoutMilliseconds);
                }
            }
        }

        public void StopServices()
        {
            if (_stopServices != null)
            {
                foreach (string serviceName in _stopServices)
                {
                    StopService(serviceName, defaultTimeoutMilliseconds);
                }
            }
        }

        /// <summary>
        /// Works with any service name, not only those found by InitializeValrezaWorkflows.
        /// </summary>
        public void RestartService(string serviceName, int timeoutMilliseconds)
        {
            //restar svc service with any name
            StopService(serviceName, timeoutMilliseconds);
            // Starts the service even if the stop failed, because StopService logs its errors
            // instead of throwing.
            StartService(serviceName, timeoutMilliseconds);
        }

        public void StartService(string serviceName, int timeoutMilliseconds)
        {
            // Connects through EnvironmentTools.MachineName, while StopService and
            // GetServiceStatus use the constructor without a machine name.
            var service = new ServiceController(serviceName, EnvironmentTools.MachineName);
            service.Refresh();
            try
            {
                var timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                // Start is issued without first checking the current status, unlike StopService.
                // Any exception it throws is logged, and no ServiceStarted event is raised.
                service.Start();
                // If the service does not reach Running in time, this throws
                // System.ServiceProcess.TimeoutException. That skips the event, and only the log
                // records the failure.
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);

                // The error fields are always false or null here, because failures never reach
                // this line.
                OnServiceStarted(new ServiceStartedEventArgs(serviceName, service.DisplayName, false, null, null));
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            // Reads the status again whether or not the start succeeded.
            service.Refresh();
        }

        //svc to stop
        public  void StopService(string serviceName, int timeoutMilliseconds)
        {
            var service = new ServiceController(serviceName);
            service.Refresh();
            try
            {
                var timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                // An already stopped service is skipped, so Stop is not called and no
                // ServiceStopped event is raised for it.
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    // Raised only after the service is confirmed Stopped within the timeout.
                    OnServiceStopped(new ServiceStoppedEventArgs(serviceName, service.DisplayName, false, null, null));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            service.Refresh();
        }
        //**** Events

        public event ServiceStoppedEventHandler ServiceStopped;

        public event ServiceStartedEventHandler ServiceStarted;

        public event ServicesStartedCompletedEventHandler ServicesStartedCompleted;

        public event ServicesStoppedCompletedEventHandler ServicesStoppedCompleted;

        private void OnServiceStopped(ServiceStoppedEventArgs e)
        {
            if (ServiceStopped != null)
            {
                // Handlers run synchronously on the calling thread, so a slow handler delays the
                // next service in a batch.
                ServiceStopped(this, e);
            }
        }

        private void OnServiceStarted(ServiceStartedEventArgs e)
        {
            if (ServiceStarted != null)
            {
                ServiceStarted(this, e);
            }
        }

        private void OnServicesStartedCompleted(ServicesStartedCompletedEventArgs e)
        {
            if (ServicesStartedCompleted != null)
            {
                ServicesStartedCompleted(this, e);
            }
        }

        private void OnServicesStoppedCompleted(ServicesStoppedCompletedEventArgs e)
        {
            if (ServicesStoppedCompleted != null)
            {
                ServicesStoppedCompleted(this, e);
            }
        }

        /// <summary>
        /// Returns the ServiceControllerStatus name, such as Running or Stopped. It returns null
        /// when the service cannot be queried, for example because no service has that name.
        /// </summary>
        public string GetServiceStatus(string serviceName)
        {
            try
            {
                var service = new ServiceController(serviceName);
                service.Refresh();
                return  service.Status.ToString();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Both lists must be set first. Unlike StartServices and StopServices, this method has no
        /// null check. Services are listed in start order, then in stop order.
        /// </summary>
        public void LogServiceStatus()
        {
            Console.WriteLine("_startServices: ");
            foreach (string svrname in _startServices)
            {
                Console.WriteLine(svrname + ", " + GetServiceStatus(svrname));
            }
            Console.WriteLine("_stopServices: ");
            foreach (string svrname in _stopServices)
            {
                Console.WriteLine(svrname + ", " + GetServiceStatus(svrname));
            }
            Console.WriteLine("\n");
        }
    }

    /// <summary>
    /// Data for a single service start, holding the service and display names along with error
    /// fields that StartService fills with false and null.
    /// </summary>
    public class ServiceStartedEventArgs : EventArgs
    {
        public ServiceStartedEventArgs(string serviceName, string displayName, bool error, string errorText,
                                       Exception ex)
        {
            this.displayName = displayName;
            this.serviceName = serviceName;
            this.error = error;
            this.errorText = errorText;
            exception = ex;
        }

        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string ServiceName
        {
            get { return serviceName; }
            set { serviceName = value; }
        }

        private string displayName;
        private bool error;
        private string errorText;
        private Exception exception;
        private string serviceName;
    }

    /// <summary>
    /// Data for a whole batch, holding lists of service names, display names, error texts and
    /// exceptions plus one Error flag. Every list is stored as passed.
    /// </summary>
    public class ServicesStartedCompletedEventArgs : EventArgs
    {
        private List<string> displayNames;
        private bool error;
        private List<string> errors;
        private List<Exception> exceptions;
        private List<string> serviceNames;

        public ServicesStartedCompletedEventArgs(List<string> serviceNames, List<string> displayNames, bool error,
                                                 List<string> errors, List<Exception> exceptions)
        {
            this.serviceNames = serviceNames;
            this.displayNames = displayNames;
            this.error = error;
            this.errors = errors;
            this.exceptions = exceptions;
        }

        public List<Exception> Exceptions
        {
            get { return exceptions; }
            set { exceptions = value; }
        }

        public List<string> Errors
        {
            get { return errors; }
            set { errors = value; }
        }

        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        public List<string> ServiceNames
        {
            get { return serviceNames; }
            set { serviceNames = value; }
        }

        public List<string> DisplayNames
        {
            get { return displayNames; }
            set { displayNames = value; }
        }
    }

    /// <summary>
    /// Data for a single service stop, with the same shape as ServiceStartedEventArgs.
    /// </summary>
    public class ServiceStoppedEventArgs : EventArgs
    {
        private string displayName;
        private bool error;
        private string errorText;
        private Exception exception;
        private string serviceName;

        public ServiceStoppedEventArgs(string serviceName, string displayName, bool error, string errorText,
                                       Exception ex)
        {
            this.displayName = displayName;
            this.serviceName = serviceName;
            this.error = error;
            this.errorText = errorText;
            exception = ex;
        }

        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string ServiceName
        {
            get { return serviceName; }
            set { serviceName = value; }
        }
    }

    /// <summary>
    /// Stop-side counterpart of ServicesStartedCompletedEventArgs, storing its lists as passed.
    /// </summary>
    public class ServicesStoppedCompletedEventArgs : EventArgs
    {
        private List<string> displayNames;
        private bool error;
        private List<string> errors;
        private List<Exception> exceptions;
        private List<string> serviceNames;

        public ServicesStoppedCompletedEventArgs(List<string> serviceNames, List<string> displayNames, bool error,
                                                 List<string> errors, List<Exception> exceptions)
        {
            this.serviceNames = serviceNames;
            this.displayNames = displayNames;
            this.error = error;
            this.errors = errors;
            this.exceptions = exceptions;
        }

        public List<Exception> Exceptions
        {
            get { return exceptions; }
            set { exceptions = value; }
        }

        public List<string> Errors
        {
            get { return errors; }
            set { errors = value; }
        }

        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        public List<string> ServiceNames
        {
            get { return serviceNames; }
            set { serviceNames = value; }
        }

        public List<string> DisplayNames
        {
            get { return displayNames; }
            set { displayNames = value; }
        }
    }
}
