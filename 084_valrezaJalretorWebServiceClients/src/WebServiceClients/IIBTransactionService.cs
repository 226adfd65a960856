/*
 * Loads one transaction by key through TransactionService.LoadIIB and prints it to the console.
 * The output is an 80-dash separator, the object itself via ObjectPrinter, its workflow template,
 * each workflow and workflow step, and selected fields of each account assignment. Any exception
 * from the call or the printing is logged and turns into a null result. So null means either a
 * failed call or no transaction returned.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorTransaction;
using valreza.Jalretor.WebServiceClients.Tools;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class IIBTransactionService
    {
        /// <summary>
        /// Records exceptions thrown while loading or printing the transaction.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(IIBTransactionService));

        public IIBTransaction LoadByKey(string sessionId, string key)
        {
            using (var service = new TransactionService().CorrectURL())
            {
                try
                {
                    // Makes a single attempt without RetryLogic, and passes null where the other
                    // clients pass a field selection.
                    var loadedTransaction = service.LoadIIB(sessionId, key, 0, null, out var messages);

                    // A null result skips all printing and is returned as is.
                    if (loadedTransaction != null)
                    {
                        Console.WriteLine(string.Empty.PadRight(80, '-'));
                        ObjectPrinter.Print(loadedTransaction);

                        Console.WriteLine("WorkflowTemplate: {0}", loadedTransaction.WorkflowTemplate);
                        // WorkflowTab, WorkflowStepTab and AccountAssignmentTab may be null;
                        // a null array is treated as empty.
                        for (var i = 0; i < (loadedTransaction.WorkflowTab?.Length ?? 0); i++)
                        {
                            var workflow = loadedTransaction.WorkflowTab[i];
                            ObjectPrinter.Print(workflow);
                        }

                        for (var i = 0; i < (loadedTransaction.WorkflowStepTab?.Length ?? 0); i++)
                        {
                            var workflowStep = loadedTransaction.WorkflowStepTab[i];
                            ObjectPrinter.Print(workflowStep);
                        }

                        for (var i = 0; i < (loadedTransaction.AccountAssignmentTab?.Length ?? 0); i++)
                        {
                            var accAss = loadedTransaction.AccountAssignmentTab[i];
                            // Account assignments are printed field by field rather than through
                            // ObjectPrinter, so only these seven values appear.
                            Console.WriteLine("Key : {0}", accAss.Key);
                            Console.WriteLine("AccountNo : {0}", accAss.AccountNo);
                            Console.WriteLine("Debit : {0}", accAss.Debit);
                            Console.WriteLine("Credit : {0}", accAss.Credit);
                            Console.WriteLine("Comment1 : {0}", accAss.Comment1);
                            Console.WriteLine("Comment2 : {0}", accAss.Comment2);
                            Console.WriteLine("Comment3 : {0}", accAss.Comment3);
                        }
                    }

                    return loadedTransaction;
                }
                catch (Exception e)
                {
                    // Returning null after logging means no exception from this method reaches the
                    // caller.
                    _log.Error(e);
                    return null;
                }
            }
        }
    }
}
