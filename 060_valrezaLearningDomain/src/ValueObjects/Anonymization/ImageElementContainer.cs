/*
 * A list of ImageElement objects with no members of its own.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Anonymization
{
    public class ImageElementContainer: List<ImageElement>
    {
    }
}
