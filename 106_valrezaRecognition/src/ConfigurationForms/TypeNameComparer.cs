/*
 * Orders Type objects by their simple Name, ignoring case through CaseInsensitiveComparer.
 * Namespaces are not compared, so same-named types count as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace valreza.Recognition.ConfigurationForms
{
    internal class TypeNameComparer : IComparer<Type>
    {
        private CaseInsensitiveComparer cx = new CaseInsensitiveComparer();

        public int Compare(Type x, Type y)
        {
            return cx.Compare(x.Name, y.Name);
        }
    }
}
