/*
 * Level a field applies to; the explicit numbers keep serialized values stable.
 */
using System;

namespace valreza.SplitThis.Configuration
{
    [Serializable()]
	public enum FieldValidity 
    {
        Batch = 0, Document = 1, Page = 2, None = 3
    };
}
