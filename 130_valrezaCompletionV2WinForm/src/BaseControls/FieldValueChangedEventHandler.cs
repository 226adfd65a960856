using System;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// the delegate type for the FieldValueChange event
/// </summary>
public delegate void FieldValueChangedEventHandler(Object sender, FieldValueChangedEventArgs e);
