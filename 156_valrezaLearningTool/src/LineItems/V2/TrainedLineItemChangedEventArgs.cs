/*
 * Event-arguments type for a trained line-item change, carrying no data.
 */
using System;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.LearningTool.LineItems.V2
{
    public class TrainedLineItemChangedEventArgs : EventArgs
    {
    }
}
