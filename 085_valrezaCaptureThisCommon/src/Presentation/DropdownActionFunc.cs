/*
 * Callback receiving a list of typed ids and a source string.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Presentation
{
    public delegate void DropdownActionFunc<T>(List<T> ids, string source);
}
