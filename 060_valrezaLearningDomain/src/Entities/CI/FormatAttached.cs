using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class FormatAttached
    {
    }
}
