/*
 * Serializable class with only an empty constructor and no members.
 */
using System;

namespace valreza.CompletionV2.Common.Models
{
    [Serializable]
    public class ValueListItem
    {
        public ValueListItem()
        {
        }
    }
}
