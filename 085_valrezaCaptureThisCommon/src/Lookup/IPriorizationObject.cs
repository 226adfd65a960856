/*
 * Two priority contracts: a decimal Prio with an Id, and a generic Priority.
 */
namespace valreza.CaptureThis.Common.Lookup
{
    public interface IPriorizationObject
    {
        int Id { get; set; }
        decimal Prio { get; set; }
    }

    public interface IPriorizationObject<T>
    {
        T Priority { get; set; }
    }
}
