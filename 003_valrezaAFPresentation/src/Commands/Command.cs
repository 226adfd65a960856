/*
 * Wraps a named delegate as a command: the constructor rejects a blank name or a null task,
 * Execute passes its argument to the delegate and returns the delegate's bool result, and ToString
 * shows the name and the target method.
 */
namespace valreza.AF.Presentation.Commands
{
    public class Command : ICommand
	{
		public delegate bool TaskOnExecution(object data = null);

		private readonly string _name;
		private readonly TaskOnExecution _task;

		public Command(string name, TaskOnExecution task)
        {
			// Whitespace-only names are rejected too, though still reported as
			// ArgumentNullException.
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new System.ArgumentNullException("name");
			}

			if (task == null)
			{
				throw new System.ArgumentNullException("task");
			}

			_name = name;
			_task = task;
		}

		public string Name
        {
			get
			{
				return _name;
			}
		}

		public TaskOnExecution Task
        {
			get
			{
				return _task;
			}
		}

		public bool Execute(object data)
        {
			return Task(data);
		}

		public override string ToString()
        {
			return string.Format("Name: {0}, TaskMethod: {1}", _name, _task.Method);
		}
	}
}
