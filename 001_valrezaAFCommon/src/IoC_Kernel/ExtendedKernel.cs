using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ninject;
using Ninject.Modules;
using valreza.AF.Common.Assemblies;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.IoC_Kernel
{
    /// <summary>
    /// StandardKernel, der Module auch aus einer DLL im Programmverzeichnis nachladen kann.
    /// </summary>
    public class ExtendedKernel : StandardKernel, IExtendedKernel
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ExtendedKernel));

        /// <summary>
        /// Ein Modul, dessen Name schon geladen ist, wird übergangen.
        /// </summary>
        public void Register(INinjectModule module)
        {
            if (!HasModule(module.Name))
            {
                Load(module);
            }
        }

        public T Load<T>()
        {
            return this.Get<T>();
        }

        /// <summary>
        /// Lädt alle INinjectModule-Klassen der DLL (Pfad absolut oder relativ zum Programmverzeichnis),
        /// die noch nicht geladen sind. Gibt false zurück, wenn die DLL fehlt oder nicht geladen werden kann.
        /// </summary>
        public bool LoadModule(string dll)
        {
            try
            {
                string path = Path.IsPathRooted(dll) ? dll : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll);
                if (!File.Exists(path))
                {
                    _log.WarnFormat("Module {0} not found", path);
                    return false;
                }

                Assembly assembly = Assembly.LoadFrom(path);
                foreach (Type type in AssemblyManager.GetAllInterfaceTypes(typeof(INinjectModule), assembly)
                    .Where(t => t.GetConstructor(Type.EmptyTypes) != null))
                {
                    Register((INinjectModule)Activator.CreateInstance(type));
                }

                return true;
            }
            catch (Exception ex)
            {
                _log.Error("LoadModule " + dll, ex);
                return false;
            }
        }
    }
}
