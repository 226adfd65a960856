/*
 * Logger that writes every raised message to a file through a private LogFileWriter, with the root
 * name taken from LogFileServer.
 */
using System.Collections.Generic;

namespace valreza.Workflow.Core.Logging
{
    public class SimpleSupervisorLogImpl : LoggingBase
    {
        public SimpleSupervisorLogImpl()
        {
            _active = true;

            _writer = new LogFileWriter();
            // The writer is wired up in the constructor, so logging works even if Initialize is
            // never called.
            LoggingEvent += new LogingEventHandler(_writer.Write);
        }


        public override bool Initialize(Dictionary<string, string> settingsIn)
        {
            try
            {
                // Without settings or the key, an empty name leaves the writer's root unchanged.
                string file = (settingsIn != null && settingsIn.ContainsKey("LogFileServer")) ? settingsIn["LogFileServer"] : "";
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
