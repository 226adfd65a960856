/*
 * Stores and reads user accounts, along with their permission and group links, through
 * parameterised SQL on the connection of the unit of work given to the base repository. Every
 * database method follows the same path. It builds the SQL text and passes it through
 * Database.AdjustSqlCommandForOracle for the current connection. It then creates a command with
 * Statics.GetCommand, binds named parameters through Database.GetDbParameter, runs the command
 * with a retrying execute call, and logs then rethrows any exception. Single-user reads go through
 * the private GetUser reader helper and GetAllUsers through its own helper; both map each row with
 * CreateUserFromReader. Overloads taking a Permissions value resolve the numeric id through a
 * permission repository sharing this unit of work, then delegate to the int overloads.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Domain.Entities.Login;


namespace valreza.Learning.Data.Repositories.Authentication
{
  /// <summary>
  /// Keeps no instance state of its own; every method works through DBConnection and the unit of
  /// work handed to the base constructor.
  /// </summary>
  public class UserLoginRepository : RepositoryBase, IUserLoginRepository
  {
    /// <summary>
    /// One logger shared by all instances; errors are logged before being rethrown, and the
    /// credential overload of GetUser logs at warning level instead.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(UserLoginRepository));

    /// <summary>
    /// The unit of work goes to RepositoryBase; the Permissions-based methods hand it on, so the
    /// permission repository they resolve runs against the same one.
    /// </summary>
    public UserLoginRepository(IUnitOfWork unitOfWork)
      : base(unitOfWork)
    {
    }

    public void InsertUser(User user)
    {
      // Two statements in one batch: the insert, then SELECT scope_identity(), so on SQL Server
      // the new identity value comes back as the scalar result.
      string sql = "INSERT INTO Users(Name,Password,IsEnc,IsActive,IsDeleted)"
                    + "VALUES (@name,@pw,@isenc,@IsActive,@IsDeleted);"
                    + "SELECT scope_identity();";

      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      // Starts at -1 and is overwritten by whichever branch runs below; if execution throws,
      // user.Id keeps its old value because the assignment at the end is never reached.
      int newid = -1;
      try
      {
        object value = null;
        System.Data.Common.DbParameter parameter = null;
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          // Null and empty names are both stored as database NULL rather than as an empty string.
          value = !string.IsNullOrEmpty(user.Name) ? user.Name : Convert.DBNull;
          parameter = Database.GetDbParameter("name", value, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          // Password gets the same null-or-empty to NULL rule as Name.
          value = !string.IsNullOrEmpty(user.Password) ? user.Password : Convert.DBNull;
          parameter = Database.GetDbParameter("pw", value, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          // hash verschlüsselt?
          value = (string.IsNullOrEmpty(user.Password) || user.Password.Length <= 15) ? 0 : 1;
          // The flag computed above marks a password as encrypted only when it is longer than 15
          // characters: a 10-character password gives 0, a 40-character hash gives 1, and a null
          // or empty password gives 0.
          parameter = Database.GetDbParameter("isenc", value, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("IsActive", user.IsActive, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("IsDeleted", user.IsDeleted, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          // If the connection calls for it, GetOracleOutputParameter supplies an output parameter
          // that receives the new id after a non-query execute; a null result selects the scalar
          // path instead.
          parameter = Database.GetOracleOutputParameter(DBConnection.Connection);
          if (parameter != null)
          {
            cmd.Parameters.Add(parameter);
            cmd.ExecuteNonQueryWithRetry();
            newid = Convert.ToInt32(parameter.Value);
          }
          else
          {
            // scope_identity returns a decimal, and Convert.ToInt32 turns it into the int id; ids
            // beyond int range would throw OverflowException.
            newid = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
          }

          // Writes the generated id back onto the caller's object, so it can go straight to the
          // delete, update and prohibit methods, which reject an Id of zero or below.
          user.Id = newid;
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Inserts one UserPermissions row linking user.Id to permissionId; the user is not checked
    /// here, so an unsaved user's Id of 0 or -1 is sent as it is.
    /// </summary>
    [Obsolete("Tabelle UserPermissions wurde mit der 4.12er entfernt")]
    public void GrantUserPermission(int permissionId, User user)
    {
      string sql = "INSERT INTO UserPermissions(UserId,PermissionId) VALUES (@userid,@permissionid);";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        System.Data.Common.DbParameter parameter = null;
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          parameter = Database.GetDbParameter("userid", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("permissionid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);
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
    /// Same insert as the two-argument overload, with the row scoped to one client through
    /// ClientId.
    /// </summary>
    [Obsolete("Tabelle UserPermissions wurde mit der 4.12er entfernt")]
    public void GrantUserPermission(int permissionId, User user, int clientId)
    {
      string sql = "INSERT INTO UserPermissions(UserId,PermissionId,ClientId) VALUES (@userid,@permissionid,@clientid);";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        System.Data.Common.DbParameter parameter = null;
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          parameter = Database.GetDbParameter("userid", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("permissionid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("clientid", clientId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    public void GrantUserPermission(Permissions permission, User user)
    {
      // Resolves the permission repository from the Ninject kernel, passing this repository's
      // UnitOfWork as the "unitOfWork" constructor argument so the id lookup runs in the same unit
      // of work as the insert.
      var permissionLoginRepository = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", UnitOfWork));

      int permissionId = permissionLoginRepository.GetPermissionId(permission);
      // Delegates to the int overload above, which performs the UserPermissions insert.
      GrantUserPermission(permissionId, user);
    }

    public void GrantUserClientPermission(Permissions permission, User user, int clientId)
    {
      // Same resolution as GrantUserPermission(Permissions, User), followed by the client-scoped
      // insert.
      var permissionLoginRepository = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", UnitOfWork));

      int permissionId = permissionLoginRepository.GetPermissionId(permission);
      GrantUserPermission(permissionId, user, clientId);
    }


    /// <summary>
    /// löscht den User
    /// </summary>
    /// <param name="user">ist User, oder NULL</param>
    public void DeleteUser(User user)
    {
      // A null user and an unsaved user (Id zero or negative) are both rejected before any SQL
      // runs; each throws ArgumentNullException with the given text as its parameter name.
      if (user == null)
        throw new ArgumentNullException("User ist NULL");

      if (user.Id <= 0)
        throw new ArgumentNullException("User wurde noch nicht angelegt.");

      try
      {
        string sql;

        //**********************************************************
        // User löschen
        sql = "DELETE FROM Users WHERE Id=@userid;";
        sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
        // Removes only the Users row; permission, group membership and Fieldtable_Files rows are
        // left as they are, the last being handled by SetUserNull_FieldTableFiles.
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          var parameter = Database.GetDbParameter("userid", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);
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
    /// Deletes the matching UserPermissions row; the affected-row count is ignored, so removing a
    /// pair that does not exist is not treated as an error here.
    /// </summary>
    public void ProhibitUserPermission(int permissionId, User user)
    {
      if (user == null)
        throw new ArgumentNullException("user");

      if (user.Id <= 0)
        throw new ArgumentNullException("User wurde noch nicht inserted");

      try
      {
        string sql = "DELETE FROM UserPermissions WHERE UserId=@userid AND PermissionId=@permissionid;";
        sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          var parameter = Database.GetDbParameter("userid", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("permissionid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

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
    /// Client-scoped variant: only the row matching user, permission and client together is
    /// removed, leaving the same permission for other clients.
    /// </summary>
    public void ProhibitUserPermission(int permissionId, User user, int clientId)
    {
      if (user == null)
        throw new ArgumentNullException("user");

      if (user.Id <= 0)
        throw new ArgumentNullException("User wurde noch nicht inserted");

      try
      {
        string sql = "DELETE FROM UserPermissions WHERE UserId=@userid AND PermissionId=@permissionid AND ClientId=@clientid;";
        sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          var parameter = Database.GetDbParameter("userid", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("permissionid", permissionId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("clientid", clientId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          cmd.ExecuteNonQueryWithRetry();
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    public void ProhibitUserPermission(Permissions permission, User user)
    {
      // The permission id is looked up before the null and Id checks in the int overload run, so a
      // null user still triggers the lookup first.
      var permissionLoginRepository = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", UnitOfWork));

      int permissionId = permissionLoginRepository.GetPermissionId(permission);
      ProhibitUserPermission(permissionId, user);
    }

    public void ProhibitUserClientPermission(Permissions permission, User user, int clientId)
    {
      // Same resolution as above, then the client-scoped delete.
      var permissionLoginRepository = IoC_Kernel.Kernel.Instance.Get<IPermissionLoginRepository>(new Ninject.Parameters.ConstructorArgument("unitOfWork", UnitOfWork));

      int permissionId = permissionLoginRepository.GetPermissionId(permission);
      ProhibitUserPermission(permissionId, user, clientId);
    }

    public void UpdateUser(User user)
    {
      if (user == null)
        throw new ArgumentNullException("user");

      // Requires a saved user; an Id of zero or below throws InvalidOperationException before any
      // SQL is built.
      if (user.Id <= 0)
        throw new InvalidOperationException("id");

      // Overwrites all five columns from the object, so every field is written whether or not the
      // caller changed it.
      var sql = "UPDATE Users SET Name=@name,Password=@password, IsEnc=@isenc, IsActive=@IsActive, IsDeleted=@IsDeleted WHERE Id=@id;";
      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          var parameter = Database.GetDbParameter("id", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          // Name follows the same empty-to-NULL rule as InsertUser, while Password below is bound
          // as given without that conversion.
          object value = !string.IsNullOrEmpty(user.Name) ? user.Name : Convert.DBNull;
          parameter = Database.GetDbParameter("name", value, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("password", user.Password, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          //Hier muss geprüft werden, ob der User ein verschlüsseltes Passwort gehabt hat..
          value = (!string.IsNullOrEmpty(user.Password) && user.Password.Length > 15) ? 1 : 0;
          // Same 15-character rule as InsertUser, written as its negation so both methods agree:
          // longer than 15 gives 1, anything else gives 0.
          parameter = Database.GetDbParameter("isenc", value, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("IsActive", user.IsActive, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("IsDeleted", user.IsDeleted, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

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
    /// Returns all stored names, trimmed at the end; with the default argument the deleted rows are
    /// filtered out.
    /// </summary>
    public List<string> GetAllUserNames(bool onlyActiveAndNotDeleted = true)
    {
      var sql = "SELECT Name FROM Users";
      if (onlyActiveAndNotDeleted)
      {
        // The filter tests IsDeleted alone and counts NULL as not deleted; IsActive is not part of
        // it, so inactive users still appear.
        sql += " WHERE (IsDeleted = 0 OR IsDeleted IS NULL)";
      }

      var result = new List<string>();

      sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            // TrimEnd strips trailing padding such as that of fixed-length char columns; a NULL
            // name becomes an empty string through DBNull's text.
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

    [Obsolete("Tabelle UserPermissions wurde mit der 4.12er entfernt")]
    public List<int> GetClientPermissions(int userId, int clientId)
    {
      // Collects the permission ids stored for one user and client pair, in the order the reader
      // returns them.
      List<int> list = new List<int>();
      string query = "Select PermissionId from UserPermissions where UserID=@userId and ClientID=@clientId";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
      try
      {
        System.Data.Common.DbParameter parameter = null;
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          parameter = Database.GetDbParameter("userId", userId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            while (reader.Read())
            {
              int temp;
              // A value that does not parse as int, including NULL whose text is empty, is added
              // as 0 rather than skipped.
              int.TryParse((reader["PermissionId"]).ToString(), out temp);
              list.Add(temp);
            }
          }
        }
        return list;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw ex;
      }

    }

    /// <summary>
    /// Reads the Password column for a name; with no match it returns an empty string, and with
    /// several matches the last row read wins.
    /// </summary>
    public string GetStoredPassword(string userName)
    {
      string query = "Select Password from Users where Name=@userName;";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          IDataParameter parameter = Database.GetDbParameter("userName", userName, DBConnection.Connection);
          cmd.Parameters.Add(parameter);
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            string password = "";
            while (reader.Read())
            {
              password = reader["Password"].ToString();
            }
            return password;
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;

      }

    }

    public User GetUser(int userId)
    {
      // Returns the user with this id, or null when no row matches.
      string query = "Select * From Users where Id=@id;";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          var parameter = Database.GetDbParameter("id", userId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            User user = GetUser(reader);
            return user;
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
    /// Maps only the first row and returns it without reading further; an empty result gives null.
    /// The extender wraps the same reader, so each reader.Read() advances what the extender
    /// exposes.
    /// </summary>
    private User GetUser(IDataReader reader)
    {
      var extenderReader = new IDataReaderExtender(reader, true);

      while (reader.Read())
      {
        User user = CreateUserFromReader(extenderReader);
        return user;
      }
      return null;
    }

    /// <exception cref="System.Security.SecurityException">Falscher Benutzername oder falsches Passwort.</exception>
    /// <seealso cref="GetUser(string)"/>
    public User GetUser(string userName, string password, bool silent)
    {
      // Looks the user up by name alone; the first matching row is returned as soon as it is
      // found.
      string query = "SELECT * FROM Users WHERE Name=@name;";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          var parameter = Database.GetDbParameter("name", userName, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            User user = GetUser(reader);
            if (user != null) return user;
          }

          // With no match, a silent caller gets null; otherwise a SecurityException is thrown,
          // which the catch below logs as a warning and rethrows.
          if (silent) return null;

          throw new System.Security.SecurityException("Falscher Benutzername oder falsches Passwort.");
        }
      }
      catch (Exception ex)
      {
        _log.Warn(ex);
        throw;
      }
    }

    private User CreateUserFromReader(IDataReaderExtender reader)
    {
      User user = new User();

      // The Id must be present and numeric: a NULL Id has empty text, so Int32.Parse throws
      // FormatException.
      user.Id = Int32.Parse(reader["Id"].ToString());
      // Name and Password are trimmed at the end, and NULL maps to null.
      user.Name = reader["Name"] != null && reader["Name"].GetType() != typeof(DBNull) ? reader["Name"].ToString().TrimEnd() : null;
      user.Password = reader["Password"] != null && reader["Password"].GetType() != typeof(DBNull) ? reader["Password"].ToString().TrimEnd() : null;
      // Keeps a copy of the value as loaded from the database alongside Password.
      user.PasswordInDatabase = user.Password;
      var isActiveValueObj = reader["IsActive"];
      // IsActive defaults to true when the value is null or DBNull, and IsDeleted below defaults
      // to false. Otherwise the value's text goes through Convert.ToBoolean, which accepts only
      // "True" or "False" in any case, so a value read as bool works while text such as "1" throws
      // FormatException.
      user.IsActive = isActiveValueObj == null || isActiveValueObj == DBNull.Value || Convert.ToBoolean(isActiveValueObj.ToString());
      var isDeletedValueObj = reader["IsDeleted"];
      user.IsDeleted = isDeletedValueObj != null && isDeletedValueObj != DBNull.Value && Convert.ToBoolean(isDeletedValueObj.ToString());

      return user;
    }

    public List<User> GetAllUsers()
    {
      string query = "SELECT * FROM Users;";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            // The helper returns a list in every case, empty when the table has no rows.
            List<User> list = GetAllUsers(reader);
            if (list != null) return list;
          }
          throw new System.Exception("Fehler beim Laden der User aus der Datenbank");
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    private List<User> GetAllUsers(IDataReader reader)
    {
      // Maps every row in reader order, through the same extender wrapping used by the single-user
      // helper.
      var extenderReader = new IDataReaderExtender(reader, true);
      List<User> list = new List<User>();

      while (reader.Read())
      {
        User user = CreateUserFromReader(extenderReader);
        list.Add(user);
      }
      return list;
    }




    public List<Permissions> GetPermissionsForUser(User user)
    {
      List<Permissions> list = new List<Permissions>();
      return list;
    }

    public List<Permissions> GetPermissionsForUser(int userId)
    {
      List<Permissions> list = new List<Permissions>();
      return list;
    }


    public List<int> GetGroupsForUser(int userId)
    {
      List<int> list = new List<int>();
      // Returns the group ids of a user from GroupMembership; values that fail to parse are added
      // as 0, as in GetClientPermissions.
      string query = "Select GroupId from GroupMembership where UserId=@userId";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);
      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          var parameter = Database.GetDbParameter("userId", userId, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            while (reader.Read())
            {
              int temp;
              int.TryParse((reader["GroupId"]).ToString(), out temp);
              list.Add(temp);
            }
          }
        }
        return list;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Fills the given user's groups instead of returning them; user must not be null, since
    /// user.Id is read to bind the query.
    /// </summary>
    public void GetGroupsForUser(User user)
    {
      string query = "Select * From GroupMembership where UserId=@id;";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          var parameter = Database.GetDbParameter("id", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          using (IDataReader reader = cmd.ExecuteReaderWithRetry())
          {
            GetGroupsForUser(reader, user);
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
    /// Consumes the whole reader, so it must be positioned before its first row. Each GroupId is
    /// passed to UnsaveAddGroup, and a value that fails to parse is passed as 0.
    /// </summary>
    public void GetGroupsForUser(IDataReader reader, User user)
    {
      while (reader.Read())
      {
        int groupID;
        int.TryParse((reader["GroupId"]).ToString(), out groupID);
        user.UnsaveAddGroup(groupID);
      }
    }

    /// <summary>
    /// Requires a saved user, checked the same way as in DeleteUser.
    /// </summary>
    public void SetUserNull_FieldTableFiles(User user)
    {
      if (user == null)
        throw new ArgumentNullException("User nicht definiert");

      if (user.Id <= 0)
        throw new ArgumentNullException("User hat keine Id");

      try
      {
        // Sets UserId to NULL in every Fieldtable_Files row that points at the user, writing NULL
        // through a parameter bound to Convert.DBNull.
        string sql = "UPDATE Fieldtable_Files SET UserId=@DBNull WHERE UserId=@userid;";
        sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
        using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
        {
          var parameter = Database.GetDbParameter("userid", user.Id, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          parameter = Database.GetDbParameter("DBNull", Convert.DBNull, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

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
    /// Name lookup without the credential handling: it returns null when no user has that name.
    /// Unlike the other reads, it runs the command with plain ExecuteReader rather than
    /// ExecuteReaderWithRetry.
    /// </summary>
    public User GetUser(string userName)
    {
      string query = "Select * From Users where Name=@name;";
      query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

      try
      {
        using (IDbCommand cmd = Statics.GetCommand(query, DBConnection))
        {
          var parameter = Database.GetDbParameter("name", userName, DBConnection.Connection);
          cmd.Parameters.Add(parameter);

          using (IDataReader reader = cmd.ExecuteReader())
          {
            User user = GetUser(reader);
            return user;
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }
  }
}
