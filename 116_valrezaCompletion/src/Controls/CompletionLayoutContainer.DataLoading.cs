/*
 * Builds, fills and wires the completion controls that show one document. InitializeControls
 * rebuilds the current layout for a doctype: it pools the collected controls, creates field and
 * line-item controls, initializes each control base and hooks key handling. LoadData then pushes a
 * DocumentContainer into the input-type, receiver, field and sender controls, with the session's
 * IsDocumentLoadingFinished flag false until loading ends. GetClientNoFromDocumentContainer
 * resolves the client and backfills client fields. AddICompletionEvents attaches the profile's
 * completion events and change handlers, and the validity handler copies line-item validity to the
 * matching header field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Data;
using valreza.Imaging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using Ninject;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.Completion.Layouts;
using valreza.Completion.Layouts.Configured;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.WinForms;
using valreza.Buchhaltung;
using valreza.Translation;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.AF.Presentation.ShortCuts;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;

namespace valreza.Completion.Controls
{
	public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer

	{
		#region Implementation of ICompletionLayoutContainer

		/// <summary>
		/// Returns the client's external number, or null when no client id can be found. It may
		/// also set Header.ClientId and add the client-number field and the
		/// "CompanyOrganizationvalreZa3" field to FieldCollection. _currentProfile must be set,
		/// because its Id is read at once.
		/// </summary>
		private string GetClientNoFromDocumentContainer()
		{


			var fieldService = Kernel.Instance.Get<IFieldService>();
			var field = fieldService.GetField("CompanyOrganizationvalreZa3");
			var clientService = Kernel.Instance.Get<IClientService>();
			var clientField = clientService.GetClientNumberField(_currentProfile.Id);

			Debug.Assert(clientField != null, "ClientField ist null");
			Debug.Assert(!string.IsNullOrEmpty(clientField.Name), "ClientField hat keinen Namen");

			Client client = null;


			// A header ClientId of zero or less means no client yet. The value-row key of the
			// recognized company field is then taken as the client's external number.
			if (_documentContainer.Header.ClientId <= 0)
			{
				string clientKey = null;
				var docField = _documentContainer.GetResult("CompanyOrganizationvalreZa3");
				if (docField?.InternalValue is IValueRow valueRow)
				{
					clientKey = valueRow.Key;
				}

				if (!string.IsNullOrWhiteSpace(clientKey))
				{
					// The header is updated only when the lookup finds a client, so the next block
					// sees ClientId > 0. For example, key "4711" resolving to client Id 12 sets
					// Header.ClientId = 12.
					client = clientService.GetByExternalNumber(clientKey); // by external Number
					if (client != null)
						_documentContainer.Header.ClientId = client.Id;
				}
			}

			if (_documentContainer.Header.ClientId > 0)
			{
				// The client is loaded again by id even when it was just found by external number.
				// Its ExternalNumber is read below without a null check, so a positive id must
				// resolve to a client.
				client = clientService.Get(_documentContainer.Header.ClientId);

				// Existing entries are kept. The client-number field is added only when absent,
				// with Text and InternalValue both set to the external number.
				if (!_documentContainer.FieldCollection.ContainsKey(clientField.Name))
				{
					DocumentField documentFieldLinkedClientNumberField = new DocumentField()
					{
						FieldId = clientField.Id
						,
						FieldName = clientField.Name
						, InternalNameOfField = clientField.InternalName
						, Text = client.ExternalNumber
						,
						InternalValue = client.ExternalNumber,
						ClientId = client.Id
					};
					_documentContainer.FieldCollection[clientField.Name] = documentFieldLinkedClientNumberField;
				}

				if (!_documentContainer.FieldCollection.ContainsKey(field.Name))
				{
					DocumentField documentFieldAccountField = new DocumentField()
					{
						FieldId = field.Id
						,
						FieldName = field.Name
						, InternalNameOfField = field.InternalName
						, ClientId = client.Id
					};

					IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
					// A search cache over the company field's first value list looks up the
					// external number as a key. A found row becomes the field's value; otherwise
					// the field is stored carrying only its ids.
					IDatabaseSearchCache searchCache = valueListService.CreateDatabaseSearchCache(field.ValueListIds[0], false);

					var accountRow = searchCache.GetEntryByKey(client.ExternalNumber);
					if (accountRow != null)
					{
						documentFieldAccountField.Set(accountRow);
					}

					_documentContainer.FieldCollection[field.Name] = documentFieldAccountField;
				}
			}
			else
			{
				// Without a client id, only a warning is logged and null is returned.
				_log.Warn(TranslationService.Translate(TranslationKeys.Firma_nicht_erkannt));
			}

			return client?.ExternalNumber;
		}

		/// <summary>
		/// Loads the data into the controls
		/// </summary>
		private void LoadData(DocumentContainer container, bool ignoreExistingData = false)
		{
			// Without a doctype nothing is loaded, and neither layout hook (PreLoadingDocument nor
			// OnDocumentDataLoaded) runs.
			if (_currentDoctype == null)
				return;

			CurrentLayout.PreLoadingDocument();

			CompletionSession.Instance.IsDocumentLoadingFinished = false;

			var controlInitializer = GetControlInitializer();
			// Controls are collected again so the container reflects the current layout before any
			// control loads.
			controlInitializer.CollectControlsAndInit(this, _completionControlContainer);

			var inputTypeControl = GetDocumentInputTypeControl();
			if (inputTypeControl != null)
			{
				// The Initialized flag makes the input-type, receiver and sender controls load
				// only once, unless ignoreExistingData forces a reload.
				if (ignoreExistingData || !inputTypeControl.Initialized)
				{
					inputTypeControl.LoadData(container, errorProvider);
					inputTypeControl.Initialized = true;
				}
			}


			SetDebitCreditSign();
			var contactControlReceiver = GetReceiverControl();
			if (contactControlReceiver != null)
			{
				if (ignoreExistingData || !contactControlReceiver.Initialized)
				{
					contactControlReceiver.LoadData(container, ClientId, AddressType.Receiver, _currentProfile.Id);
					contactControlReceiver.Initialized = true;
				}
			}

			// The loop runs over a ToList copy, so it iterates a fixed list.
			List<ICompletionControl> allControls = _completionControlContainer.AllCompletionControls.ToList();
			foreach (ICompletionControl completionControl in allControls)
			{
				// Entries that are not WinForms Controls are skipped entirely, not just left
				// unlogged.
				if (completionControl is Control)
					_log.DebugFormat("LoadData for: {0}", (completionControl as Control).Name);
				else
					continue;

				// Doctype controls are never loaded here, and the input-type control was already
				// handled above.
				if (completionControl is IDoctypeControl || completionControl is IDocumentInputTypeControl)
					continue;

				// DocumentLoaded plays the role of Initialized for the remaining controls. With
				// ignoreExistingData it is reset before LoadData and set to true afterwards.
				if (!ignoreExistingData && completionControl.DocumentLoaded)
					continue;

				if (completionControl.DocumentLoaded)
					completionControl.DocumentLoaded = false;
				completionControl.LoadData(container, errorProvider);
				completionControl.DocumentLoaded = true;
			}

			IContactControl contactControlSender = GetSenderControl();
			if (contactControlSender != null)
			{
				// Removing before adding keeps exactly one ChooseContact subscription across
				// repeated loads.
				contactControlSender.ChooseContact -= ContactControlChooseSender;
				contactControlSender.ChooseContact += ContactControlChooseSender;
				if (ignoreExistingData || !contactControlSender.Initialized)
				{
					contactControlSender.LoadData(container, ClientId, AddressType.Sender, _currentProfile.Id);
					contactControlSender.Initialized = true;
				}
			}

			CompletionSession.Instance.IsDocumentLoadingFinished = true;

			if (CompletionSession.Instance.ClientId != _clientId) // Passiert manchmal, warum?
			{
				DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ClientId ist nicht korrekt initialisiert!");
				// The session's ClientId is forced back to _clientId after breaking once in the
				// debugger.
				CompletionSession.Instance.ClientId = _clientId;
			}

			CurrentLayout.OnDocumentDataLoaded();
		}

		/// <summary>
		/// Rebuilds the layout for a doctype between SuspendLayout and ResumeLayout. With a null
		/// doctype the layout is reset, its controls are hidden and a warning is logged.
		/// </summary>
		void InitializeControls(Doctype doctype)
		{
			CurrentLayout.SuspendLayout();
			CurrentLayout.Reset();
			CurrentLayout.ShowClientControl(false);
			CurrentLayout.ShowFieldAndLineItemControls(false);
			// A fresh programmability object is created for each layout build and bound to the
			// current document and control container.
			CompletionSession.Instance.CompletionProgrammability = new CompletionProgrammabilityBase();
			CompletionSession.Instance.CompletionProgrammability.Initialize(_documentContainer, _completionControlContainer, CompletionSession.Instance);

			UnBindPersonalAccountContactDataDisplayControl();
			if (doctype != null)
			{
				CurrentLayout.AddAssignedControls(doctype);
				CurrentLayout.Visible = true;
				Visible = true;

				var controlInitializer = GetControlInitializer();
				controlInitializer.CollectControlsAndInit(this, _completionControlContainer);

				// Controls found after AddAssignedControls go into _controlPool. Disposed ones are
				// then dropped so CreateFieldAndLineItemControls only gets live controls.
				foreach (ICompletionControl cc in _completionControlContainer.AllCompletionControls) // allControls, alle gefundenen Controls
                {
					if (!_controlPool.Contains(cc))
					{
						_controlPool.Add(cc);
					}
				}

				_controlPool.RemoveAllDisposed();

				CurrentLayout.CreateConfiguredLayoutContainer(_currentProfile, doctype);

				CreateFieldAndLineItemControls(doctype, _controlPool);

				SetDocumentInputTypeControl();

				// Controls are collected a third time so the newly created field, line-item and
				// input-type controls reach the loops below.
				controlInitializer.CollectControlsAndInit(this, _completionControlContainer);


				if (CompletionSession.Instance.SelectNextControlEngine != null)
					CompletionSession.Instance.SelectNextControlEngine.ResetToFirstControl(true);

				//Initialzize 
				foreach (var cc in _completionControlContainer.AllControlBaseControls)
				{
					if ((cc as IDoctypeControl) != null)
						continue;
					if (cc != null)
					{
						// Each control base receives the profile first and then the doctype;
						// doctype controls are skipped.
						cc.Initialize(_currentProfile);
						cc.Initialize(doctype);
					}
				}

				//Add key down delegate
				foreach (var cc in _completionControlContainer.AllControlBaseControls)
				{
					var control = (Control)cc;
					// Removing before adding avoids a duplicate Item_KeyDown handler when the
					// layout is rebuilt for another document.
					control.KeyDown -= Item_KeyDown;
					control.KeyDown += Item_KeyDown;
				}
			}
			else
			{
				_log.WarnFormat("Dokumenttyp nicht übergeben!");
			}
			// The client, input-type and field controls are visible only when a doctype was
			// passed.
			var shouldBeVisible = doctype != null;
			CurrentLayout.ShowClientControl(shouldBeVisible);

			CurrentLayout.ShowDocumentInputTypeControl(shouldBeVisible);
			CurrentLayout.ShowFieldAndLineItemControls(shouldBeVisible);


			foreach (ICompletionControl item in _completionControlContainer.AllCompletionControls)
			{
				if (item is IFieldCompletionControl)
				{
					IFieldCompletionControl ctrl = item as IFieldCompletionControl;

					// Field controls that have a name but no linked field get it resolved by name
					// through the completion service.
					if (ctrl.LinkedField == null && !string.IsNullOrEmpty(ctrl.FieldName))
						ctrl.LinkedField = Session.CompletionService.GetFieldByName(ctrl.FieldName);
				}
			}

			_layoutBuildTimeStamp = DateTime.Now;
			// The remembered doctype is _currentDoctype, not the doctype parameter.
			_doctypeFromPreviousDoc = _currentDoctype;
			BindPersonalAccountContactDataDisplayControl();
			ControlGroupManager.Instance.CheckGroups();

			CurrentLayout.ResumeLayout();
			Refresh();
		}


		/// <summary>
		/// Creates a separate ICompletionEvents object per control for each event name in the
		/// profile's CompletionFieldLeavingEvents and initializes it with the document, container
		/// and session. The lists are cleared first, so repeated calls do not pile up events.
		/// </summary>
		private void AddICompletionEvents()
		{
			List<string> completionFieldEvents = _currentProfile.CompletionFieldLeavingEvents;
			foreach (CompletionControlBase item in _completionControlContainer.AllControlBaseControls)
			{
				if (item is IContactControl)
				{
					IContactControl cc = item as IContactControl;

					cc.CompletionEvents.Clear();

					foreach (string str in completionFieldEvents)
					{
						ICompletionEvents cm = Session.CompletionService.GetInterfaceObject<ICompletionEvents>(str);
						cc.CompletionEvents.Add(cm);
						cm.Initialize(_documentContainer, _completionControlContainer, Session);
					}
					// Remove-then-add keeps a single FieldValueChanged handler on contact
					// controls.
					cc.FieldValueChanged -= Control_FieldValueChanged;
					cc.FieldValueChanged += Control_FieldValueChanged;
				}
			}

			foreach (ICompletionControl item in _completionControlContainer.AllCompletionControls)
			{
				// Entering a UserControl scrolls it into view through
				// CompletionLayoutContainer_Enter.
				if (item is UserControl)
				{
					(item as UserControl).Enter -= CompletionLayoutContainer_Enter;
					(item as UserControl).Enter += CompletionLayoutContainer_Enter;
				}

				// Every completion control gets exactly one value handler and one validity
				// handler, whatever its type.
				item.FieldValueChanged -= Control_FieldValueChanged;
				item.FieldValueChanged += Control_FieldValueChanged;

				item.ValidityChanged -= Control_ValidityChanged;
				item.ValidityChanged += Control_ValidityChanged;

				if (item is IFieldCompletionControl)
				{
					IFieldCompletionControl cc = item as IFieldCompletionControl;
					cc.CompletionEvents.Clear();
					foreach (string str in completionFieldEvents)
					{
						var completionEvent = Session.CompletionService.GetInterfaceObject<ICompletionEvents>(str);
						cc.CompletionEvents.Add(completionEvent);
						completionEvent.Initialize(_documentContainer, _completionControlContainer, Session);
					}
				}
				else if (item is IExtendedLineItemCompletionControl)
				{
					IExtendedLineItemCompletionControl cc = item as IExtendedLineItemCompletionControl;
					cc.CompletionEvents.Clear();

					foreach (string str in completionFieldEvents)
					{
						var completionEvent = Session.CompletionService.GetInterfaceObject<ICompletionEvents>(str);
						cc.CompletionEvents.Add(completionEvent);
						completionEvent.Initialize(_documentContainer, _completionControlContainer, Session);
					}
				}
			}
		}

		/// <summary>
		/// Scrolls the entered control into view only when the current layout is a
		/// ConfiguredLayout. Exceptions go to HandleException instead of leaving the event.
		/// </summary>
		private void CompletionLayoutContainer_Enter(object sender, EventArgs e)
		{
			try
			{
				var cl = CurrentLayout as ConfiguredLayout;
				cl?.ScrollControlIntoView(sender as Control);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}

		}

		/// <summary>
		/// Returns early when there is no profile, no control list or no validity.
		/// </summary>
		private void Control_ValidityChanged(object sender, ValidityChangedEventArgs e)
		{
			try
			{
				if (_currentProfile == null)
					return;

				if (_completionControlContainer?.AllCompletionControls == null)
					return;

				if (e.Validity == null)
					return;

				Field field = e.Field;
				// A TableId of zero or less marks a header field; a positive one marks a line-item
				// column.
				if (field != null && e.TableId <= 0)
				{
					//处理文字变化后出现的问题
					CompletionSession.Instance.ValidationsDisabledByEvent = true;
					CompletionSession.Instance.ValidationsDisabledByEvent = false;
				}
				else if (field != null && e.TableId > 0)
				{
					// ValidationsDisabledByEvent stays true while validity is copied and is reset
					// at the end of this branch. Only the first line-item control whose
					// LinkedTable.Id matches is examined.
					CompletionSession.Instance.ValidationsDisabledByEvent = true;
					foreach (var completionControl in _completionControlContainer.AllCompletionControls)
					{
						var completionControl1 = completionControl as ILineItemCompletionControl;
						if (completionControl1 != null && completionControl1.LinkedTable.Id == e.TableId)
						{
							var isAccountingField = field.InternalName.IsAccountingField();
							var columnValuesEqual = completionControl1.AllColumnValuesEqual(field.Name);
							// Validity is copied only for an accounting field whose column holds
							// one value in every row. For example, if all rows hold account 4400
							// and the header field with the same internal name also shows 4400,
							// that header field gets the validity.
							if (isAccountingField && columnValuesEqual)
							{
								foreach (var cc in _completionControlContainer.AllCompletionControls)
								{
									var ctr = (cc as IFieldCompletionControl);
									if (ctr != null && ctr.InternalNameOfField == field.InternalName)
									{
										//如果数据变化后，有其余control的数据也随之变化，并赋值同样的validitycontainer
										//要把当前validitycontainer赋值给分类账（一级科目）字段
										if (ctr.CompletionText == e.TextValue)
										{
											// Copy gives the header field its own validity
											// instance, and the loop stops at the first control
											// with that internal name.
											ctr.Validity = e.Validity.Copy();
										}
										break;
									}
								}
							}
							break;
						}
					}
					CompletionSession.Instance.ValidationsDisabledByEvent = false;
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}
		#endregion
	}
}
