/*
 * Carries a deleted trained line item together with a learning file to event handlers. Both values
 * can also be replaced through the setters after construction.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.LearningTool.LineItems
{
  public class TrainedLineItemsDeletedEventArgs : EventArgs
  {
    private TrainedLineItem lineItem;
    public TrainedLineItem LineItem
    {
      get { return lineItem; }
      set { lineItem = value; }
    }

    private LearningFile learningFile;
    public LearningFile LearningFile
    {
      get { return learningFile; }
      set { learningFile = value; }
    }

    /// <summary>
    /// Stores both arguments as given, without null checks.
    /// </summary>
    public TrainedLineItemsDeletedEventArgs(TrainedLineItem lineItem, LearningFile file)
    {
      this.lineItem = lineItem;
      this.learningFile = file;
    }
  }
}
