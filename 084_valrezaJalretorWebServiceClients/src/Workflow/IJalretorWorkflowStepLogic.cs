using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.Workflow
{
    /// <summary>
    /// Fills the approval-workflow steps of an IIB transaction; the profile list
    /// CustomJalretorWorkflowStepLogic names the types.
    /// </summary>
    public interface IJalretorWorkflowStepLogic
    {
        void SetSteps(JalretorSessionContainer session, Profile profile, IIBTransactionService transactionService, IIBTransaction data, JalretorTransactionContainer doc, WriteLog writeLog);
    }
}
