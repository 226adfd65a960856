/*
 * Outcome and run state of a task; in each enum, Unkown = 0 is the default value.
 */
namespace valreza.Learning.Domain.Entities.Tasks
{
    public enum TaskResult
    {
        Unkown = 0,
        Successful,
        Error
    }

    public enum TaskStatus
    {
        Unkown = 0,
        Running,
        Idle,
        Canceld
    }
}
