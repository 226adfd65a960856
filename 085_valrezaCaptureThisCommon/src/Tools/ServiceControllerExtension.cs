/*
 * Helpers for Windows services: the executable path is read from the registry or from the WMI
 * Win32_Service object, the account from WMI, and lists of ServiceController objects are filtered
 * by name, ordered for stopping, and stopped or started as a batch. The path, user and
 * current-service lookups log failures and return "N/A" or null, and the batch operations log each
 * failing service and go on with the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using Microsoft.Win32;

namespace valreza.CaptureThis.Common.Tools
{
  public static class ServiceControllerExtension
  {
    private static readonly ILog _log;

    static ServiceControllerExtension()
    {
      _log = LogManager.GetLogger( typeof( ServiceControllerExtension ) );
    }

    public static string GetImagePath( this ServiceController service )
    {
      // Registry.GetValue gives null when the key is missing and the empty default when the value
      // is, so both cases end as an empty string.
      string imagePath = Registry.GetValue( "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + service.ServiceName, "ImagePath", string.Empty )?.ToString() ?? "";
      return imagePath;
    }

    /// <summary>
    /// Gets the path for the Service
    /// </summary>
    /// <param name="service"></param>
    /// <returns></returns>
    public static string GetPathForServiceName( this ServiceController service )
    {
      try
      {
        ManagementObject wmiService = GetManagementObjectForServiceName( service );

        string path = wmiService["PathName"].ToString();
        // When the command line contains 'passw' in any case, everything from the first '.exe' on
        // is cut, e.g. 'C:\Svc\app.exe /password x' becomes 'C:\Svc\app'; with no '.exe' Substring
        // throws and the result is "N/A".
        if ( path.ToLower().Contains( "passw" ) )
        {
          int index = path.IndexOf( ".exe" );
          path = path.Substring( 0, index );
        }

        return path;
      }
      catch ( Exception ex )
      {
        _log.Error( ex );

        return "N/A";
      }
    }

    /// <summary>
    /// Gets the ManagementObject of the Service for a specific Service
    /// </summary>
    /// <param name="service"></param>
    /// <returns></returns>
    private static ManagementObject GetManagementObjectForServiceName( ServiceController service )
    {
      ManagementObject wmiService = new ManagementObject( "Win32_Service.Name='" + service.ServiceName + "'" );
      // Get loads the object's properties and throws when no service has that name, which the
      // callers catch.
      wmiService.Get();
      return wmiService;
    }

    /// <summary>
    /// Gets the user for a specific Service
    /// </summary>
    /// <param name="service"></param>
    /// <returns></returns>
    public static string GetUserForServiceName( this ServiceController service )
    {
      try
      {
        ManagementObject wmiService = GetManagementObjectForServiceName( service );

        string user = (wmiService["startname"]).ToString();
        return user;
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
        
        return "N/A";
      }
    }

    /// <summary>
    /// Tries to find the service that holds this process
    /// </summary>
    /// <returns></returns>
    public static ServiceController GetCurrentService()
    {
      try
      {
        ServiceController[] services = ServiceController.GetServices();
        foreach ( var service in services )
        {
          var imagePath = service.GetImagePath();
          // Returns the first service whose image path contains
          // EnvironmentTools.ApplicationFileName as a case-sensitive substring, or null when none
          // matches or enumeration fails.
          if ( imagePath.Contains( EnvironmentTools.ApplicationFileName ) )
            return service;
        }
        return null;
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
        return null;
      }
    }

    /// <summary>
    /// Moves services whose display or service name contains a prio entry, ignoring case, to the
    /// front in prio order and appends the rest in their original order; reverse walks prio
    /// backwards. Example: [App-DB, App-Web, Other] with prio ("web", "db") gives [App-Web, App-DB,
    /// Other]. Matched services are removed from the passed list, which keeps only the unmatched
    /// ones.
    /// </summary>
    public static IList<ServiceController> SortByStopOrder( IList<ServiceController> services, bool reverse = false, params string[] prio )
    {
      try
      {
        List<ServiceController> sortedServices = new List<ServiceController>( services.Count );

        string[] stopOrder;
        if (reverse)
        {
          stopOrder = Enumerable.Reverse(prio).ToArray();
        }
        else
        {
          stopOrder = prio;
        }

        foreach ( string serviceName in stopOrder )
        {
          try
          {
            var upperName = serviceName.ToUpper();
            var importantServices = services.Where( x => x.DisplayName.ToUpper().Contains( upperName ) || x.ServiceName.ToUpper().Contains( upperName ) ).ToList();
            sortedServices.AddRange( importantServices );
            // Removal keeps a service that matches two prio names from being added twice; earlier
            // matches are already gone, so Remove ignores them.
            foreach ( ServiceController importantService in sortedServices )
            {
              services.Remove( importantService );
            }
          }
          catch ( Exception ex )
          {
            _log.Error( ex );
          }
        }
        sortedServices.AddRange( services );
        return sortedServices;
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
        return services;
      }
    }

    public static void StopAll( this IList<ServiceController> services )
    {
      foreach ( var service in services )
      {
        try
        {
          // Services already stopped are skipped; Stop only sends the request and doesn't wait for
          // the stopped state.
          if ( service.Status != ServiceControllerStatus.Stopped )
          {
            service.Stop();
          }
        }
        catch ( Exception ex )
        {
          _log.Error( ex );
        }
      }
    }

    public static void StartAll( this IList<ServiceController> services )
    {
      foreach ( var service in services )
      {
        try
        {
          if ( service.Status != ServiceControllerStatus.Running )
          {
            service.Start();
          }
        }
        catch ( Exception ex )
        {
          _log.Error( ex );
        }
      }
    }

    /// <summary>
    /// Gets the ServiceControllers
    /// </summary>
    /// <param name="nameToContain"></param>
    /// <param name="nameNotToContain"></param>
    /// <returns></returns>
    public static IList<ServiceController> GetServicesByName( string nameToContain, string nameNotToContain = null )
    {
      // Matching ignores case on service or display name; a non-blank nameNotToContain excludes a
      // service when either name contains it. A null nameToContain throws at ToUpper.
      nameToContain = nameToContain.ToUpper();
      nameNotToContain = nameNotToContain?.ToUpper();
      var services = ServiceController.GetServices().Where( x => ( x.ServiceName.ToUpper().Contains( nameToContain ) || x.DisplayName.ToUpper().Contains( nameToContain ) ) &&
                                                            ( String.IsNullOrWhiteSpace( nameNotToContain ) || ( !x.ServiceName.ToUpper().Contains( nameNotToContain ) && !x.DisplayName.ToUpper().Contains( nameNotToContain ) ) )
      ).ToList();
      return services;
    }
  }
}
