/*
 * Records, for each workstation, when it last loaded its configuration settings. It compares that
 * time with LastConfigSettingsChange, so a client can ask whether it must reload.
 * SetConfigSettingsLoad stamps the current local time for a workstation, and
 * HasConfigSettingsChanged compares the stamp with the last change time set by callers. Both
 * methods lock the dictionary itself, so they can be called from several threads.
 * LastConfigSettingsChange is read and written outside that lock.
 */
using System;
using System.Collections.Generic;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Supervisor
{
    public class LastClientConfigSettingsLoad
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof(LastClientConfigSettingsLoad));

        /// <summary>
        /// Keyed by WorkstationConfigData, so lookups depend on that type's equality. The 6 is only
        /// the initial capacity.
        /// </summary>
        readonly Dictionary<WorkstationConfigData, DateTime> _clientContainer
            = new Dictionary<WorkstationConfigData, DateTime>(6);

        /// <summary>
        /// Stays MinValue until set. No recorded load is older than that, so known workstations
        /// report no change.
        /// </summary>
        private DateTime _lastConfigSettingsChange = DateTime.MinValue;

        public DateTime LastConfigSettingsChange
        {
            get { return _lastConfigSettingsChange; }
            set { _lastConfigSettingsChange = value; }
        }

        public void SetConfigSettingsLoad(WorkstationConfigData identityDescriptor)
        {
            if (identityDescriptor == null) throw new ArgumentNullException("identityDescriptor");

            // The time is taken before the lock, so a wait for the lock does not move the stamp
            // later.
            DateTime registerTime = DateTime.Now;

            _log.DebugFormat("SetConfigSettingsLoad: {0}", identityDescriptor);
            lock (_clientContainer)
            {
                if (_clientContainer.ContainsKey(identityDescriptor))
                {
                    _clientContainer[identityDescriptor] = registerTime;
                }
                else
                {
                    _clientContainer.Add(identityDescriptor, registerTime);
                }
            }
        }

        /// <summary>
        /// Checks if config settings have changed since the last call
        /// </summary>
        /// <param name="identityDescriptor">TestData - Default, D2, Supervisor,...</param>
        public bool HasConfigSettingsChanged(WorkstationConfigData identityDescriptor)
        {
            if (identityDescriptor == null) throw new ArgumentNullException("identityDescriptor");


            // Workstations with id "-1", monitor stations and undefined types always get false and
            // are never looked up.
            if (identityDescriptor.Id == "-1")
            {
                return false;
            }

            if (identityDescriptor.Type == StationType2.Monitor)
            {
                return false;
            }


            if (identityDescriptor.Type == StationType2.Undefined)
            {
                //ich will wissen, von welchem Client der Aufruf gemacht wurde
                _log.WarnFormat("HasConfigSettingsChanged for Undefined Stationtype: {0}", identityDescriptor);

                return false;
            }


            bool result;
            lock (_clientContainer)
            {

                if (_clientContainer.ContainsKey(identityDescriptor))
                {
                    DateTime lastRegisterTime = _clientContainer[identityDescriptor];

                    // The test is strictly older: a load at exactly the change time counts as
                    // current. Example: loaded 10:00 and changed 10:05 gives true; loaded 10:06
                    // gives false.
                    if (lastRegisterTime < LastConfigSettingsChange)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Config Settings have been changed");
                            _log.DebugFormat("{0} < {1}", _clientContainer[identityDescriptor], LastConfigSettingsChange);
                        }
                        result = true;
                    }
                    else
                    {
                        _log.Debug("Config Settings havn't changed");
                        result = false;
                    }
                }
                else
                {
                    _log.WarnFormat("No Config Entry exists for {0} so it is the first run!", identityDescriptor);
                    if (_log.IsDebugEnabled)
                    {
                        _log.DebugFormat("IdentityDescriptor: {0}", identityDescriptor);
                        _log.DebugFormat("# of WorkstationConfigData: {0}", _clientContainer.Count);
                        foreach (KeyValuePair<WorkstationConfigData, DateTime> keyValuePair in _clientContainer)
                        {
                            _log.DebugFormat("{0}", keyValuePair.Key);
                        }
                    }
                    // An unknown workstation is told to load because it has no recorded load. This
                    // call records nothing, so it keeps getting true until SetConfigSettingsLoad
                    // is called for it.
                    result = true;

                    // The one-second sleep runs while the lock is held. Callers of either method
                    // wait for it.
                    System.Threading.Thread.Sleep(1000);
                }

            }
            return result;
        }
    }
}
