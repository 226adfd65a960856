/*
 * Handler signature for IContactControl.ChooseContact, carrying ContactChoosenEventArgs.
 */
using System;

namespace valreza.CompletionV2.WinForm.Supplier;

public delegate void ChooseContactEventHandler(Object sender, ContactChoosenEventArgs e);
