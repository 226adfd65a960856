/*
 * Sets the default approval-workflow users of a recognition document from its supplier. It
 * initializes the programmability base with the document and reads the SupplierRefId field. When
 * that field has a value, it loads the document's profile and runs
 * ApprovalWorkflowManager.SetWfUserBySender without overriding existing values. Any error is
 * logged and swallowed.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Jalretor.WebServiceClients.BookingHelper;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Ninject;
using System;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core.Validation;

namespace valreza.Jalretor.WebServiceClients.BookingHelper
{
    public class DefaultWorkflowUserSetter : ProgrammabilityBase, IDefaultWorkflowUserSetter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DefaultWorkflowUserSetter));

        public void Set(RecognitionDocument document)
        {
            // Initialize must run first, because GetFieldValue and the manager created below work
            // on the document through this instance.
            base.Initialize(document);
            try
            {
                var senderNo = GetFieldValue("SupplierRefId")?.ToString() ?? "";
                if (!string.IsNullOrEmpty(senderNo))
                {
                    var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    var profile = profileService.GetById(document.ProfileId);

                    // This instance is passed as the programmability base, so the manager reads
                    // and writes the same document's fields.
                    var manager = new ApprovalWorkflowManager(this, document.ClientId, profile);
                    manager.SetWfUserBySender(senderNo, document.ClientId, false);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }
    }
}
