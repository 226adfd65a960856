/*
 * Wraps one string list that callers can fill but never replace, since the property has no setter.
 */
using valreza.Data;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.DublicateChecker
{
    public class Dublette
    {
        private readonly List<string> _dubletten = new List<string>();
        public List<string> Dubletten
        {
            get { return _dubletten; }
        }
    }
}
