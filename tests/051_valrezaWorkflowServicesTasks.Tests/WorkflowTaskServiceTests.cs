using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using valreza.AF.Core.Services;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Domain.Entities.Tasks;
using Xunit;
using Task = valreza.Learning.Domain.Entities.Tasks.Task;

namespace valreza.Workflow.Services.Tasks.Tests
{
    /// <summary>
    /// The stored tasks and their protocols, in place of the task tables in SQL Server.
    /// </summary>
    public class StoredTasks : ITaskService
    {
        public readonly List<Task> Tasks = new List<Task>();
        public readonly Dictionary<int, TaskProtokoll> LastRuns = new Dictionary<int, TaskProtokoll>();
        public readonly List<TaskProtokoll> Inserted = new List<TaskProtokoll>();
        public readonly ManualResetEventSlim Saved = new ManualResetEventSlim();

        public List<Task> GetAll() => Tasks;
        public TaskProtokoll GetLastTaskProtokoll(int taskId) => LastRuns.TryGetValue(taskId, out var run) ? run : null;
        public void InsertTaskProtokoll(TaskProtokoll taskProtokoll) { Inserted.Add(taskProtokoll); Saved.Set(); }
        public void Insert(Task task) => throw new NotSupportedException();
        public void Update(Task task) => throw new NotSupportedException();
        public void InsertOrUpdate(Task task) => throw new NotSupportedException();
        public void Delete(Task task) => throw new NotSupportedException();
        public Task Get(int taskId) => throw new NotSupportedException();
        public IService ReuseUnitOfWork(IUnitOfWork unitOfWork) => this;
    }

    /// <summary>The plug-in's adapter that does a task's work.</summary>
    public class RecordingTaskAdapter : ITaskAdapter
    {
        public readonly List<string> Ran = new List<string>();
        public void Run(string configuration) => Ran.Add(configuration);
    }

    public class WorkflowTaskServiceTests
    {
        [Fact]
        public void OnlyTasksDueWithinTheirMaxDelayAreRunAndRecorded()
        {
            var stored = new StoredTasks();
            // Ran a moment ago: its next time (New Year) lies ahead.
            stored.Tasks.Add(new Task(1) { Name = "justRun", Intervall = "0 0 1 1 *", MaxDelay = TimeSpan.FromMinutes(10) });
            stored.LastRuns[1] = new TaskProtokoll(11) { TaskId = 1, StartDate = DateTime.Now };
            // Due at 3 o'clock after its last run two days ago, which is further back than its MaxDelay.
            stored.Tasks.Add(new Task(2) { Name = "missed", Intervall = "0 3 * * *", MaxDelay = TimeSpan.FromMinutes(1) });
            stored.LastRuns[2] = new TaskProtokoll(12) { TaskId = 2, StartDate = DateTime.Now.AddDays(-2) };
            // An interval that cannot be read is never due.
            stored.Tasks.Add(new Task(3) { Name = "unreadable", Intervall = "jede Stunde", MaxDelay = TimeSpan.FromHours(1) });
            // Never ran: due within the MaxDelay before now.
            stored.Tasks.Add(new Task(4) { Name = "due", Intervall = "* * * * *", MaxDelay = TimeSpan.FromMinutes(10) });

            var adapter = new RecordingTaskAdapter();
            IoC_Kernel.Kernel.Instance.Rebind<ITaskService>().ToConstant(stored);
            IoC_Kernel.Kernel.Instance.Rebind<ITaskAdapter>().ToConstant(adapter);

            // The service binds its task runner, which hands each due task to the adapter.
            var service = new WorkflowTaskService();
            service.StartAsConsole(new[] { "/debugconsole" });
            try
            {
                // The last task is saved after the others were looked at.
                Assert.True(stored.Saved.Wait(TimeSpan.FromSeconds(20)));
                var run = Assert.Single(stored.Inserted);
                Assert.Equal(4, run.TaskId);
                Assert.True(run.StopDate >= run.StartDate);
                Assert.Equal(new[] { "due" }, adapter.Ran);
            }
            finally
            {
                service.Running = false;
            }
        }

        /// <summary>
        /// The task service that the service's kernel holds, with the modules that the program loads from its folder,
        /// reads the stored tasks from the learning database (on the SQL Server Compact stand-in).
        /// </summary>
        [Fact]
        public void TheKernelsTaskServiceReadsTheStoredTasksFromTheDatabase()
        {
            var database = new SqlCeDBConnection();
            database.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = database.Create())
            {
                connection.Open();
                using (var command = "CREATE TABLE Tasks (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100), Intervall NVARCHAR(50), MaxDelayInMinutes INT, LastChangeOn DATETIME)".GetCommand(connection))
                    command.ExecuteNonQuery();
                using (var command = "INSERT INTO Tasks (Name, Intervall, MaxDelayInMinutes) VALUES (@name, @intervall, @maxDelay)".GetCommand(connection))
                {
                    command.Parameters.Add(Database.GetDbParameter("name", "Bereinigung", connection.Connection));
                    command.Parameters.Add(Database.GetDbParameter("intervall", "0 3 * * *", connection.Connection));
                    command.Parameters.Add(Database.GetDbParameter("maxDelay", 90, connection.Connection));
                    command.ExecuteNonQuery();
                }
            }
            IoC_Kernel.Kernel.Reset();
            IoC_Kernel.Kernel.Instance.Rebind<IDBConnectionFactory>().ToConstant(database);

            var task = Assert.Single(IoC_Kernel.Kernel.Instance.Get<ITaskService>().GetAll());

            Assert.Equal("Bereinigung", task.Name);
            Assert.Equal("0 3 * * *", task.Intervall);
            Assert.Equal(TimeSpan.FromMinutes(90), task.MaxDelay);
        }
    }
}
