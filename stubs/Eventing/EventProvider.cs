// Stand-in for System.Diagnostics.Eventing.EventProvider and EventDescriptor (Event Tracing for Windows, System.Core
// on Windows). Mono has no such types, so a class derived from EventProvider would not load and every
// Assembly.GetTypes() over its assembly would fail. ETW sessions exist only on Windows: here no session ever
// listens, so IsEnabled answers false and nothing is written.
namespace System.Diagnostics.Eventing
{
    public class EventProvider : IDisposable
    {
        public EventProvider(Guid providerGuid)
        {
            ProviderId = providerGuid;
        }

        public Guid ProviderId { get; private set; }

        public bool IsEnabled(byte level, long keywords)
        {
            return false;
        }

        protected bool WriteEvent(ref EventDescriptor eventDescriptor, int dataCount, IntPtr data)
        {
            return IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords);
        }

        public virtual void Dispose()
        {
        }
    }

    public struct EventDescriptor
    {
        public EventDescriptor(int id, byte version, byte channel, byte level, byte opcode, int task, long keywords)
        {
            EventId = id;
            Version = version;
            Channel = channel;
            Level = level;
            Opcode = opcode;
            Task = task;
            Keywords = keywords;
        }

        public int EventId { get; private set; }
        public byte Version { get; private set; }
        public byte Channel { get; private set; }
        public byte Level { get; private set; }
        public byte Opcode { get; private set; }
        public int Task { get; private set; }
        public long Keywords { get; private set; }
    }
}
