/*
 * A named action that runs on the given data and returns a bool.
 */
namespace valreza.AF.Presentation.Commands
{
    public interface ICommand
    {
        string Name { get; }
        bool Execute(object data);
    }
}
