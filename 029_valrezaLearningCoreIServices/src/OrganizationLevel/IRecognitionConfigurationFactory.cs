using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
 using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Factory for creating of <see cref="FieldRecognitionConfigurationList"/> with given <see cref="Profile"/>
    /// and <see cref="OrganizationvalreZaRecognitionTarget"/>.
    /// </summary>
    public interface IRecognitionConfigurationFactory
    {
        /// <summary>
        /// Builds a <see cref="FieldRecognitionConfigurationList"/> from given profile and <see cref="OrganizationvalreZaRecognitionTarget"/>.
        /// </summary>
        /// <param name="profile">Profile for that to build.</param>
        /// <param name="recognitionTarget">
        /// Specifies the kind of <see cref="FieldRecognitionConfigurationList"/> to create.
        /// </param>
        /// <returns>
        /// <see cref="FieldRecognitionConfigurationList"/> with all items
        /// that fieldInternalNames contains through passed <see cref="OrganizationvalreZaRecognitionTarget"/>.
        /// </returns>
        FieldRecognitionConfigurationList GetConfiguration(Profile profile, OrganizationvalreZaRecognitionTarget recognitionTarget);


        /// <summary>
        /// Builds a <see cref="FieldRecognitionConfigurationList"/> to from fieldInternalNames for the given profile.
        /// </summary>
        /// <param name="profile">Profile for that to build.</param>
        /// <param name="fieldInternalNames">Internal field names to search for.</param>
        /// <returns>
        /// <see cref="FieldRecognitionConfigurationList"/> with all items
        /// that fieldInternalNames contains through.
        /// </returns>
        FieldRecognitionConfigurationList GetConfiguration(Profile profile, IEnumerable<string> fieldInternalNames);


        /// <summary>
        /// Builds a <see cref="FieldRecognitionConfigurationList"/> to from fieldInternalNames for the given profile.
        /// </summary>
        /// <param name="profile">Profile for that to build.</param>
        /// <param name="fieldInternalNames">Internal field names to search for.</param>
        /// <param name="columnFieldTypeInternalNames">Column field type internal names to search for.</param>
        /// <returns>
        /// <see cref="FieldRecognitionConfigurationList"/> with all items
        /// that fieldInternalNames contains through.
        /// </returns>
        FieldRecognitionConfigurationList GetConfiguration(Profile profile, IEnumerable<string> fieldInternalNames, IEnumerable<string> columnFieldTypeInternalNames);
    }
}
