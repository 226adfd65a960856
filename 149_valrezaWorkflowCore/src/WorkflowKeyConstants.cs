/*
 * String keys whose values equal their own constant names.
 */
namespace valreza.Workflow.Core
{
    public static class WorkflowKeyConstants
    {
        public const string DbConnStr = "DbConnStr";

        public const string InternalStorageRootLocation = "InternalStorageRootLocation";
    }
}
