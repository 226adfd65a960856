using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Domain.Entities.Login;
using Ninject;

namespace valreza.Learning.Data.Repositories.Authentication
{
  using Data = valreza.Data;

  /// <summary>
  /// Repository for user groups, their members and their general and per-client permissions. All
  /// SQL is written in SQL Server syntax and passed through AdjustSqlCommandForOracle before it
  /// runs, so each statement works on both databases.
  /// </summary>
  public class GroupLoginRepository : RepositoryBase, IGroupLoginRepository
  {
    #region Private Fields

    private static readonly ILog _log = LogManager.GetLogger(typeof(UserLoginRepository));

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="GroupLoginRepository"/> Klasse.
    /// </summary>
    /// <param name="unitOfWork">The unit of work.</param>
    public GroupLoginRepository(IUnitOfWork unitOfWork)
      : base(unitOfWork)
    {
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Ruft eine UserGroup anhand der GroupId ab.
    /// </summary>
    /// <param name="groupId">Die Id der Gruppe welche man aufrufen will.</param>
    /// <returns></returns>
    public UserGroup GetGroup(int groupId)
    {
      UserGroup result;
      string sql = $"SELECT * FROM UserGroups WITH (NOLOCK) WHERE Id=@id;";

      // The connection is closed at the end only if this method opened it. A connection the caller
      // already had open stays open for the caller's unit of work.
      bool mustBeClosed = false;
      if (base.DBConnection.Connection.State != ConnectionState.Open)
      {
        mustBeClosed = true;
        base.DBConnection.Open();
      }

      // The Oracle adjustment reads DBConnection.Connection, so it runs after the connection may
      // have been opened above.
      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("id", groupId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            // Only the first row is mapped. If no group has this id, the result is null.
            result = this.GetGroup(reader);
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }

      if (mustBeClosed)
      {
        base.DBConnection.Connection.Close();
      }

      return result;
    }

    /// <summary>
    /// Ruft eine neue UserGroup aus dem übergebenen Reader.
    /// </summary>
    /// <param name="reader">Der aktuelle Reader.</param>
    /// <returns></returns>
    private UserGroup GetGroup(IDataReader reader)
    {
      // The loop body returns on its first pass, so this reads at most one row. An empty reader
      // gives null.
      while (reader.Read())
      {
        UserGroup result = this.CreateGroupFromReader(reader);
        return result;
      }
      return null;
    }

    /// <summary>
    /// Erstellt eine neue Gruppe aus dem übergebenen Reader.
    /// </summary>
    /// <param name="reader">Der aktuelle Reader.</param>
    /// <returns></returns>
    private UserGroup CreateGroupFromReader(IDataReader reader)
    {
      UserGroup result = new UserGroup();
      // Id must be present and numeric. A DBNull or non-numeric value makes int.Parse throw.
      result.Id = int.Parse(reader["Id"].ToString());
      // Name and Description come back as null for DBNull. Trailing blanks are trimmed, so
      // fixed-width CHAR padding does not reach the entity.
      result.Name = reader["Name"] != null && reader["Name"].GetType() != typeof(DBNull) ? reader["Name"].ToString().TrimEnd() : null;
      result.Description = reader["Description"] != null && reader["Description"].GetType() != typeof(DBNull) ? reader["Description"].ToString().TrimEnd() : null;
      return result;
    }

    /// <summary>
    /// Ruft alle UserGroups aus der Datenbank auf und trige sie in eine Liste ein.
    /// </summary>
    /// <returns></returns>
    public List<UserGroup> GetAllGroups()
    {
      string sql = "SELECT * FROM UserGroups WITH (NOLOCK);";
      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            // The reader overload never returns null. The exception below is reached only if that
            // changes.
            var result = this.GetAllGroups(reader);
            if (result != null)
            {
              return result;
            }
          }
          // This is reached only when result is null. An empty table returns an empty list, not
          // this exception.
          throw new Exception("Fehler beim Laden der Gruppen aus der Datenbank");
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Erstellt eine neue Liste von UserGroup anhand der im Reader übergebenen Objekten.
    /// </summary>
    /// <param name="reader">Der aktuelle Reader.</param>
    /// <returns></returns>
    private List<UserGroup> GetAllGroups(IDataReader reader)
    {
      var result = new List<UserGroup>();
      while (reader.Read())
      {
        UserGroup group = CreateGroupFromReader(reader);
        result.Add(group);
      }
      return result;
    }

    /// <summary>
    /// Gibts eine Liste von Gruppennamen aus allen in der Datenbank vorhandenen Gruppen.
    /// </summary>
    /// <returns></returns>
    public List<string> GetAllGroupNames()
    {
      string sql = "SELECT Name FROM UserGroups WITH (NOLOCK);";
      var result = new List<string>();

      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            // Names are trimmed the same way as in CreateGroupFromReader. A DBNull name becomes an
            // empty string here rather than null.
            while (reader.Read())
              result.Add(reader["Name"].ToString().TrimEnd());
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }

      return result;
    }

