/*
 * Declares a callback type that receives a list of string identifiers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace valreza.Completion.DocumentMonitor.Controls
{
    internal delegate void DropdownActionFunc(List<String> ids);
}
