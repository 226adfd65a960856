/*
 * Logger that routes each raised message to its own LogFileWriter, whose root name is read from
 * the LogFileServerStorage setting.
 */
using System.Collections.Generic;

namespace valreza.Workflow.Core.Logging
{
    public class SimpleSupervisorStorageLogImpl : LoggingBase
    {
        public SimpleSupervisorStorageLogImpl()
        {
            _active = true;

            _writer = new LogFileWriter();
            // The handler is attached before any configuration, so early messages go to the
            // default log root.
            LoggingEvent += new LogingEventHandler(_writer.Write);
        }

        public override bool Initialize(Dictionary<string, string> settingsIn)
        {
            try
            {
                // A missing key yields an empty name, which LogFileWriter ignores and keeps its
                // existing root.
                string file = (settingsIn != null && settingsIn.ContainsKey("LogFileServerStorage")) ? settingsIn["LogFileServerStorage"] : "";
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

        private readonly LogFileWriter _writer;
    }
}
