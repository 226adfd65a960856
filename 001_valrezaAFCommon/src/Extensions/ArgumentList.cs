using System.Collections.Generic;
using System.Linq;

namespace valreza.AF.Common.Extensions
{
    /// <summary>
    /// Die Schalter, die ein Programm kennt; ToString listet sie für die Hilfe auf.
    /// </summary>
    public class ArgumentList
    {
        public static ArgumentList Instance { get; } = new ArgumentList();

        private readonly List<RegisteredArgument> _arguments = new List<RegisteredArgument>();

        /// <summary>
        /// Ein Schalter wird nur einmal aufgenommen, auch wenn er mehrfach registriert wird.
        /// </summary>
        public void Add(RegisteredArgument argument)
        {
            lock (_arguments)
            {
                if (_arguments.All(x => x.Name != argument.Name))
                {
                    _arguments.Add(argument);
                }
            }
        }

        public override string ToString()
        {
            lock (_arguments)
            {
                return string.Join("\r\n", _arguments.Select(x => $"/{x.Name}\t{x.Description}"));
            }
        }

        public class RegisteredArgument
        {
            public RegisteredArgument(string name, string description)
            {
                Name = name;
                Description = description;
            }

            public string Name { get; }
            public string Description { get; }
        }
    }
}
