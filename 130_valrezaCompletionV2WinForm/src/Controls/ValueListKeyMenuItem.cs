/*
 * A WPF menu item that carries a value-list key alongside its normal menu behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class ValueListKeyMenuItem : MenuItem
	{
        public string ValueListKey { get; set; }
    }   
}
