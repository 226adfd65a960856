using System;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.MoveLicIPConsole.Tests
{
    public class MoveLicIPConsoleTests
    {
        private static readonly Type Program = typeof(MoveLicIp).Assembly.EntryPoint.DeclaringType;

        [Fact]
        public void VersionPrintsTheFileVersionOfTheProgram()
        {
            var result = ProgramRunner.Run(Program, null, "version");

            Assert.Equal(VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat(), result.Output.Trim());
            Assert.DoesNotContain("MoveLicIPConsole", result.Output);
        }

        [Fact]
        public void MovingTheLicenceStopsAtTheDatabaseWithTheProgramsMessage()
        {
            var result = ProgramRunner.Run(Program, null, "/LearningDB=Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=geheim;Connect Timeout=3");

            // the service password is asked only more than a day after the build, so a fresh build starts behind it
            Assert.Contains("Use SQL-Server: '127.0.0.1' for Database: 'Learning'", result.Output);
            Assert.Contains("Cann't open connection", result.Output);
            Assert.DoesNotContain("geheim", result.Output);
            Assert.DoesNotContain("erfolgreich", result.Output);
        }
    }
}
