/*
 * Adds to the partial DocumentMonitorAdminControl one static logger, created through LogManager
 * for this type and shared by all its instances.
 */
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using valreza.Workflow.Core.Domain;
using Ninject;

namespace valreza.Completion.DocumentMonitor.Controls
{
	public sealed partial class DocumentMonitorAdminControl : ControlBaseWithServices, IDocumentMonitorForm
	{
		/// <summary>
		/// Static and readonly, so it is set up once when the type is first used and never
		/// replaced. Every part of the partial class can log through it.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentMonitorAdminControl));


	}

}
