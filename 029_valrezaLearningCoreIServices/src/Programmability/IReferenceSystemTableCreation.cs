namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Recognition module that fills the reference-system (ERP) table of the document; the
    /// recognition runs the profile's ReferenceSystemTableCreationTypeNames.
    /// </summary>
    public interface IReferenceSystemTableCreation : IRecognitionModule
    {
    }
}
