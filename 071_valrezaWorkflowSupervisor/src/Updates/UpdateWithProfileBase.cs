/*
 * Abstract base for updates that need a profile: the constructor rejects null with
 * ArgumentNullException and keeps the profile for subclasses.
 */
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Workflow.Supervisor.Updates
{
    public abstract class UpdateWithProfileBase : IUpdate
    {
        protected Profile Profile;

        public abstract void Execute();

        public abstract bool ProfileChanged();

        protected UpdateWithProfileBase(Profile profile)
        {
            Profile = profile ?? throw new System.ArgumentNullException(nameof(profile), "profile must not be null");
        }
    }
}
