using Ninject;

namespace valreza.AF.Common.IoC_Kernel
{
    /// <summary>
    /// Ein IKernel, dass erweitert wurde um Methoden, mit denen Abhängigkeiten dynamisch geladen werden.
    /// Damit es erweiterbar ist, sind die Methoden in ein interface eingefügt worden.
    /// </summary>
    public interface IExtendedKernel : IKernel
    {
        /// <summary>
        /// Registriert (registrieren kann auch holen bedeuten) eine Abhängigkeit, welche vorher im bin Ordner sein muss 
        /// (Reference Manager und los)
        /// </summary>
        /// <param name="module"></param>
        void Register(Ninject.Modules.INinjectModule module);

        /// <summary>
        /// Läd eine Abhängigkeit
        /// </summary>
        T Load<T>();

        /// <summary>
        /// Läd einen Abhängigkeitsmodul dynamisch
        /// </summary>
        /// <param name="dll"></param>
        /// <returns></returns>
        bool LoadModule(string dll);
    }
}
