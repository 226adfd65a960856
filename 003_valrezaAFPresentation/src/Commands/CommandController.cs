namespace valreza.AF.Presentation.Commands
{
	using System.Collections.Generic;

	public class CommandController : ICommandController
	{
		private readonly IDictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

		/// <summary>
		/// Executes the first registered command with the given name.
		/// </summary>
		/// <param name="commandName">Commandname</param>
		/// <param name="data">Data passed to the command.</param>
		/// <returns>
		/// Returns the result of the command if it was found; otherwise <c>False</c>.
		/// </returns>
		public bool ExecuteCommand(string commandName, object data = null)
        {
			// Names are dictionary keys, so at most one command matches; "first" is simply the one
			// found during enumeration.
			foreach (var applicationCommand in Commands)
			{
				if (applicationCommand.Name == commandName)
				{
					// The command's own result is returned, so false can mean either "not found"
					// or "the command returned false".
					return applicationCommand.Execute(data);
				}
			}

			// An unknown name, including null, is not an error: the call quietly returns false.
			return false;
		}

		/// <summary>
		/// Gets all registered commands.
		/// </summary>
		/// <value>All registered commands.</value>
		public IEnumerable<ICommand> Commands
        {
			get
			{
				// This is a live view of the dictionary; changing the registry while enumerating
				// it throws.
				return _commands.Values;
			}
		}

		/// <summary>
		/// Adds the or replace command.
		/// </summary>
		/// <param name="command">The new command.</param>
		public void AddOrReplaceCommand(ICommand command)
        {
			if (command == null)
			{
				throw new System.ArgumentNullException("command");
			}
			// Removing first makes Add replace an existing entry rather than throw on a duplicate
			// key. A null Name makes both calls throw ArgumentNullException.
			Remove(command.Name);

			_commands.Add(command.Name, command);
		}

		/// <summary>
		/// Removes the specified command.
		/// </summary>
		/// <param name="command">The command to remove.</param>
		public void Remove(ICommand command)
        {
			if (command == null)
			{
				throw new System.ArgumentNullException("command");
			}

			Remove(command.Name);
		}

		/// <summary>
		/// Removes the command.
		/// </summary>
		/// <param name="commandName">The command name to remove.</param>
		/// <returns>
		/// <c>True</c>, if command was successfully removed; otherwise, <c>False</c>.
		/// </returns>
		public bool Remove(string commandName)
        {
			// Returns false for a name that is not registered; a null name throws from the
			// dictionary.
			return _commands.ContainsKey(commandName) && _commands.Remove(commandName);
		}

		/// <summary>
		/// Clears this instance, which means all commands will be removed.
		/// </summary>
		public void Clear()
        {
			_commands.Clear();
		}
	}
}
