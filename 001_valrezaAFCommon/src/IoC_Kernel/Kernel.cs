using System;
using System.Collections.Generic;
using System.IO;
using Ninject;
using Ninject.Parameters;

namespace valreza.AF.Common.IoC_Kernel
{
    /// <summary>
    /// Der eine Kernel der Anwendung. Er wird beim ersten Zugriff auf Instance angelegt: mit
    /// SearchModules werden die Module aller valreza*.dll im Programmverzeichnis geladen, danach die
    /// Module der DLLs in ModulesToLoad. Reset verwirft ihn, der nächste Zugriff legt ihn neu an.
    /// </summary>
    public static class Kernel
    {
        private static readonly object _lock = new object();
        private static IExtendedKernel _instance;

        public static bool SearchModules { get; set; } = true;

        public static List<string> ModulesToLoad { get; } = new List<string>();

        public static IExtendedKernel Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        var kernel = new ExtendedKernel();
                        if (SearchModules)
                        {
                            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "valreza*.dll"))
                            {
                                kernel.LoadModule(dll);
                            }
                        }

                        foreach (string dll in ModulesToLoad)
                        {
                            kernel.LoadModule(dll);
                        }

                        _instance = kernel;
                    }

                    return _instance;
                }
            }
        }

        public static T Get<T>(params IParameter[] parameters)
        {
            return Instance.Get<T>(parameters);
        }

        public static void Reset()
        {
            lock (_lock)
            {
                _instance?.Dispose();
                _instance = null;
            }
        }
    }
}
