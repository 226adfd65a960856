/*
 * Reads the training data for a supplier acting as sender and exports a sender's training, with
 * its documents and group children, to a directory through a workflow document manager. It also
 * imports sender training and reports counts as ITrainingDataImportStatistics.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    public interface ITrainingDataService : IService
    {
        TrainingData GetTrainingData(Supplier sender);

        void ExportSenderTraining(string outputDirectory,
                                  Supplier sender,
                                  IEnumerable<Document> documentsForSender,
                                  IDocumentManager documentManager,
                                  List<Supplier> groupChildren);

        ITrainingDataImportStatistics ImportSenderTraining(SenderTrainingData senderTrainingData);
    }
}
