using System;
using System.Threading;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Services.Agent
{
    /// <summary>
    /// Service runner class.
    /// Implement your own logic in a class derived from this.
    /// </summary>
    public class ServiceRunner
    {
        /// <summary>
        /// stage where the service is running
        /// </summary>
        protected volatile bool _running = false;

        /// <summary>
        /// stage when service is paused.
        /// </summary>
        protected volatile bool _paused = false;
        
        /// <summary>
        /// logging component
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceRunner));

        /// <summary>
        /// idle Time while nothing to process in ms
        /// </summary>
        private int _idleTime = 5000;

        /// <summary>
        /// In idle time
        /// </summary>
        private bool _isInIdleMode = false;

        #region Constructor

        /// <summary>
        /// C'tor
        /// </summary>
        public ServiceRunner()
            : base()
        {
        }
        #endregion

        #region initialize

        /// <summary>
        /// Initialize service, if not success retry it.
        /// </summary>
        /// <returns>True if initialised</returns>
        public virtual bool InitializeWithRetry()
        {
            // 600 attempts with the backoff below can wait about 35720 seconds (just under ten
            // hours) before giving up.
            return InitializeWithRetry(600);
        }

        /// <summary>
        /// Initialize service, if not success retry it.
        /// </summary>
        /// <param name="retries">number of retries</param>
        /// <returns>True if initialised</returns>
        public virtual bool InitializeWithRetry(int retries)
        {
            // At least one attempt is required. Zero or a negative count throws before any
            // connection check.
            if (retries <= 0)
                throw new ArgumentOutOfRangeException("retries", retries, "Retires must be bigger than 0");

            bool initSuccess = false;
            for (int retry = 0; retry < retries; retry++)
            {
                try
                {
                    // An exception from the check is logged and counts as a failed attempt.
                    initSuccess = CheckConnection();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                if (initSuccess)
                {
                    break;
                }
                else
                {
                    // calc retry in 
                    int wait = Math.Min((retry + 1) * (retry + 1), 60);
                    if (_log.IsWarnEnabled)
                        _log.WarnFormat("Initialize failed! Retry #{0} in {1} Seconds", retry + 1, wait);

                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }

            if (!initSuccess)
            {
                if (_log.IsFatalEnabled)
                    _log.FatalFormat("Initialize failed with {0} tries!", retries + 1);                

            }
            
            // Initialize runs only after a successful connection check.
            if(initSuccess)
                return Initialize();
                
            // failed
            return false;
        }
        
        /// <summary>
        /// Check connection.
        /// </summary>
        /// <returns></returns>
        protected bool CheckConnection()
        {
            return true;
        }

        /// <summary>
        /// Initialize service.
        /// </summary>
        public bool Initialize()
        {
            _log.Debug("Initialize");

            // test connection
            CheckConnection();

            // initialize station
            InitializeStation();

            return true;
        }

        /// <summary>
        /// Initialize the service station
        /// </summary>
        private void InitializeStation()
        {
            // After initialization the loop pauses 7500 ms per cycle instead of the default 5000
            // ms.
            _idleTime = 7500;
        }

        #endregion

        
        #region public interface

        /// <summary>
        /// Attribute "Paused"...
        /// </summary>
        public virtual bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        /// <summary>
        /// Attribute "Started"...
        /// </summary>
        public virtual bool Running
        {
            get { return _running; }
            set { _running = value; }
        }

        /// <summary>
        /// Exit possible if Not Running.
        /// </summary>
        public virtual bool CanExit
        {
            // Exiting is allowed only while the loop is flagged as not running.
            get { return !Running; }
        }


        IAsyncResult _asyncRunResult;
        System.Action _run;

        /// <summary>
        /// Setzt den Service auf running...
        /// </summary>
        public virtual void Start()
        {
            Paused = false;
            // Running must be true before the loop starts, or Run would leave its while loop at
            // once.
            Running = true;
            _run = Run;
            // BeginInvoke runs the loop on a thread-pool thread, so Start returns immediately. The
            // volatile flags let that thread see changes made by Stop.
            _asyncRunResult = _run.BeginInvoke(null, null);        
        }

        /// <summary>
        /// Stoppt den Service...
        /// </summary>
        public virtual void Stop()
        {
            bool wasRunning = Running;
            Paused = false;
            Running = false;
            if (wasRunning)
            {
                // EndInvoke blocks until Run returns. That can take as long as the current sleep,
                // up to one minute after an error, and it rethrows any exception that escaped Run.
                if (_asyncRunResult != null)
                    _run.EndInvoke(_asyncRunResult);
            }

            try
            {
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            } 
        }

        /// <summary>
        /// Pause the Worker
        /// </summary>
        public virtual void Pause()
        {
        }

        /// <summary>
        /// Resume the Worker
        /// </summary>
        public virtual void Resume()
        {
        }


        /// <summary>
        /// Runs the Loop...
        /// </summary>
        public virtual void Run()
        {
            try
            {
                _log.InfoFormat("Start Run {0}", this.GetType());
                
                // The loop ends after the current cycle once Running is cleared or Paused is set.
                while (Running && !Paused )
                {
                    try
                    {
                        // Run processing
                        RunWithErrorHandling();

                        // wait while no implementation is running
                        ActionTimeout(_idleTime);
                    }
                    catch (TimeoutException tex)
                    {
                        _log.Error(tex.Message);
                        // wait 10s after timeout to free the connection pool for other services 
                        Thread.Sleep(TimeSpan.FromSeconds(10));
                    }
                    catch( Exception ex )
                    {
                        // Any other error pauses processing for one minute before the next cycle.
                        _log.Fatal(ex.Message, ex);
                        Thread.Sleep(TimeSpan.FromMinutes(1));
                    }
                }

                _log.InfoFormat("Stop Run {0}", this.GetType());
            }
            catch (Exception ex)
            {
                // An error outside the per-cycle handling restarts Run after one minute, so
                // processing continues while Running holds.
                _log.Error(ex);
                Thread.Sleep(TimeSpan.FromMinutes(1));
                Run();
            }
            
        }

        /// <summary>
        /// Run with error handling
        /// </summary>
        private void RunWithErrorHandling()
        {
            Console.WriteLine("run");
        }


        /// <summary>
        /// Gibt an oder legt fest, ob der Vorgangsserver in dem "Warten"-Modus ist,
        /// d.h. kein Job/Service aktiv...
        /// </summary>
        protected bool IsInIdleMode
        {
            get { return _isInIdleMode; }
            set { _isInIdleMode = value; }
        }

        /// <summary>
        /// Wait for an action
        /// </summary>
        /// <param name="ms">time to wait in ms</param>
        public virtual void ActionTimeout(int ms = 1000)
        {
            // Zero or a negative wait returns without sleeping and leaves the idle flag unchanged.
            if (ms <= 0)
                return;

            // The wait is clamped to 100–10000 ms: 50 becomes 100, 7500 stays 7500, 20000 becomes
            // 10000.
            int sleep = ms;
            if (sleep < 100) sleep = 100;
            if (sleep > 10000) sleep = 10000;

            // cls ?
            if (System.Environment.UserInteractive)
            {
                // Cursor handling only applies when a console is interactive. In idle mode the
                // cursor returns to column 0 so the next output overwrites the line. Otherwise a
                // pending partial line is ended first.
                if (IsInIdleMode)
                {
                    Console.SetCursorPosition(0, Console.CursorTop);
                }
                else
                {
                    if (Console.CursorLeft != 0)
                    {
                        Console.WriteLine();
                    }
                }
            }

            IsInIdleMode = true;
            Thread.Sleep(sleep);
        }

        #endregion
    }
}
