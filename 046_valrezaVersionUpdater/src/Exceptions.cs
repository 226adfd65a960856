using valreza.AF.Common.Exceptionhandling.Exceptions;

using System;




namespace valreza.VersionUpdater
{
    /// <summary>
    /// An assembly update to an already existing version has been detected.
    /// </summary>
    public class AssemblyVersionObsoleteException : ExceptionBase { public AssemblyVersionObsoleteException (string message, System.Exception inner = null) : base(message, inner) {} }
    /// <summary>
    /// The version table inside the database is corrupt.
    /// </summary>
    public class DatabaseVersionTableCorruptException : ExceptionBase { public DatabaseVersionTableCorruptException(string message, System.Exception inner = null) : base(message, inner) {} }
    /// <summary>
    /// The C# assembly has no caConfigAssemblyVersion defined.
    /// </summary>
    public class NoAssemblyVersionSetException : ExceptionBase { public NoAssemblyVersionSetException(string message, System.Exception inner = null) : base(message, inner) {} }
    /// <summary>
    /// The C# assembly has no AssemblyVersion attribute set.
    /// </summary>
    public class NoVersionAttributeSetException : ExceptionBase { public NoVersionAttributeSetException(string message, System.Exception inner = null) : base(message, inner) {} }
    /// <summary>
    /// The version update has failed.
    /// </summary>
    public class VersionUpdateFailedException : ExceptionBase { public VersionUpdateFailedException(string message, System.Exception inner = null) : base(message, inner) {} }

    /// <summary>
    /// The version update has detected that no script nor exe are defined.
    /// </summary>
    public class NoUpdatesDefinedException : ExceptionBase { public NoUpdatesDefinedException(string message, System.Exception inner = null) : base(message, inner) {} }
    /// <summary>
    /// Exception serving as notification, that an upate is availalbe.
    /// </summary>
    public class UpdateNeededException : ExceptionBase { public UpdateNeededException(string message) : base(message) { } public UpdateNeededException(string message, System.Exception inner) : base(message, inner) {} }
}
