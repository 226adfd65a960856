/*
 * Event arguments carrying one field name, which stays null until assigned.
 */
using System;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
    public class FieldAddedEventArgs : EventArgs
    {
        public string FieldName { get; set; }
    }
}
