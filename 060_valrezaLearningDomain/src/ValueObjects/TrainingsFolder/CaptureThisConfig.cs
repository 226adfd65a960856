using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.TrainingsFolder
{
    /// <summary>
    /// The filter of a training folder, stored as XML with the folder.
    /// </summary>
    [Serializable]
    public class CaptureThisConfig
    {
        public DocumentBasedTrainingFolder TrainingFolder { get; set; }
    }

    /// <summary>
    /// A training folder made of single documents, given by their archive ids.
    /// </summary>
    [Serializable]
    public class DocumentBasedTrainingFolder
    {
        public List<string> DocumentIds { get; set; }
    }
}
