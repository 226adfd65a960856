using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Kommandozeilen-Argumente der Programme und Dienste:
    /// /LearningDB=ConnectionString /Workflow=Host /Port=8732 /Https /Profile=Name /USERNAME=Name /PASSWORD=Passwort
    /// /Wait=Millisekunden /ClientIds=1,2 /SqlFilter=Filter
    /// </summary>
    public class LearningArgumentParser
    {
        public const string DefaultPort = "8732";

        /// <summary>
        /// Prozessweit: die Stationen lesen Mandanten und SQL-Filter beim Holen eines Dokuments.
        /// </summary>
        public static List<int> ClientIds { get; set; }
        public static string SqlFilter { get; set; }

        public string LearningDB { get; set; }
        public string Workflow { get; set; }
        public string Port { get; set; }
        public bool UseHttps { get; set; }
        public string Profile { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int MillisecondsToWait { get; set; }
        public bool Wait => MillisecondsToWait > 0;

        /// <summary>
        /// False, wenn ein Wert (Port, Wait, ClientIds) keine Zahl ist.
        /// </summary>
        public bool Valid { get; private set; } = true;

        public LearningArgumentParser(string[] args)
        {
            args = args ?? new string[0];
            LearningDB = args.GetValueForArgument("LearningDB");
            Workflow = args.GetValueForArgument("Workflow");
            Port = args.GetValueForArgument("Port");
            UseHttps = args.ArgumentExists("Https");
            Profile = args.GetValueForArgument("Profile");
            User = args.GetValueForArgument("USERNAME");
            Password = args.GetValueForArgument("PASSWORD");

            if(!string.IsNullOrWhiteSpace(Port) && !int.TryParse(Port, out _)) Valid = false;

            var wait = args.GetValueForArgument("Wait");
            if(!string.IsNullOrWhiteSpace(wait))
            {
                if(int.TryParse(wait, out var ms)) MillisecondsToWait = ms;
                else Valid = false;
            }

            // Nur gesetzt, wenn angegeben: ein späterer Parser ohne diese Argumente löscht die Werte nicht.
            var clientIds = args.GetValueForArgument("ClientIds");
            if(!string.IsNullOrWhiteSpace(clientIds))
            {
                var ids = clientIds.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if(ids.All(x => int.TryParse(x, out _))) ClientIds = ids.Select(int.Parse).ToList();
                else Valid = false;
            }

            var sqlFilter = args.GetValueForArgument("SqlFilter");
            if(!string.IsNullOrWhiteSpace(sqlFilter)) SqlFilter = sqlFilter;
        }

        /// <summary>
        /// Workflow auf diesem Rechner mit dem Standard-Port.
        /// </summary>
        public static LearningArgumentParser CreateDefault()
        {
            return new LearningArgumentParser(new string[0]) { Workflow = "localhost", Port = DefaultPort };
        }
    }
}
