/*
 * Copies workflow values already prepared in the container into steps one to four, without running
 * checks or reading reviewer settings. Each override fetches the container's entry for its step
 * number, passes it to the base class's FillStep overload and returns that call's result. Any
 * assignee, date or state a step ends up with therefore comes from what was placed in
 * doc.WorkflowSteps beforehand.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.Workflow
{
    [Programmability("Nur Werte aus JalretorTransactionContainer schreiben", 999999)]
    public class SimpleJalretorWorkflowSteps : JalretorWorkflowStateSetterBase
    {
        protected override bool SetFirstStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep,
                                             string userForAutomaticStateChanges, bool previusStepFinished)
        {
            // Uses Get rather than the GetOrCreate used by the other setters, so handling of a
            // missing entry rests with Get and FillStep.
            WorkflowStepValues stepValues = doc.WorkflowSteps.Get(1);
            return FillStep(profile, workflowStep, stepValues);
        }

        protected override bool SetSecondStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep,
                                              string userForAutomaticStateChanges, bool previusStepFinished)
        {
            WorkflowStepValues stepValues = doc.WorkflowSteps.Get(2);
            return FillStep(profile, workflowStep, stepValues);
        }
        protected override bool SetThirdStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep,
                                             string userForAutomaticStateChanges, bool previusStepFinished)
        {
            WorkflowStepValues stepValues = doc.WorkflowSteps.Get(3);
            return FillStep(profile, workflowStep, stepValues);
        }
        protected override bool SetFourthStep(Profile profile, JalretorTransactionContainer doc, WorkflowStep workflowStep,
                                              string userForAutomaticStateChanges, bool previusStepFinished)
        {
            WorkflowStepValues stepValues = doc.WorkflowSteps.Get(4);
            return FillStep(profile, workflowStep, stepValues);
        }
    }
}
