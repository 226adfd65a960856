using valreza.CaptureThis.Common.Recognition;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Names the update steps share: internal names of field types and the column of the Users
    /// table that a user value list shows.
    /// </summary>
    public static class Constants
    {
        public static class FieldTypeInternalNames
        {
            public const string Text = InternalNameFieldtypeMapper.Text;
        }

        public static class UserNamesColumns
        {
            public const string Name = "Name";
        }
    }
}
