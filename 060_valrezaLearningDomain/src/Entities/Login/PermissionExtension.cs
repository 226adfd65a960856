/*
 * Defines which Permissions values count as able to view: CanView returns true only for Root,
 * Admin, Completion or Learn, and false for every other value.
 */
using System.Linq;

namespace valreza.Learning.Domain.Entities.Login
{
    public static class PermissionExtension
    {
        public static Permissions[] GetCanViewPermissions()
        {
            return new Permissions[] { Permissions.Root, Permissions.Admin, Permissions.Completion, Permissions.Learn };
        }

        public static bool CanView(this Permissions permission)
        {
            var canView = GetCanViewPermissions();
            if (canView.Any(x => x == permission))
                return true;
            return false;
        }
    }
}
