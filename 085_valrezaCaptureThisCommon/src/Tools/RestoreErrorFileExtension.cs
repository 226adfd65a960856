/*
 * Renames files ending in '.err' in a folder, and optionally in all subfolders, by removing that
 * ending, for example 'scan.pdf.err' to 'scan.pdf'. Failures go to the console only in interactive
 * sessions and are otherwise swallowed; one file failing doesn't stop the rest.
 */
using System;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
  public class RestoreErrorFileExtension
  {
    public void CheckFiles( string path, bool searchSubDirectories = false )
    {
      try
      {
        var errExtension = ".err";

        if ( Directory.Exists( path ) )
        {
          SearchOption option = SearchOption.TopDirectoryOnly;

          if ( searchSubDirectories )
            option = SearchOption.AllDirectories;

          var files = Directory.GetFiles( path, "*" + errExtension, option);

          foreach ( string file in files )
          {
            RestoreFile( file, errExtension );
          }
        }
        else
        {
          if ( Environment.UserInteractive )
          {
            Console.WriteLine( "Der angegebene Pfad '{0}' existiert nicht.", path );
          }
        }
      }
      catch ( Exception ex )
      {
        if ( Environment.UserInteractive )
        {
          Console.WriteLine( "Fehlschlag: {0}", ex );
        }
      }
    }

    private void RestoreFile( string fileName, string errExtension )
    {
      // Directory.GetFiles with a three-letter extension pattern also matches longer extensions
      // such as '.errx'; this check skips them.
      if ( fileName.EndsWith( errExtension ) )
      {
        try
        {
          string replace = fileName.Substring( 0, fileName.Length - errExtension.Length );
          if ( Environment.UserInteractive )
          {
            Console.WriteLine( replace );
          }

          // File.Move throws when the target name already exists; the catch reports it and the
          // .err file stays in place.
          File.Move( fileName, replace );
        }
        catch ( Exception ex )
        {
          if ( Environment.UserInteractive )
          {
            Console.WriteLine( "Fehlschlag: {0}", ex );
          }
        }
      }
    }
  }
}
