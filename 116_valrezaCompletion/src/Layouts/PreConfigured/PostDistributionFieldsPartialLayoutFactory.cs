/*
 * Appends a fixed block of 23 distribution input fields to a panel the caller supplies, and gives
 * them consecutive jump indices counting up from the given start value. Each field is first
 * created with jumpIndex -1 and then receives its index through SetupJumpIndex, so the order of
 * the calls below is the order of the indices.
 */
using valreza.CompletionV2.Common.ConfiguredLayout;
using static valreza.Completion.Layouts.Configured.LayoutItemExtension;

namespace valreza.Completion.Layouts.PreConfigured
{
    /// <summary>
    /// The class holds no fields; every call works only on the panel it is handed.
    /// </summary>
    internal class PostDistributionFieldsPartialLayoutFactory
    {
        /// <summary>
        /// Adds to and returns the same distributionPanel instance. jumpIndex is passed by value,
        /// so the caller's variable does not advance; the next free index afterwards is the start
        /// value + 23. Example starting at 230: Project gets 230, DepartmentAtReceiver 238,
        /// WorkflowAccessGroup 239, JalretorWorkflowStep1User 243, AreaCode 246 and ActivityNumber
        /// 252.
        /// </summary>
        public static LayoutItem Create(LayoutItem distributionPanel, int jumpIndex)
        {
            // Each field is identified by the DistributionInformation property name taken through
            // nameof, so renaming a property updates the field name here at compile time.
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.Project), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReceiverName), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReferencePerson), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.SenderOfGoods), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.SenderGLN), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReceiverOfGoods), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ReceiverGLN), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ContactAtReceiver), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.DepartmentAtReceiver), jumpIndex: -1).SetupJumpIndex(jumpIndex++);

            // The access group and the three workflow step users take offsets +9 to +12 from the
            // start value.
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowAccessGroup), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowStep1User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowStep2User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.WorkflowStep3User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);

            // The three Jalretor step users follow at offsets +13 to +15.
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.JalretorWorkflowStep1User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.JalretorWorkflowStep2User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.JalretorWorkflowStep3User), jumpIndex: -1).SetupJumpIndex(jumpIndex++);

            // Seven accounting fields close the block at offsets +16 to +22. Inserting a field
            // anywhere above shifts the index of every field after it by one.
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.AreaCode), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ObjectNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.AccountingArea), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.RentalUnit), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.Tenant), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.Owner), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            distributionPanel.CreateInputField(nameof(Learning.Data.Entities.DistributionInformation.ActivityNumber), jumpIndex: -1).SetupJumpIndex(jumpIndex++);
            // The result is the argument itself; no new LayoutItem is created here.
            return distributionPanel;
        }
    }
}
