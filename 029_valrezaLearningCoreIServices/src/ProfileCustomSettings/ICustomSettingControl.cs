using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.ProfileCustomSettings
{
    /// <summary>
    /// A control of an admin tab that edits one custom setting of a profile: Initialize binds the
    /// profile, Load shows its stored value, Save writes the edited value back into the profile.
    /// </summary>
    public interface ICustomSettingControl
    {
        string KeyName { get; set; }

        void Initialize(Profile profile);

        void Load();

        void Save();
    }
}
