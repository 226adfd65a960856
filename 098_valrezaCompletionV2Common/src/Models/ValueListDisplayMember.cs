/*
 * An obsolete flags enum that selects parts of a value list entry. Values combine bitwise, so
 * KeyAndSearchWords equals Key plus Text, which is 5.
 */
using System;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.CompletionV2.Common.Models
{
    [Flags]
    [Obsolete("Use ValueListColumnDescription")]
    public enum ValueListDisplayMember
    {
        Nothing = 0,
        Key = 1,
        Value = 2,
        Text = 4,
        Synonyms = 8,
        KeyAndSearchWords = Key | Text,
    }

}
