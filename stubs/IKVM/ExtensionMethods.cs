// Stand-in for ikvm.extensions.ExtensionMethods of IKVM (Java runtime on .NET): only the Java-style
// toString() that the callers use, answered by the object's own ToString().
namespace ikvm.extensions
{
    public static class ExtensionMethods
    {
        public static string toString(this object obj)
        {
            return obj.ToString();
        }
    }
}
