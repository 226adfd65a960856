/*
 * Contract for permission records: inserting a permission, mapping between Permissions values and
 * their ids, and reading all Permission entities or those for given ids.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.Learning.Core.IServices.Login
{
    public interface IPermissionLoginService : IService
    {
        void InsertPermission(Permissions permission);

        int GetPermissionId(Permissions permission);

        Permissions GetPermission(int permissionId);

        List<Permission> GetAllPermissions();

        List<Permissions> GetPermissions(List<int> permissionIds);
    }
}
