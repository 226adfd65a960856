using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace valreza.Workflow.Core.Stations
{
    public static class TransportUtils
    {

        /// <summary>
        /// Blocks for up to 12 s; Send throws on an invalid or unresolvable host instead of
        /// returning false.
        /// </summary>
        public static bool TestNetworkConnection(string hostAddressIn)
        {

            Ping pingSender = new Ping();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behaviour.
            PingOptions options = new PingOptions();
            // DontFragment makes a path whose MTU is too small for the packet report failure
            // rather than fragmenting.
            options.DontFragment = true;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 12000;
            PingReply reply = pingSender.Send(hostAddressIn, timeout, buffer, options);

            return (reply.Status == IPStatus.Success);
        }

        /// <summary>
        /// Despite its name, this blocks until the ping completes and returns no result; the reply
        /// is discarded.
        /// </summary>
        public static void TestNetworkConnectionAsync(string hostAddressIn)
        {
            AutoResetEvent waiter = new AutoResetEvent(false);

            Ping pingSender = new Ping();

            // When the PingCompleted event is raised,
            // the PingCompletedCallback method is called.
            pingSender.PingCompleted += new PingCompletedEventHandler((sender, e) =>
                {
                    // Set may run more than once per ping; AutoResetEvent stays signalled, so
                    // extra calls are harmless here.
                    if (e.Cancelled)
                    {
                        // Let the main thread resume.
                        ((AutoResetEvent)e.UserState).Set();
                    }

                    if (e.Error != null)
                    {
                        // Let the main thread resume. 
                        ((AutoResetEvent)e.UserState).Set();
                    }

                    PingReply reply = e.Reply;

                    // Let the main thread resume.
                    ((AutoResetEvent)e.UserState).Set();
                });

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 12000;
            // TTL 64 and DontFragment true.
            PingOptions options = new PingOptions(64, true);

            // Send the ping asynchronously. 
            // Use the waiter as the user token. 
            // When the callback completes, it can wake up this thread.
            SynchronizationContext previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                pingSender.SendAsync(hostAddressIn, timeout, buffer, options, waiter);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
            waiter.WaitOne();

        }
    }
}
