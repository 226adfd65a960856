/*
 * Holds the state of one migration progress report: a scope name, step counts, a message and the
 * time the object was created. Percent and time estimates are recomputed from these values on
 * every call, counting the run from the object's creation.
 */
using System;

namespace valreza.FieldMigrator.UI
{
    public class MigrationProgressLog
    {
        public MigrationProgressLog()
        {
            // Start time for all estimates, fixed at construction; the private setter keeps
            // callers from moving it.
            this.Processtart = DateTime.Now;
        }

        public MigrationProgressLog(string scope, int totalSteps) : this()
        {
            this.Scope = scope;
            this.TotalSteps = totalSteps;
        }

        public string Log { get; set; } = string.Empty;

        public DateTime Processtart { get; private set; }

        public string Scope { get; set; }

        public int TotalSteps { get; set; }

        public int CurrentStep { get; set; }

        public int GetCurrentProgress()
        {
            // Guards the division below, which would otherwise throw DivideByZeroException for a
            // report with no steps.
            if (this.TotalSteps == 0)
            {
                return 0;
            }

            return (this.CurrentStep * 100) / this.TotalSteps;
        }

        public void SetProgress(int currentStep, string log)
        {
            this.CurrentStep = currentStep;
            this.Log = log;
        }

        public TimeSpan GetEstimatedRest()
        {
            try
            {
                var timepassed = DateTime.Now - this.Processtart;
                // With CurrentStep 0 this double division yields infinity or NaN instead of
                // throwing; TimeSpan.FromSeconds then throws and the catch returns
                // TimeSpan.MaxValue.
                var timePerStep = timepassed.TotalSeconds / this.CurrentStep;
                // Scales by the remaining steps, so this is the rest of the run time: 30
                // seconds for 3 of 10 steps gives 70 seconds.
                var secondsNeeded = timePerStep * (this.TotalSteps - this.CurrentStep);
                return TimeSpan.FromSeconds(secondsNeeded);
            }
            catch (Exception)
            {
                return TimeSpan.MaxValue;
            }
        }

        public DateTime GetEstimatedFinishDate()
        {
            try
            {
                var timeNeeded = this.GetEstimatedRest();
                var now = DateTime.Now;
                // Adding TimeSpan.MaxValue goes past the DateTime range and throws, which the
                // catch turns into DateTime.MaxValue.
                var finishDate = now.Add(timeNeeded);
                return finishDate;
            }
            catch (Exception)
            {
                return DateTime.MaxValue;
            }
        }
    }
}
