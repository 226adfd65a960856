using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.LearningTool
{
    /// <summary>
    /// The clients chosen in <see cref="frmClientPermissions"/> and the permissions that each of
    /// them is to get for the user or group being edited.
    /// </summary>
    public class ClientListEventArgs : EventArgs
    {
        public ClientListEventArgs(List<int> clientIds, List<Permissions> permissions)
        {
            ClientIds = clientIds;
            Permissions = permissions;
        }

        public List<int> ClientIds { get; }

        public List<Permissions> Permissions { get; }
    }
}
