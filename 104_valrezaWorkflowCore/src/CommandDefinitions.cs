/*
 * Defines a named workstation command as a set of assignable delegates plus a can-execute
 * notification event, and runs its parameterless Execute delegate behind a loading splash screen.
 * Callers assign Execute and CanExecute before calling ExecuteWithProgressDialog or
 * NotifyCanExecute. The other delegates are not invoked by this class. While the work runs, the
 * splash screen shows a translated wait message, and it is closed whether the call succeeds, times
 * out or throws.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.SplashScreen;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Workflow.Core
{
    public class CommandNotifyEventArgs
    {
        /// <summary>
        /// Set once in the constructor; it carries the CanExecute result handed to
        /// NotifyCommandCanExecute subscribers.
        /// </summary>
        private bool _can_execute;
        public bool CanExecute { get { return _can_execute; } }

        public CommandNotifyEventArgs(bool canExecIn)
        {
            this._can_execute = canExecIn;
        }
    }

    public class WorkstationCommand<T>
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so setting it for
        /// WorkstationCommand&lt;string&gt; leaves WorkstationCommand&lt;int&gt; unchanged. When
        /// false, ExecuteWithProgressDialog runs Execute on the calling thread with no timeout.
        /// </summary>
        public static bool RunExecuteAsync = true;
        
        public delegate void CommandNotifyEventhandler(string command, CommandNotifyEventArgs e);
        public event CommandNotifyEventhandler NotifyCommandCanExecute;

        private readonly string _name;

        public Action<RelevantDocumentData> Prepare;
        public Func<bool> Execute;
        public Func<T, bool> ExecuteWithParam;
        public Func<DocumentContainer, bool> ExecuteWithDocumentContainer;
        public Func<DocumentContainer, DocumentContainer> ExecuteWithGetDocumentContainer;
        public Func<bool> CanExecute;
    
        public WorkstationCommand(string commandNameIn)
        {
            // Subscribers receive the upper-cased name, so a command created as "save" is reported
            // as "SAVE". A null name throws NullReferenceException here.
            _name = commandNameIn.ToUpper(); // names as caps
        }

        public void NotifyCanExecute()
        {
            // Without subscribers, CanExecute is never called, so it may stay unassigned. With
            // subscribers, an unassigned CanExecute throws.
            if (NotifyCommandCanExecute != null)
            {
                bool tmpCanExec = CanExecute();
                CommandNotifyEventArgs args = new CommandNotifyEventArgs(tmpCanExec);
                NotifyCommandCanExecute(_name, args);
            }
        }

        /// <summary>
        /// timeOutInMs only matters in the asynchronous branch. The default of 500000 ms is about
        /// 8.3 minutes.
        /// </summary>
        public bool ExecuteWithProgressDialog(int timeOutInMs = 500000)
        {
            LoadingSplashScreen.ShowSplashScreen();
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string bitteWarten = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);

            LoadingSplashScreen.SetStatus(bitteWarten);
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            bool res;
            try
            {
                if (RunExecuteAsync)
                {
                    // BeginInvoke runs Execute on a pool thread while this thread polls every 50
                    // ms. That refreshes the splash status about 20 times a second and adds
                    // elapsed milliseconds when a debugger is attached.
                    var ar = Execute.BeginInvoke(null, null);
                    while (ar.IsCompleted == false)
                    {
                        System.Threading.Thread.Sleep(50);

                        string outputMessage = bitteWarten;
                        if (Debugger.IsAttached)
                        {
                            outputMessage += " (" + stopwatch.ElapsedMilliseconds + " ms)";
                        }
                        LoadingSplashScreen.SetStatus(outputMessage);

                        // The check follows the sleep, so a timeout is noticed up to about 50 ms
                        // late. Throwing skips EndInvoke, but the finally block still closes the
                        // splash screen.
                        if (stopwatch.ElapsedMilliseconds > timeOutInMs)
                        {
                            stopwatch.Stop();
                            throw new TimeoutException(string.Format("Timeout after {0}ms", stopwatch.ElapsedMilliseconds));
                        }
                    }
                    stopwatch.Stop();

                    LoadingSplashScreen.SetStatus(bitteWarten);

                    if (Debugger.IsAttached)
                    {
                        Debug.WriteLine("ExecuteWithProgressDialog: {0} ms", stopwatch.ElapsedMilliseconds);
                    }
                    // EndInvoke returns Execute's result and rethrows on this thread any exception
                    // that Execute raised on the worker.
                    res = Execute.EndInvoke(ar);
                }
                else
                {
                    res = Execute();
                    LoadingSplashScreen.SetStatus(bitteWarten);
                }
            }
            finally
            {
                // Runs on success, timeout or exception, so the splash form is closed in each
                // case.
                LoadingSplashScreen.CloseForm();
            }
            return res;
        }
    }
}
