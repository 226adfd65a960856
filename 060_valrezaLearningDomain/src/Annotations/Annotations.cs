using System;
namespace valreza.Learning.Domain.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }

    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        /// None is 0 and Read is 1 by default.
        /// </summary>
        None,
        Read,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent is 6, so it also contains the ModifyExistingContent bit.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 7, the combination of Access, Assign and
        /// InstantiatedWithFixedConstructorSignature.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is 1, the same value as Itself.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithInheritors = 4,
        /// <summary>
        /// WithMembers is 3.
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Marks the method that raises PropertyChanged for the property whose name it is given (a
    /// code-analysis hint; it has no effect at run time).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
