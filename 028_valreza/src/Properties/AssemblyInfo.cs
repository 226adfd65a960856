// The program's version: the version updater (046) compares the database with it and brings the database up to it.
[assembly: System.Reflection.AssemblyFileVersion("5.0.13.0")]
