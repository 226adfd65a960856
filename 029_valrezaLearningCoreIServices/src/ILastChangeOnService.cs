using valreza.AF.Core.Services;
using System;

namespace valreza.Learning.Core.IServices
{
  /// <summary>
  /// Reports when data last changed, so callers can tell whether their caches need reloading.
  /// </summary>
  public interface ILastChangeOnService : IService
  {
    DateTime GetLastChangeOn(); 
    /// <summary>
    /// GetLastChangeOn() takes no table name, while this overload takes one.
    /// </summary>
    DateTime GetLastChangeOn(string tableName);
    /// <summary>
    /// Gets the total row count of the dboChange table
    /// </summary>
    /// <param name="tableName">argument is not used so returns the total count</param>
    int GetRowCountOf(string tableName);
  }
}
