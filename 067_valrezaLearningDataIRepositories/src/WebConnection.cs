/*
 * Keeps one shared IWebConnection that any code can set or read through the static Proxy property.
 */
namespace valreza.Learning.Data.IRepositories
{
    public static class WebConnection
    {
        /// <summary>
        /// Starts null, so Proxy returns null until something assigns it.
        /// </summary>
        static IWebConnection _proxy;

        public static IWebConnection Proxy
        {
            get { return valreza.Learning.Data.IRepositories.WebConnection._proxy; }
            set { valreza.Learning.Data.IRepositories.WebConnection._proxy = value; }
        }
    }
}
