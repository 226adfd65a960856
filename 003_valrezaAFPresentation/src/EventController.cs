/*
 * Counts nested requests to suppress event handling for one control. DisableEvents raises the
 * count, EnableEvents lowers it but never below zero, and events count as enabled only at zero.
 * Reset forces the count back to zero. Every access to the count is locked on the instance, and
 * with debug logging on each call logs its context, action, caller and count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using valreza.AF.Common.Logging;

namespace valreza.AF.Presentation
{
    public class EventController : IEventController
    {
        private readonly Control _assignedControl;
        /// <summary>
        /// Holds the DisableEvents log texts, pushed and popped only while debug logging is
        /// enabled, so it mirrors the nesting only if that setting stays the same between calls.
        /// </summary>
        private readonly Stack<string> _stack = new Stack<string>();
        private string _context;
        /// <summary>
        /// Number of DisableEvents calls not yet matched by EnableEvents; zero means events are
        /// enabled.
        /// </summary>
        private volatile int _disableCount;
        private static readonly ILog _log = LogManager.GetLogger(typeof(EventController));
        public EventController(Control assignedControl, string context = "")
        {
            if (assignedControl == null) throw new ArgumentNullException("assignedControl");
            _assignedControl = assignedControl;
            _context = context;
        }

        public string Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public bool AreEventsEnabled
        {
            get
            {
                lock (this)
                {
                    return _disableCount == 0;
                }
            }
        }

        public void DisableEvents()
        {
            lock (this)
            {
                if (_log.IsDebugEnabled)
                {
                    var text = GetText("DisableEvents");
                    _log.DebugFormat(text);
                    _stack.Push(text);
                }
                _disableCount++;
            }
        }

        public void EnableEvents()
        {
            lock (this)
            {
                if (_log.IsDebugEnabled)
                {
                    var text = GetText("EnableEvents");
                    _log.DebugFormat(text);
                    if (_stack.Count > 0)
                        _stack.Pop();
                    else
                        _log.Error("Stack in EventController " + Context +
                                   " is empty - Events are already enabled");
                }

                if (_disableCount > 0)
                    _disableCount--;
            }
        }

        public void Reset()
        {
            lock (this)
            {
                if (_log.IsDebugEnabled)
                {
                    var text = GetText("Reset");
                    _log.DebugFormat(text);
                }

                if (_disableCount != 0)
                {
                    _log.WarnFormat("EventController stand nicht auf 0");
                    _disableCount = 0;
                }
            }
        }

        private string GetText(string action)
        {
            string callingMethod = GetCallingMethodName();
            string name = Context;
            if (string.IsNullOrWhiteSpace(name)) name = _assignedControl.Name;
            // Example: with an empty context, a control named grid and DisableEvents called from
            // LoadData at count 0, this gives "grid:DisableEvents grid.LoadData() -> 0"; the count
            // is read before it changes.
            return string.Format("{0}:{1} {2}.{3}() -> {4}", name, action, _assignedControl.Name, callingMethod,
                _disableCount);
        }

        private static string GetCallingMethodName()
        {
            // Frame 0 is this method, 1 is GetText and 2 the public method that called GetText, so
            // frame 3 names whoever called DisableEvents, EnableEvents, Reset or ToString.
            return new StackTrace().GetFrame(3).GetMethod().Name;
        }

        public override string ToString()
        {
            return GetText("-");
        }
    }
}
