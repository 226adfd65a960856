/*
 * Contract for a group check run through one parameterless Validate call.
 */
namespace valreza.Recognition.Learning
{
    public interface IGroupValidator
    {
        void Validate();
    }
}
