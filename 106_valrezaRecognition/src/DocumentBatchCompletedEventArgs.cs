/*
 * Event arguments that carry one LearingFileContainer, set in the constructor and read through the
 * Container property.
 */
using System;

using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.Recognition {
    public class DocumentBatchCompletedEventArgs : EventArgs {
        LearingFileContainer container;
        public LearingFileContainer Container => container;

        public DocumentBatchCompletedEventArgs(LearingFileContainer container) {
            this.container = container;
        }
    }
}
