/*
 * Splits text on separators, by default space, comma and semicolon, keeping double-quoted parts
 * whole. Splitting on '"' puts quoted text at odd indexes: 'a, "b c";d' gives 'a, ', 'b c', ';d',
 * then 'a', 'b c', 'd'. No separators throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
  public class SplitQuotedText
  {
    public static IEnumerable<string> Split( string input )
    {
      var separators = new[] { ' ', ',', ';' };
      return Split( input, separators );
    }
    public static IEnumerable<string> Split( string input, params char[] separators )
    {
      if ( separators.Any() == false )
      {
        throw new ArgumentOutOfRangeException( @"separators" );
      }

      return input.Split( new[] { '\"' } )
          .Select( ( element, index ) => index % 2 == 0  // If even index
              ? element.Split( separators, StringSplitOptions.RemoveEmptyEntries )  // Split the item
              : new[] { element } )  // Keep the entire item
          .SelectMany( element => element ); // Flatten the array

    }
  }
}
