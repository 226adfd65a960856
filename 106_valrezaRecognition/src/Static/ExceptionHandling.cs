using System; 
using System.Windows.Forms;

namespace valreza.Recognition.Static
{
    public static class ExceptionHandling
    {
        /// <summary>
        /// If the callback handles the exception, it is swallowed. Otherwise it is rethrown
        /// whatever the policy is.
        /// </summary>
        public static void HandleException(System.Exception ex, string policy, string file, ExceptionDelegate handle = null) 
            {

                //it may happen that an exception occurs, but no action is returned
                if (!StartExceptionCallback(ex, file, handle)  ) 
                {
                    if (string.IsNullOrEmpty(policy))
                    {
                        // "throw ex" resets the stack trace to this method.
                        throw ex;
                    }

                    throw ex;
                }
            }
        
        /// <summary>
        /// Returns true only when a callback exists and runs without throwing. An exception from
        /// the callback is ignored, and the original exception is then rethrown.
        /// </summary>
        private static bool StartExceptionCallback(System.Exception ex, string file, ExceptionDelegate handle)
            {
                if (handle != null) 
                {
                    try 
                    {
                        var message = ex.Message;
                        handle(ex, file, message);
                        return true;
                    }
                    catch
                    {
                        //there is not to do much here, callbacks are optional...
                    }
                }

                return false;
            } // StartExceptionCallback(System.Exception ex)
    }
}
