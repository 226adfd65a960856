namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    /// <summary>
    /// Folder of the program's assemblies that <see cref="ClassBuilder"/> references when it compiles
    /// the CI rules; empty means the application's own search path.
    /// </summary>
    public static class AssemblyPath
    {
        public static string Path { get; set; }
    }
}
