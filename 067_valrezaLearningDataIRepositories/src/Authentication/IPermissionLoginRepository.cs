using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Login;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Authentication
{
    /// <summary>
    /// Contract of PermissionLoginRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IPermissionLoginRepository : IRepository, IDisposable
    {
        void InsertPermission(Permissions permission);
        List<Permission> GetAllPermissions();
        int GetPermissionId(Permissions permission);
        Permissions GetPermission(int permissionId);
    }
}
