/*
 * List of Format entries filled once from the given sequence, which must not be null.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.CompletionV2.Common.Models
{
    public class FormatList : List<Format>
    {
        public FormatList(IEnumerable<Format> formats)
        {
            this.AddRange(formats);
        }
    }
}