    /// <summary>
    /// Ruft die Ids der Berechtigungen einer Gruppe für einen Mandanten ab.
    /// </summary>
    /// <param name="userGroupId"></param>
    /// <param name="clientId"></param>
    /// <returns></returns>
    public List<int> GetGroupClientPermissions(int userGroupId, int clientId)
    {
      var result = new List<int>();
      // Only rows with a matching ClientID are returned. General permissions, where ClientId is
      // null, never match this filter.
      string sql = "SELECT PermissionId FROM GroupPermissions WITH (NOLOCK) WHERE GroupId=@userGroupId and ClientID=@clientId";
      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("userGroupId", userGroupId, DBConnection.Connection);
          cmd.Parameters.Add(param);
          param = Data.Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
          cmd.Parameters.Add(param);
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            while (reader.Read())
            {
              int id;
              // A PermissionId that does not parse is added as 0 instead of being skipped.
              int.TryParse(reader["PermissionId"].ToString(), out id);
              result.Add(id);
            }
          }
        }
        return result;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw ex;
      }
    }

    /// <summary>
    /// Ruft alle Permissions für mehrere Gruppebn aus der Datenbank gefiltert nach einer in Liste übergebenen Gruppe ab.
    /// </summary>
    /// <param name="userGroupIds">Die zu filternden Gruppen-Ids.</param>
    /// <returns></returns>
    public List<int> GetPermissionsForGroups(List<int> userGroupIds)
    {
      List<int> result = new List<int>();
      if (userGroupIds.Count == 0)
        return result;

      // The group ids are written as literals into the IN list rather than bound as parameters.
      // DISTINCT collapses a permission that several groups share into one entry.
      string sql = "SELECT DISTINCT PermissionId FROM GroupPermissions WITH (NOLOCK) WHERE GroupId IN(";

      foreach (int id in userGroupIds)
      {
        // InvariantCulture keeps the digits free of any culture-specific formatting, so the text
        // stays valid SQL.
        sql += id.ToString(CultureInfo.InvariantCulture) + ",";
      }

      // This removes the comma after the last id. For ids 3 and 7 the text ends as "IN(3,7," and
      // becomes "IN(3,7)".
      sql = sql.Remove(sql.Length - 1, 1);
      sql += ")";
      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            while (reader.Read())
            {
              int id;
              int.TryParse(reader["PermissionId"].ToString(), out id);
              result.Add(id);
            }
          }
        }
        return result;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Ruft alle Berechtigungen zum übergebenen Objekt ab und fügt sie in die Berechtigungsliste dieses Objektes ein.
    /// </summary>
    /// <param name="userGroup">Gruppe um alle Berechtigungen aus der Datenbank zu holen.</param>
    /// <param name="allPermissions">Alle in der Datenbank vorhandenen Berechtigungen.</param>
    public void GetPermissionsForGroup(UserGroup userGroup, List<Permission> allPermissions)
    {
      // The first query loads the general permissions, where clientId is null. The second query
      // below loads the per-client ones. Both use the same open command pattern, one after the
      // other.
      string sql = "SELECT PermissionId FROM GroupPermissions WITH (NOLOCK) where GroupId=@id and clientId is null";

      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("id", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            // Each row is resolved against allPermissions. That list must hold every PermissionId
            // the group has, or First throws InvalidOperationException.
            GetPermissionsForGroup(reader, userGroup, allPermissions);
          }
        }

        sql = "SELECT PermissionId, ClientId FROM GroupPermissions WITH (NOLOCK) where GroupId=@id and ClientId is not null;";
        sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("id", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            GetClientPermissionsForGroup(reader, userGroup, allPermissions);
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Ruft alle allgemeinen Berechtigungen dieser Gruppe aus der Datenbank anhand des Readers ab.
    /// </summary>
    /// <param name="reader">Der aktuelle Reader.</param>
    /// <param name="userGroup">Die momentane UserGroup.</param>
    private void GetPermissionsForGroup(IDataReader reader, UserGroup userGroup, List<Permission> allPermissions)
    {
      while (reader.Read())
      {
        int permissionId;
        // If the value does not parse, permissionId stays 0, and the lookup below then needs a
        // permission with Id 0.
        int.TryParse(reader["PermissionId"].ToString(), out permissionId);

        // First throws when no permission in allPermissions has this id. The exception is logged
        // and rethrown by the public method.
        Permissions permission = allPermissions.First(x => x.Id == permissionId).ToPermissions();

        userGroup.GrantGroupPermission(permission, true);
      }
    }

    /// <summary>
    /// Ruft alle clientspezifischen Berechtigungen dieser Gruppe aus der Datenbank anhand des Readers ab.
    /// </summary>
    /// <param name="reader">Der aktuelle Reader.</param>
    /// <param name="userGroup">Die momentane Gruppe.</param>
    private void GetClientPermissionsForGroup(IDataReader reader, UserGroup userGroup, List<Permission> allPermissions)
    {
      // The rows are first read into two lists that run in parallel: index i of clientIds belongs
      // to index i of permias. After that they are grouped into one ClientPermission per client.
      List<ClientPermission> clientPermia = new List<ClientPermission>();
      List<int> clientIds = new List<int>();
      List<Permissions> permias = new List<Permissions>();

      while (reader.Read())
      {
        int permissionId;
        int.TryParse(reader["PermissionId"].ToString(), out permissionId);
        int clientId;
        // A ClientId that does not parse becomes 0 and is grouped under client 0.
        int.TryParse(reader["ClientId"].ToString(), out clientId);

        clientIds.Add(clientId);
        permias.Add(allPermissions.First(x => x.Id == permissionId).ToPermissions());
      }


      // Grouping keeps the order of first appearance. For rows (client 5, A), (client 9, B),
      // (client 5, C) the result is [5: A, C] and [9: B].
      for (int i = 0; i < clientIds.Count; i++)
      {
        // This is a linear search, so grouping costs O(rows × distinct clients).
        ClientPermission temp = this.GetClientById(clientPermia, clientIds[i]);
        if (temp != null)
        {
          temp.Permissions.Add(permias[i]);
        }
        else
        {
          ClientPermission newClientPermission = new ClientPermission();
          newClientPermission.ClientId = clientIds[i];
          newClientPermission.Permissions = new List<Permissions>();
          newClientPermission.Permissions.Add(permias[i]);

          clientPermia.Add(newClientPermission);
        }
      }

      foreach (ClientPermission clientPermission in clientPermia)
      {
        // Each client is granted once with its full permission list, after all rows are grouped.
        userGroup.GrantGroupClientPermission(clientPermission, true);
      }
    }

    /// <summary>
    /// Ruft das ClientPermission-Objekt anhand der übergebenen clientId ab.
    /// </summary>
    /// <param name="liste">Die Liste aller ClientPermissions.</param>
    /// <param name="clientId">Die gesuchte ClientId.</param>
    /// <returns></returns>
    private ClientPermission GetClientById(List<ClientPermission> liste, int clientId)
    {
      foreach (ClientPermission clientPermission in liste)
      {
        if (clientPermission.ClientId == clientId)
          return clientPermission;
      }
      return null;
    }

    /// <summary>
    /// Ruft alle UserIds aller Benutzer welche zu einer Gruppe gehören aus der Datenbank ab und trigt sie in dieser UserGroup ein.
    /// </summary>
    /// <param name="userGroup">Die UserGroup in welche man alle User einträgt.</param>
    public void GetUsersForGroup(UserGroup userGroup)
    {
      string sql = "SELECT * FROM GroupMembership WITH (NOLOCK) where GroupId=@id;";
      sql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Data.Statics.GetCommand(sql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("id", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            GetUsersForGroup(reader, userGroup);
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Ruft die UserIds aller Benutzer welche zu einer Gruppe gehören aus dem Reader ab und trigt sie in dieser UserGroup ein.
    /// </summary>
    /// <param name="reader">Der aktuelle Reader.</param>
    /// <param name="userGroup">Die aktuelle UserGroup.</param>
    private void GetUsersForGroup(IDataReader reader, UserGroup userGroup)
    {
      while (reader.Read())
      {
        int id;
        // A UserId that does not parse is added as 0.
        int.TryParse(reader["UserId"].ToString(), out id);

        // Members are added straight from the database rows, one call per GroupMembership row.
        userGroup.UnsaveAddRegisteredUser(id);
      }
    }

    /// <summary>
    /// Erstellt eine neue Gruppe in der Datenbank.
    /// </summary>
    /// <param name="userGroup">Zu erstellende Gruppe.</param>
    public void InsertGroup(UserGroup userGroup)
    {
      // On SQL Server, scope_identity() returns the id generated by this INSERT in the same scope.
      // The Oracle path takes the id from an output parameter instead.
      const string sql = @"INSERT INTO UserGroups(Name,Description)VALUES (@name,@description);SELECT scope_identity();";
      var sqladjusted = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      int id = -1;
      try
      {
        object value = null;
        IDataParameter param = null;
        using (var cmd = Data.Statics.GetCommand(sqladjusted, DBConnection))
        {
          // An empty Name or Description is stored as NULL, not as an empty string.
          value = !string.IsNullOrEmpty(userGroup.Name) ? (object)userGroup.Name : DBNull.Value;
          param = Data.Database.GetDbParameter("name", value, DBConnection.Connection);
          cmd.Parameters.Add(param);

          value = !string.IsNullOrEmpty(userGroup.Description) ? (object)userGroup.Description : DBNull.Value;
          param = Data.Database.GetDbParameter("description", value, DBConnection.Connection);
          cmd.Parameters.Add(param);

          // A non-null parameter means the connection is Oracle. The new id is then read from that
          // parameter after ExecuteNonQuery rather than from a scalar result.
          param = Data.Database.GetOracleOutputParameter(DBConnection.Connection);

          // Query mit einem Rückgabe-Parameter ausfuehren nicht nur ein scalar wert
          if (param != null)
          {
            cmd.Parameters.Add(param);
            cmd.ExecuteNonQueryWithRetry();
            // Convert.ToInt32 is used because the returned identity is not an int on either path.
            // scope_identity() yields a decimal, for example.
            id = Convert.ToInt32(param.Value);
          }
          else
            id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());


          // The generated id is written back into the passed group, so later calls such as
          // AddUserToGroup can use it.
          userGroup.Id = id;
        }

      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Fügt einen User aus Id in einer Gruppe aus Id ein.
    /// </summary>
    /// <param name="user">User welchen man einfügen will.</param>
    /// <param name="userGroup">Gruppe in welche man User einfügen will.</param>
    public void AddUserToGroup(User user, UserGroup userGroup)
    {
      // Neither id is checked here. The row is inserted with whatever ids the entities hold.
      const string sql = @"INSERT INTO GroupMembership(UserId,GroupId)VALUES (@uidx,@gidx);";

      string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        IDataParameter param;
        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          param = Data.Database.GetDbParameter("uidx", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("gidx", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Erlaubt einem Benutzer den Zugriff auf eine Berechtigung (zuweisen einer neuen Berechtigung zu einer vorhandenen Rolle).
    /// </summary>
    /// <param name="permissionId">Die ID der Berechtigung.</param>
    /// <param name="userGroup">Die Gruppe, welcher die Berechtigung zugewiesen werden soll</param>
    public void GrantGroupPermission(int permissionId, UserGroup userGroup)
    {
      // ClientId is left out, so the grant is stored as a general permission with ClientId null.
      const string sql = @"INSERT INTO GroupPermissions(GroupId,PermissionId)VALUES (@gid,@pid);";

      string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        IDataParameter param;
        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          param = Data.Database.GetDbParameter("gid", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("pid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {

        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Erlaubt einem Benutzer den Zugriff auf eine Berechtigung für einen Mandanten
    /// </summary>
    /// <param name="permissionId">Die ID der Berechtigung.</param>
    /// <param name="userGroup">Die Rolle, welcher die Berechtigung zugewiesen werden soll.</param>
    /// <param name="clientId">Die ID des Mandanten, für den die Berechtigung erlaubt werden soll.</param>
    public void GrantGroupPermission(int permissionId, UserGroup userGroup, int clientId)
    {
      // This overload always stores a ClientId, so the permission applies only to that client.
      const string sql = @"INSERT INTO GroupPermissions(GroupId,PermissionId,ClientId) VALUES (@groupid,@permissionid,@clientid);";

      string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
      try
      {
        IDataParameter param;
        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          param = Data.Database.GetDbParameter("groupid", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("permissionid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("clientid", clientId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw; ;
      }
    }

    /// <summary>
    ///Sucht die PermissionId in der Datenbank und gibt die Berechtigung für die Gruppe frei
    /// </summary>
    /// <param name="permission">Berechtigung die freigeschaltet werden soll</param>
    /// <param name="userGroup">Die Rolle, welcher die Berechtigung zugewiesen werden soll.</param>
    public void GrantGroupPermission(Permissions permission, UserGroup userGroup)
    {
      // A permission repository is resolved on the same unit of work, so the id lookup runs on
      // this repository's connection.
      IPermissionLoginRepository permissionRepo = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", UnitOfWork));

      this.GrantGroupPermission(permissionRepo.GetPermissionId(permission), userGroup);
    }

    /// <summary>
    /// Resolves the id of the enum permission and grants it for one client only.
    /// </summary>
    public void GrantGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId)
    {
      IPermissionLoginRepository permissionRepo = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", UnitOfWork));

      this.GrantGroupPermission(permissionRepo.GetPermissionId(permission), userGroup, clientId);
    }

    /// <summary>
    /// Löscht eine Gruppe aus der Datenbank.
    /// </summary>
    /// <param name="userGroup"></param>
    public void DeleteGroup(UserGroup userGroup)
    {

      // Only a group that has been inserted, with Id greater than 0, can be deleted. An unsaved
      // group is rejected before any SQL runs.
      if (userGroup == null)
        throw new ArgumentNullException(nameof(userGroup));
      if (userGroup.Id <= 0)
        throw new ArgumentNullException("Group wurde noch nicht inserted");

      // The state is taken once, before opening. The finally block then closes only a connection
      // this method opened itself, on success and on failure alike.
      bool connectionIsClosed = (DBConnection.Connection.State != ConnectionState.Open);
      try
      {
        // Only the UserGroups row is deleted here. Membership and permission rows are not touched
        // by this statement.
        const string sql = @"DELETE FROM UserGroups WHERE Id=@gid;";

        if (connectionIsClosed)
          DBConnection.Open();

        string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);


        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("gid", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
      finally
      {
        if (connectionIsClosed)
        {
          DBConnection.Close();
        }

      }
    }

    /// <summary>
    /// Löscht einen User aus einer Kundengruppe.
    /// </summary>
    /// <param name="user">Der auszutragende Benutzer.</param>
    /// <param name="userGroup">Die Gruppe, aus welcher der Benutzer ausgetragen werden soll.</param>
    public void DeleteUserFromGroup(User user, UserGroup userGroup)
    {
      // The null checks come before reading Id. The group is checked before the user.
      if (userGroup == null)
        throw new ArgumentNullException(nameof(userGroup));

      int userGroupId = userGroup.Id;

      if (user == null)
        throw new ArgumentNullException(nameof(user));

      int userId = user.Id;

      DeleteUserFromGroup(userId, userGroupId);
    }

    /// <summary>
    /// Löscht einen Benutzer aus einer Gruppe.
    /// </summary>
    /// <param name="userId">Die ID des Benutzers.</param>
    /// <param name="userGroupId">Die ID der Gruppe, für welche der Benutzer ausgetragen werden soll.</param>
    public void DeleteUserFromGroup(int userId, int userGroupId)
    {
      // Both ids must be positive, meaning already inserted, before the DELETE runs.
      if (userGroupId <= 0)
        throw new ArgumentNullException("Group wurde noch nicht inserted");
      if (userId <= 0)
        throw new ArgumentNullException("User wurde noch nicht inserted");
      try
      {
        // Only the one membership row matching both ids is removed. If no such row exists, nothing
        // is deleted and no error occurs.
        const string sql = @"DELETE FROM GroupMembership WHERE UserId=@uix AND GroupId=@gix;";

        string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("uix", userId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("gix", userGroupId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Entzieht einem Benutzer die Berechtigung.
    /// </summary>
    /// <param name="permissionId">Die ID der Berechtigung.</param>
    /// <param name="userGroup">Die Gruppe des Benutzers.</param>
    public void ProhibitGroupPermission(int permissionId, UserGroup userGroup)
    {
      if (userGroup == null)
        throw new ArgumentNullException(nameof(userGroup));
      if (userGroup.Id <= 0)
        throw new ArgumentNullException("Group wurde noch nicht inserted");

      try
      {
        // There is no ClientId condition, so this deletes the general grant and every
        // client-specific grant of this permission for the group.
        const string sql = @"DELETE FROM GroupPermissions WHERE GroupId=@groupid AND PermissionId=@pid;";

        string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("groupid", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("pid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Entzieht einem Benutzer die Berechtigung.
    /// </summary>
    /// <param name="permissionId">Die ID der Berechtigung.</param>
    /// <param name="userGroup">Die Gruppe des Benutzers.</param>
    /// <param name="clientId">Der Mandant des Benutzers.</param>
    public void ProhibitGroupPermission(int permissionId, UserGroup userGroup, int clientId)
    {
      if (userGroup == null)
        throw new ArgumentNullException("user");
      if (userGroup.Id <= 0)
        throw new ArgumentNullException("User wurde noch nicht inserted");

      try
      {
        // Only the grant for this one client is removed. The general grant and other clients'
        // grants stay.
        const string sql = @"DELETE FROM GroupPermissions WHERE GroupId=@groupid AND PermissionId=@permissionid AND ClientId=@clientid;";

        string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          IDataParameter param = Data.Database.GetDbParameter("groupid", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("permissionid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          param = Data.Database.GetDbParameter("clientid", clientId, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Entzieht einem Benutzer die Berechtigung.
    /// </summary>
    /// <param name="permission">Die zu entziehende Berechtigung.</param>
    /// <param name="userGroup">Die Gruppe des Benutzers.</param>
    public void ProhibitGroupPermission(Permissions permission, UserGroup userGroup)
    {
      // Resolves the permission id on the same unit of work and revokes the permission for every
      // client, as the int overload does.
      IPermissionLoginRepository permissionRepo = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", base.UnitOfWork));

      this.ProhibitGroupPermission(permissionRepo.GetPermissionId(permission), userGroup);
    }

    /// <summary>
    /// Resolves the permission id and revokes it for the given client only.
    /// </summary>
    public void ProhibitGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId)
    {
      IPermissionLoginRepository permissionRepo = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", base.UnitOfWork));

      this.ProhibitGroupPermission(permissionRepo.GetPermissionId(permission), userGroup, clientId);
    }

    /// <summary>
    /// Aktualisiert den Status einer Gruppe in der Datenbank.
    /// </summary>
    /// <param name="userGroup">Die Gruppe, welche geändert werden soll.</param>
    public void UpdateGroup(UserGroup userGroup)
    {
      if (userGroup == null)
        throw new ArgumentNullException(nameof(userGroup));
      // A group with Id 0 or less has never been inserted, so there is no row to update.
      if (userGroup.Id <= 0)
        throw new InvalidOperationException("id");

      const string sql = @"UPDATE UserGroups SET Name=@name, Description=@description WHERE Id=@id;";

      string adjustedSql = Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        IDataParameter param = null;

        object value = null;
        using (IDbCommand cmd = Data.Statics.GetCommand(adjustedSql, DBConnection))
        {
          param = Data.Database.GetDbParameter("id", userGroup.Id, DBConnection.Connection);
          cmd.Parameters.Add(param);

          // As in InsertGroup, an empty Name or Description is written as NULL.
          value = !string.IsNullOrEmpty(userGroup.Name) ? (object)userGroup.Name : DBNull.Value;
          param = Data.Database.GetDbParameter("name", value, DBConnection.Connection);
          cmd.Parameters.Add(param);

          value = !string.IsNullOrEmpty(userGroup.Description) ? (object)userGroup.Description : DBNull.Value;
          param = Data.Database.GetDbParameter("description", value, DBConnection.Connection);
          cmd.Parameters.Add(param);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    #endregion Public Methods
  }
}
