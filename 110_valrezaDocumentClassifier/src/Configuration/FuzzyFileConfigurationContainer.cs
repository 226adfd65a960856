/*
 * Serializable class with a public parameterless constructor and no fields or other members.
 */
using valreza.DocumentClassifier.Data;
using valreza.DocumentClassifier.UnsupervisedLearning;
using System;

namespace valreza.DocumentClassifier.Configuration
{
    [Serializable()]
    public class FuzzyFileConfigurationContainer
    {
       
        public FuzzyFileConfigurationContainer() { }       
    }
}
