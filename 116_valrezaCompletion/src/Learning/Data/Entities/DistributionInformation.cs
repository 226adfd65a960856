/*
 * Holds the post-distribution values of one document as plain string properties with no logic, so
 * the property names themselves are the contract: renaming one changes the internal field name
 * that a layout takes from it.
 */
namespace valreza.Learning.Data.Entities
{
    /// <summary>
    /// The post-distribution data of a document; the post-distribution layouts take the internal
    /// name of each field from it with nameof.
    /// </summary>
    public class DistributionInformation
    {
        /// <summary>
        /// Every property is a string that stays null until set, whatever kind of value the field
        /// holds.
        /// </summary>
        public string Project { get; set; }
        public string ReceiverName { get; set; }
        public string ReferencePerson { get; set; }
        public string SenderOfGoods { get; set; }
        public string SenderGLN { get; set; }
        public string ReceiverOfGoods { get; set; }
        public string ReceiverGLN { get; set; }
        public string ContactAtReceiver { get; set; }
        public string DepartmentAtReceiver { get; set; }
        public string WorkflowAccessGroup { get; set; }
        public string WorkflowStep1User { get; set; }
        public string WorkflowStep2User { get; set; }
        public string WorkflowStep3User { get; set; }
        /// <summary>
        /// The Jalretor step users are separate properties from WorkflowStep1User to
        /// WorkflowStep3User, so each gives its own field name.
        /// </summary>
        public string JalretorWorkflowStep1User { get; set; }
        public string JalretorWorkflowStep2User { get; set; }
        public string JalretorWorkflowStep3User { get; set; }
        public string AccountingArea { get; set; }
        public string ActivityNumber { get; set; }
        public string AreaCode { get; set; }
        public string ObjectNumber { get; set; }
        public string Owner { get; set; }
        public string RentalUnit { get; set; }
        public string Tenant { get; set; }
    }
}
