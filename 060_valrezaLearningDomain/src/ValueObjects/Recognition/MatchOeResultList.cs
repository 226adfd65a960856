using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Generic list of type Match Oe Result
    /// </summary>
    public class MatchOeResultList : List<MatchOeResult>
    {
    }
}
