/*
 * Delegate types for doctype control selection and DMS system checked changes.
 */
using System;

using valreza.Learning.Domain.ValueObjects.Files;
using valreza.AF.Common.PageOcr;

namespace valreza.LearningTool.UI
{
    public delegate void DoctypeControlSelectedEventHandler(object sender, EventArgs e);

    public delegate void DmsSystemCheckedChangedEventHandler(object sender, DmsSystemChackedChangedEventArgs e);
}
