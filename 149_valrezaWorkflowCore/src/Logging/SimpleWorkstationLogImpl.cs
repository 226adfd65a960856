/*
 * Logger that writes raised messages to a file through a private LogFileWriter, with the root name
 * taken from the LogFileStation setting.
 */
using System.Collections.Generic;

namespace valreza.Workflow.Core.Logging
{
    public class SimpleWorkstationLogImpl : LoggingBase
    {
        public SimpleWorkstationLogImpl()
        {
            _active = true;

            _writer = new LogFileWriter();
            // Attaching here lets the writer receive messages before Initialize has run.
            LoggingEvent += new LogingEventHandler(_writer.Write);
        }
        
        public override bool Initialize(Dictionary<string, string> settingsIn)
        {
            try
            {
                // When settings or the key are missing, an empty name keeps the writer's current
                // root.
                string file = (settingsIn != null && settingsIn.ContainsKey("LogFileStation")) ? settingsIn["LogFileStation"] : "";
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("LogFileName", file);
                _writer.Initialize(d);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private LogFileWriter _writer;
    }
}
