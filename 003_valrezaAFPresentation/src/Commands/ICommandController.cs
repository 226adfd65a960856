/*
 * Holds commands that can be run by name with optional data, added or replaced, removed by
 * instance or by name, or cleared all at once.
 */
namespace valreza.AF.Presentation.Commands
{
    using System.Collections.Generic;

    public interface ICommandController
    {
        bool ExecuteCommand(string commandName, object data = null);
        IEnumerable<ICommand> Commands { get; }
        void AddOrReplaceCommand(ICommand command);
        void Remove(ICommand command);
        bool Remove(string commandName);
        void Clear();
    }
}
