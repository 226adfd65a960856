namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Organizational levels 2 to 7 of the receiver.
    /// </summary>
    public interface IReceiverOrganizationvalreZaService : IOrganizationvalreZaServiceBase
    {
    }
}
