using System;

// ReSharper disable CheckNamespace

namespace valreza.LearningTool.Annotations
{
    /// <summary>
    /// Condition types for assertion methods
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Condition kinds used by assertion annotations.
        /// </summary>
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    /// <summary>
    /// Kinds of access to a collection
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent includes ModifyExistingContent, so its value is 6.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    /// Kinds of implicit use
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, so its
        /// value is 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// Targets of implicit use
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// WithMembers is Itself plus Members, value 3.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithInheritors = 4,
        WithMembers = Itself | Members
    }
}
