/*
 * Empty serializable abstract base class from which both feature extractors derive.
 */
using System;

namespace valreza.DocumentClassifier
{
    [Serializable]
    public abstract class ClassificationBase
    {
        public ClassificationBase() { }
    }
}
