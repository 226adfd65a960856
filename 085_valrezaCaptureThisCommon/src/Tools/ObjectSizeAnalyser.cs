/*
 * Walks an object graph by reflection and reports the serialized size of each object it reaches,
 * largest first. RunAnalyze resets the run state, then MeasureCore recurses through public
 * instance fields and properties, entering the elements of any enumerable value, and GetObjectSize
 * measures each selected object with BinaryFormatter. The visited set and depth counter are
 * instance fields, shared by every recursive call of one run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Looking for Results to Analyze
    /// </summary>
    public class ObjectSizeAnalyser
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ObjectSizeAnalyser));
        private readonly List<SizeEntry> _data = new List<SizeEntry>();
        /// <summary>
        /// Compares by reference, so each instance is walked once even when distinct objects are
        /// Equal, and reference cycles end here.
        /// </summary>
        private readonly HashSet<object> _visited = new HashSet<object>( new ReferenceComparer() );
        /// <summary>
        /// Current recursion depth, raised on entering an object's members and lowered on leaving
        /// them.
        /// </summary>
        private long _currentLevel;

        /// <summary>
        /// Empty means every type is measured; otherwise only exact type matches are, not
        /// subclasses.
        /// </summary>
        private readonly List<Type> _typesToMeasure = new List<Type>();

        /// <summary>
        /// Values of these exact types are neither measured nor walked into; a Nullable&lt;int&gt;
        /// or an enum type does not match.
        /// </summary>
        private readonly Type[] _typesToIgnore =
            {
            typeof (bool),
            typeof (byte),
            typeof (byte[]),
            typeof (string),
            typeof (Int16),
            typeof (Int32),
            typeof (Int64),
            typeof (decimal),
            typeof (double),
            typeof (Guid),
            typeof (DateTime)
            };

        /// <summary>
        /// Clears the previous run's state, so one instance can be reused; a null mainObj throws at
        /// GetType in MeasureCore. Entries are sorted by size and at most 100 are written under an
        /// 80-character '#' rule, both to the console and to the returned string.
        /// </summary>
        public string RunAnalyze( object mainObj, params Type[] typeToCheck )
        {
            _data.Clear();
            _visited.Clear();
            _typesToMeasure.Clear();
            _typesToMeasure.AddRange( typeToCheck );

            // ---------------------------------------------------------------- //
            MeasureCore( mainObj );

            // Show number of objects per type
            var result = from a in _data
                    orderby a.Size descending
                    select a;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine( "".PadLeft( 80, '#' ) );
            sb.AppendLine();
            var limit = 100; // limiter for console output
            foreach ( SizeEntry entry in result )
            {
                sb.AppendLine( entry.ToString() );
                limit--;
                if ( limit <= 0 ) break;
            }

            var summary = sb.ToString();
            Console.WriteLine( summary );

            return summary;
        }


        private void MeasureCore( object mainObj )
        {
            var type = mainObj.GetType();

            if ( _typesToIgnore.Contains( type ) ) return;

            // Each object instance is measured and walked only once per run.
            if ( !_visited.Add( mainObj ) ) return;

            // Selekt specific Types
            if ( !_typesToMeasure.Any() || _typesToMeasure.Contains( type ) )
            {
                var entry = new SizeEntry( type.Name, mainObj );
                // If serialization throws, the exception leaves this call before the depth counter
                // is raised; for a nested object the parent's catch logs it and moves on to the
                // next member, for the root object it escapes RunAnalyze.
                entry.Size = GetObjectSize( mainObj );
                _data.Add( entry );

                _log.InfoFormat( "Found Type: {0} ({1})", type, entry );
            }

            // Depth counter guards against runaway recursion; shared or cyclic references are
            // skipped by the visited set once they have been reached.
            _currentLevel++;

            // With the root at depth 1, the 101st nested level stops here: that object has already
            // been measured but its members are not walked.
            if ( _currentLevel > 100 )
            {
                _log.WarnFormat( "Reached Level {0}", _currentLevel );
                _currentLevel--;
                return; // Abbruch
            }

            var fields = type.GetFields( BindingFlags.Public | BindingFlags.Instance );

            foreach ( var fieldInfo in fields )
            {
                if ( _typesToIgnore.Contains( fieldInfo.FieldType ) ) continue;

                try
                {
                    // Skip Arrays. They've FieldType.HasElementType = true
                    if ( fieldInfo.FieldType.IsArray ) continue;

                    var subObj = fieldInfo.GetValue( mainObj );
                    if ( subObj != null )
                    {
                        // An enumerable value is not measured itself; only its non-null elements
                        // are passed on, so a List<Foo> field yields one entry per Foo.
                        var enumerable = subObj as IEnumerable;
                        if ( enumerable != null )
                        {
                            foreach ( var o in enumerable )
                            {
                                if ( o != null )
                                {
                                    // A collection that directly contains its owner is
                                    // skipped; longer cycles are stopped by the visited set.
                                    if ( mainObj == o ) continue;
                                    MeasureCore( o ); // Recursive Call
                                }
                            }
                        }
                        else MeasureCore( subObj ); // Recursive Call
                    }
                }
                catch ( Exception exp )
                {
                    _log.ErrorFormat( "{0}", exp.ToString() );
                }
            }

            var propertyInfos = type.GetProperties( BindingFlags.Public | BindingFlags.Instance );

            foreach ( var propertyInfo in propertyInfos )
            {
                if ( _typesToIgnore.Contains( propertyInfo.PropertyType ) ) continue;

                try
                {
                    // Skip Arrays. They've FieldType.HasElementType = true
                    if ( propertyInfo.PropertyType.IsArray ) continue;

                    // has index parameter
                    if ( propertyInfo.Name == "Item" ) continue;

                    // Property getters run here, so a getter that throws is logged by the catch
                    // and only that property is skipped.
                    var subObj = propertyInfo.GetValue( mainObj, null );
                    if ( subObj != null )
                    {
                        var enumerable = subObj as IEnumerable;
                        if ( enumerable != null )
                        {
                            foreach ( var o in enumerable )
                            {
                                if ( o != null )
                                {
                                    if ( mainObj == o ) continue;
                                    MeasureCore( o ); // Recursive Call
                                }
                            }
                        }
                        else MeasureCore( subObj ); // Recursive Call
                    }
                }
                catch ( Exception exp )
                {
                    _log.ErrorFormat( "{0}", exp.ToString() );
                }
            }

            // Balances the increment above on the normal path; the early return at the depth limit
            // lowers it itself.
            _currentLevel--;
        }


        /// <summary>
        /// Returns the size of an object in bytes
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static int GetObjectSize( object obj )
        {
            _log.InfoFormat( "Measure Size of {0}", obj );
            // Serialize and retrive the size of an object in byte
            var fmt = new BinaryFormatter();
            // The size is the length of the BinaryFormatter stream, which holds type metadata and
            // every object reachable from obj, so a parent's size also counts its children.
            using ( var dataStream = new MemoryStream() )
            {
                fmt.Serialize( dataStream, obj );
                var buffer = dataStream.ToArray();
                return buffer.Length;
            }
        }

        /// <summary>
        /// RuntimeHelpers.GetHashCode ignores any overridden GetHashCode, keeping hashing
        /// consistent with ReferenceEquals.
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals( object x, object y )
            {
                return ReferenceEquals( x, y );
            }

            public int GetHashCode( object obj )
            {
                return RuntimeHelpers.GetHashCode( obj );
            }
        }

        /// <summary>
        /// One result row; ToString prints Value through that object's own ToString.
        /// </summary>
        private class SizeEntry
        {
            public SizeEntry( string name, object value )
            {
                this.Name = name;
                this.Value = value;
            }

            public string Name { get; set; }
            public object Value { get; set; }
            public int Size { get; set; }

            public override string ToString()
            {
                return string.Format( "Name: {0}, Value: {1}, Size: {2} Byte", Name, Value, Size );
            }
        }
    }
}
