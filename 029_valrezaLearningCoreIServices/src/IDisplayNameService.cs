using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides methods to update all references to internal field names with the new display name.
    /// Should be used after updating internal or display name field properties.
    /// </summary>
    public interface IDisplayNameService
    {
        /// <summary>
        /// Updates all references to internal field names with the new display name.
        /// </summary>
        /// <param name="fieldToUpdate">The <see cref="Field"/>that should be updated.</param>
        /// <remarks>The DisplayName field property of the given field must contain the new display name.</remarks>
        void UpdateDisplayNameReferences(Field fieldToUpdate);

        /// <summary>
        /// Updates all references to internal field names with the new display name.
        /// </summary>
        /// <param name="fieldToUpdateInternalName">The internal name of the <see cref="Field"/>that should be updated.</param>
        /// <remarks>The DisplayName field property of the given field must contain the new display name.</remarks>
        void UpdateDisplayNameReferences(string fieldToUpdateInternalName);
    }
}
