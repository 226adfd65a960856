using valreza.Learning.Core.IServices.Completion;

namespace valreza.CompletionV2.WinForm.Programmability;

/// <summary>
/// delegate for the keyboard press shortcut event
/// </summary>
public delegate void OnKeyPress(object sender, OnKeyPressEventArgs e);
