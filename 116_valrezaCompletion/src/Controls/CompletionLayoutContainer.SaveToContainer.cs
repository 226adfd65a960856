/*
 * Copies the values shown in the completion controls into a DocumentContainer and, unless only
 * data is being collected, saves them through the completion service. SaveControlsToContainer
 * drives the flow. The control initializer writes control state first, and SetFieldData then
 * builds a dictionary of control values keyed by field name. The Set* steps add client, contact,
 * input-type and remaining values to that dictionary and to the container.
 * SetRestOfCompletedValues runs last so it only fills gaps the earlier steps left. The steps share
 * _currentProfile, _currentDoctype and _currentClient. The file also clears programmability
 * handlers, chooses the layout type, reacts to lookup auto-training prompts and clears the
 * personal account when an input type is picked.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.Completion.Layouts;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using Ninject;
using Ninject.Syntax;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Completion.Controls
{
	public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer
	{
		/// <summary>
		/// Calls ClearContainer on every programmability handler reachable from this container: the
		/// three document-level lists (each skipped when null) and the handlers of contact, field
		/// and extended line item controls. Each handler is cast to ICompletionProgrammability, so
		/// a handler that does not implement it throws InvalidCastException here.
		/// </summary>
		private void ResetICompletionEvents()
		{
			if (this._preLoadingDocumentEvents != null)
			{
				foreach (ICompletionEvents item in this._preLoadingDocumentEvents)
				{
					((ICompletionProgrammability)item).ClearContainer();
				}
			}
			if (this._postLoadingDocumentEvents != null)
			{
				foreach (ICompletionEvents item2 in this._postLoadingDocumentEvents)
				{
					((ICompletionProgrammability)item2).ClearContainer();
				}
			}
			if (this._preSavingDocumentEvents != null)
			{
				foreach (ICompletionEvents item3 in this._preSavingDocumentEvents)
				{
					((ICompletionProgrammability)item3).ClearContainer();
				}
			}
			// Contact controls are found in AllControlBaseControls, while field and line item
			// controls come from AllCompletionControls, so two separate passes are needed.
			foreach (CompletionControlBase allControlBaseControl in this._completionControlContainer.AllControlBaseControls)
			{
				if (allControlBaseControl is IContactControl)
				{
					IContactControl contactControl = allControlBaseControl as IContactControl;
					contactControl.CompletionEvents.ForEach(delegate(ICompletionEvents x)
					{
						((ICompletionProgrammability)x).ClearContainer();
					});
				}
			}
			foreach (ICompletionControl allCompletionControl in this._completionControlContainer.AllCompletionControls)
			{
				// Because of the else-if, a control implementing both interfaces is cleared only
				// through its IFieldCompletionControl handler list.
				if (allCompletionControl is IFieldCompletionControl)
				{
					IFieldCompletionControl fieldCompletionControl = allCompletionControl as IFieldCompletionControl;
					fieldCompletionControl.CompletionEvents.ForEach(delegate(ICompletionEvents x)
					{
						((ICompletionProgrammability)x).ClearContainer();
					});
				}
				else if (allCompletionControl is IExtendedLineItemCompletionControl)
				{
					IExtendedLineItemCompletionControl extendedLineItemCompletionControl = allCompletionControl as IExtendedLineItemCompletionControl;
					extendedLineItemCompletionControl.CompletionEvents.ForEach(delegate(ICompletionEvents x)
					{
						((ICompletionProgrammability)x).ClearContainer();
					});
				}
			}
		}

		/// <summary>
		/// A logged-in profile is required. A non-empty CompletionControl string is resolved as a
		/// type name, and an empty or null one falls back to ConfiguredLayout. A name that cannot
		/// be resolved throws OperationCanceledException instead of falling back.
		/// </summary>
		private Type GetLayoutType()
		{
			Type result = null;
			if (Session.ChosenProfile == null)
			{
				throw new InvalidOperationException(base.TranslationService.Translate(TranslationKeys.Profil_nicht_angemeldet, "Nicht am Profil angemeldet"));
			}
			if (!string.IsNullOrEmpty(Session.ChosenProfile.CompletionControl))
			{
				// Type.GetType returns null rather than throwing for an unknown name. A type
				// outside the calling assembly and mscorlib needs an assembly-qualified name to be
				// found.
				result = Type.GetType(Session.ChosenProfile.CompletionControl);
				if (result == null)
				{
					throw new OperationCanceledException(string.Format(base.TranslationService.Translate(TranslationKeys.Typ_nicht_erstellt, "Typ für {0} konnte nicht erstellet werden"), Session.ChosenProfile.CompletionControl));
				}
			}
			if (result == null)
			{
				result = typeof(ConfiguredLayout);
			}
			return result;
		}

		private void FocusFirstControl()
		{
			if (CurrentLayout != null)
			{
				CurrentLayout.FocusFirstControl();
			}
		}

		/// <summary>
		/// Puts every ICompletionTabControl that ControlTools.GetListOfControls finds under this
		/// control back on its first tab.
		/// </summary>
		private void ResetTabsToFirstPages()
		{
			ICollection<ICompletionTabControl> listOfControls = ControlTools.GetListOfControls<ICompletionTabControl>(this);
			foreach (ICompletionTabControl item in listOfControls)
			{
				item.SelectFirstTab();
			}
		}

		/// <summary>
		/// Fills the passed container and returns that same instance. With collectOnlyData true,
		/// the container and the value dictionary are still built, but nothing is sent to
		/// SetCompletionValuesAndUpdateReferenceData. The whole run is timed and logged.
		/// </summary>
		public DocumentContainer SaveControlsToContainer(DocumentContainer container, bool collectOnlyData)
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			valreza.CompletionV2.WinForm.BaseControls.ControlInitializer controlInitializer = GetControlInitializer(container);
			if (Environment.UserInteractive && DebugTools.IsDeveloperPC(null))
			{
				DebugCTTools.WriteLine4Debug("ControlInitializer.Save started", true);
			}
			// The initializer writes the general control state first, and the steps below then set
			// or add specific fields on top of what it wrote.
			controlInitializer.Save(this, container);
			if (Environment.UserInteractive && DebugTools.IsDeveloperPC(null))
			{
				DebugCTTools.WriteLine4Debug("ControlInitializer.Save finished", true);
			}
			Dictionary<string, CompletionValue> completionValues;
			// The dictionary is extended by the following Set* calls. The returned id list holds
			// only fields taken from field controls, not fields added later.
			List<int> fieldIdToSaveInHelperTable = SetFieldData(out completionValues);
			ICompletionService completionService = CompletionSession.Instance.CompletionService;
			PrepareFieldsInDocumentContainer(container, completionService);
			SetDoctypeToContainer(container, completionValues);
			SetClientField(container, completionValues);
			SetContactField(container, completionValues, AddressType.Customer);
			SetContactField(container, completionValues, AddressType.Sender);
			SetDocumentInputTypeToContainer(container, completionValues);
			// Runs after the specific setters so that only fields still missing from the
			// dictionary are filled from the container.
			SetRestOfCompletedValues(container, completionValues);
			if (!collectOnlyData)
			{
				// By this point the dictionary also holds client, contact, input-type and
				// remaining values, and all of them are stored for _currentArchiveId.
				completionService.SetCompletionValuesAndUpdateReferenceData(_currentArchiveId, completionValues, fieldIdToSaveInHelperTable, _currentProfile.Id);
			}
			// Caches the client, receiver and sender numbers. Each is null when the profile has no
			// such field, "" when the field has an empty name, and otherwise the container's text
			// for that field.
			IClientService clientService = Ninject.ResolutionExtensions.Get<IClientService>((IResolutionRoot)IoC_Kernel.Kernel.Instance);
			Field clientNumberField = clientService.GetClientNumberField(_currentProfile.Id);
			if (clientNumberField != null)
			{
				this._clientNumber = (string.IsNullOrEmpty(clientNumberField.Name) ? "" : container.FieldCollection[clientNumberField.Name].Text);
			}
			else
			{
				this._clientNumber = null;
			}
			Field debitorNumberField = clientService.GetDebitorNumberField(_currentProfile.Id);
			if (debitorNumberField != null)
			{
				this._receiverNumber = (string.IsNullOrEmpty(debitorNumberField.Name) ? "" : container.FieldCollection[debitorNumberField.Name].Text);
			}
			else
			{
				this._receiverNumber = null;
			}
			Field supplierNumberField = clientService.GetSupplierNumberField(_currentProfile.Id);
			if (supplierNumberField != null)
			{
				this._sendernumber = (string.IsNullOrEmpty(supplierNumberField.Name) ? "" : container.FieldCollection[supplierNumberField.Name].Text);
			}
			else
			{
				this._sendernumber = null;
			}
			stopwatch.Stop();
			_log.InfoFormatOrConsole(string.Format("SaveControlsToContainer(CollectOnlyData={0}) in {1}", collectOnlyData, HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed)));
			return container;
		}

		/// <summary>
		/// Marks each active field of the current doctype as RequiredForExport and creates the
		/// container entry when it is absent. A failure for one field id is logged and skipped, so
		/// the other fields are still prepared. Without a doctype nothing is done.
		/// </summary>
		private void PrepareFieldsInDocumentContainer(DocumentContainer container, ICompletionService completionService)
		{
			if (_currentDoctype == null)
			{
				return;
			}
			foreach (int activeFieldId in _currentDoctype.ActiveFieldIds)
			{
				try
				{
					Field fieldById = completionService.GetFieldById(activeFieldId);
					DocumentField documentField = container.GetOrCreateDocumentField(fieldById);
					documentField.RequiredForExport = true;
				}
				catch (Exception exception)
				{
					_log.Error(exception);
				}
			}
		}

		/// <summary>
		/// Reconciles the profile's relevant fields between the dictionary and the container. A
		/// field with no control value but with a container entry is added to the dictionary only
		/// when its recognition source is Unknown, FixedRules, validation, database or learning. A
		/// field present in both has the control value written back into the container when the
		/// control's source is Unknown.
		/// </summary>
		private void SetRestOfCompletedValues(DocumentContainer container, Dictionary<string, CompletionValue> completionValues)
		{
			IProfileService profileService = Ninject.ResolutionExtensions.Get<IProfileService>((IResolutionRoot)IoC_Kernel.Kernel.Instance);
			List<Field> relevantFieldsForProfile = profileService.GetRelevantFieldsForProfile(_currentProfile);
			foreach (Field item in relevantFieldsForProfile)
			{
				if (!completionValues.ContainsKey(item.Name) && container.FieldCollection.ContainsKey(item.Name))
				{
					DocumentField documentField = container.FieldCollection[item.Name];
					// Example: a container field "Amount" with source FixedRules and no control
					// value becomes a CompletionValue with the container's text and internal
					// value. A field with any source outside these groups stays out of the
					// dictionary.
					bool flag = documentField.RecognitionSource == RecognitionSource.Unknown || documentField.RecognitionSource == RecognitionSource.FixedRules || documentField.RecognitionSource.IsValidation() || documentField.RecognitionSource.IsDatabase() || documentField.RecognitionSource.IsLearning();
					if (flag)
					{
						CompletionValue completionValue = new CompletionValue(item.Name, documentField.Text, documentField.InternalValue, "");
						completionValues.Add(completionValue.FieldName, completionValue);
					}
					// Fields handled by the first branch never reach the write-back below. Fields
					// absent from both the dictionary and the container are skipped entirely.
					continue;
				}
				CompletionValue value;
				DocumentField value2;
				if (completionValues.TryGetValue(item.Name, out value) && container.FieldCollection.TryGetValue(item.Name, out value2))
				{
					// Only values the user set by hand (source Unknown) overwrite the container,
					// together with their validity and source.
					if (value.DataSource == RecognitionSource.Unknown)
					{
						value2.Set(value.InternalValue);
						value2.Validity = value.Validity;
						value2.RecognitionSource = value.DataSource;
					}
				}
			}
		}

		/// <summary>
		/// Collects one CompletionValue per linked field name from the field controls. The first
		/// control for a name wins, and later controls linked to the same field are ignored and
		/// their id is not listed. Controls without a linked field are skipped.
		/// </summary>
		private List<int> SetFieldData(out Dictionary<string, CompletionValue> completionValues)
		{
			completionValues = new Dictionary<string, CompletionValue>();
			List<int> list = new List<int>();
			foreach (ICompletionControl allCompletionControl in _completionControlContainer.AllCompletionControls)
			{
				IFieldCompletionControl fieldCompletionControl = allCompletionControl as IFieldCompletionControl;
				if (fieldCompletionControl != null)
				{
					Field linkedField = fieldCompletionControl.LinkedField;
					if (linkedField != null)
					{
						string text = fieldCompletionControl.GetText();
						object completionInternalValue = fieldCompletionControl.CompletionInternalValue;
						CompletionValue completionValue = new CompletionValue(linkedField.Name, text, completionInternalValue, "")
						{
							Validity = fieldCompletionControl.Validity,
							DataSource = fieldCompletionControl.RecognitionSource
						};
						if (!completionValues.ContainsKey(linkedField.Name))
						{
							completionValues.Add(linkedField.Name, completionValue);
							list.Add(linkedField.Id);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Does nothing when there is no client control or the profile has no client number field.
		/// A non-blank number that matches no client throws OperationCanceledException and aborts
		/// the save before anything is persisted. A blank number leaves _currentClient null and
		/// still writes an empty client field.
		/// </summary>
		private void SetClientField(DocumentContainer container, Dictionary<string, CompletionValue> completionValues)
		{
			IClientControl clientControl = GetClientControl();
			if (clientControl != null)
			{
				CompletionValue completionValue = new CompletionValue(clientControl.ContactNumber, clientControl.ContactNumber);
				IClientService clientService = Ninject.ResolutionExtensions.Get<IClientService>((IResolutionRoot)IoC_Kernel.Kernel.Instance);
				Field clientNumberField = clientService.GetClientNumberField(_currentProfile.Id);
				_currentClient = null;
				if (clientNumberField != null)
				{
					_currentClient = clientService.GetByExternalNumber(clientControl.ContactNumber);
					if (!string.IsNullOrWhiteSpace(clientControl.ContactNumber) && _currentClient == null)
					{
						throw new OperationCanceledException($"Client with Number '{clientControl.ContactNumber}' not found!");
					}
					completionValues.Add(clientNumberField.Name, completionValue);
					if (!container.FieldCollection.ContainsKey(clientNumberField.Name))
					{
						DocumentField value = new DocumentField
						{
							FieldName = clientNumberField.Name
						};
						container.FieldCollection.Add(clientNumberField.Name, value);
					}
					DocumentField documentField = container.FieldCollection[clientNumberField.Name];
					documentField.Text = clientControl.ContactNumber;
					documentField.InternalValue = clientControl.ContactNumber;
					documentField.RequiredForExport = true;
					if (_currentClient != null)
					{
						documentField.ClientId = _currentClient.Id;
						container.Header.ClientId = _currentClient.Id;
						// The client id is written to the field, the header and the container
						// properties. A mismatch with the session's client id only breaks into an
						// attached debugger and does not stop the save.
						container.setProperty("ClientId", _currentClient.Id);
						int clientId = CompletionSession.Instance.ClientId;
						if (clientId != _currentClient.Id)
						{
							DebugCTTools.BreakIfDebuggerIsAttached("ClientId ist nicht korrekt!");
						}
					}
				}
			}
		}


		/// <summary>
		/// Asks the user about the first lookup table name, with the choices yes, later and no. Any
		/// answer other than yes cancels the event, yet SelectedTable is set in every case. The
		/// numbers passed on are read from _documentContainer, not from a container being saved.
		/// Exceptions, for example from ElementAt(0) on an empty name list, go to HandleException.
		/// </summary>
		private void lookupAutoTrainingNeedsUserReaction(object sender, LookupAutoTrainingNeedsUserReactionEventArgs e)
		{
			try
			{
				IClientService clientService = Ninject.ResolutionExtensions.Get<IClientService>((IResolutionRoot)IoC_Kernel.Kernel.Instance);
				Field clientNumberField = clientService.GetClientNumberField(_currentProfile.Id);
				string clientNumber = ((clientNumberField != null) && !string.IsNullOrEmpty(clientNumberField.Name)) ? _documentContainer.FieldCollection[clientNumberField.Name].Text : "";
				Field debitorNumberField = clientService.GetDebitorNumberField(_currentProfile.Id);
				string receiverNumber = ((debitorNumberField != null) && !string.IsNullOrEmpty(debitorNumberField.Name)) ? _documentContainer.FieldCollection[debitorNumberField.Name].Text : "";
				Field supplierNumberField = clientService.GetSupplierNumberField(_currentProfile.Id);
				string senderNumber = ((supplierNumberField != null) && !string.IsNullOrEmpty(supplierNumberField.Name)) ? _documentContainer.FieldCollection[supplierNumberField.Name].Text : "";
				bool checkBoxAdditionallyChecked = false;
				CustomDialogResult dialogResult = frmMessageBox.Show(e.LookupTableNames.ElementAt(0), base.TranslationService.Translate(TranslationKeys.Buchungsassistent, "Buchungsassistent"), CustomMessageBoxIcon.Question, "", base.TranslationService.Translate(TranslationKeys.ja, "Ja"), out checkBoxAdditionallyChecked, base.TranslationService.Translate(TranslationKeys.später, "später"), "", base.TranslationService.Translate(TranslationKeys.nein, "Nein"), "");
				if (dialogResult != CustomDialogResult.Yes)
				{
					e.Cancel = true;
				}
				e.SelectedTable = e.LookupTableNames.ElementAt(0);
				// Stays -1 when no known table has the selected name. If several entries share the
				// name, the last one in enumeration order wins.
				int lookupTableId = -1;
				foreach (KeyValuePair<int, string> keyValuePair in _lookupTablesNames)
				{
					if (keyValuePair.Value == e.SelectedTable)
					{
						lookupTableId = keyValuePair.Key;
					}
				}
				// A ticked checkbox takes precedence over the button pressed and calls
				// SetAskForLookupRules with true. Otherwise only "no" calls it with false. "Later"
				// without the checkbox only cancels.
				if (checkBoxAdditionallyChecked)
				{
					// The info text is shown once per user and message key until the user ticks
					// "don't show again", which ShowNeverAgain then records.
					if (CompletionSession.Instance.CompletionService.MustShowMessage("ALLG_LOOKUP_INFO", CompletionSession.Instance.Username))
					{
						bool dontShowAgain = false;
						frmMessageBox.Show(base.TranslationService.Translate(TranslationKeys.Nicht_fragen, "Sie werden nun nicht mehr nach dem anlegen von Regeln gefragt.") + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Wieder_nutzen, "Sollten Sie diese Möglichkeit wieder nutzen, können Sie dies") + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Tastenkombination_alt_l, "über die Tastenkombination [ALT] + [L] wieder aktivieren.") + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Einsicht_Tastenkomnination, "Die Tastenkombination können Sie über [F1] einsehen."), base.TranslationService.Translate(TranslationKeys.Information, "Information"), CustomMessageBoxIcon.Question, "", base.TranslationService.Translate(TranslationKeys.Nicht_zeigen, "Nicht mehr zeigen"), out dontShowAgain);
						if (dontShowAgain)
						{
							CompletionSession.Instance.CompletionService.ShowNeverAgain("ALLG_LOOKUP_INFO", CompletionSession.Instance.Username);
						}
					}
					SetAskForLookupRules(true, _currentProfile.Id, clientNumber, senderNumber, receiverNumber, lookupTableId, true);
				}
				else if (dialogResult == CustomDialogResult.No)
				{
					if (CompletionSession.Instance.CompletionService.MustShowMessage("KRED_LOOKUP_INFO", CompletionSession.Instance.Username))
					{
						bool dontShowAgain2 = false;
						frmMessageBox.Show(base.TranslationService.Translate(TranslationKeys.Nicht_fragen_beim_Absender) + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Wieder_nutzen) + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Tastenkombination_alt_k) + Environment.NewLine + base.TranslationService.Translate(TranslationKeys.Einsicht_Tastenkomnination), base.TranslationService.Translate(TranslationKeys.Information), CustomMessageBoxIcon.Question, "", base.TranslationService.Translate(TranslationKeys.Nicht_zeigen), out dontShowAgain2);
						if (dontShowAgain2)
						{
							CompletionSession.Instance.CompletionService.ShowNeverAgain("KRED_LOOKUP_INFO", CompletionSession.Instance.Username);
						}
					}
					SetAskForLookupRules(false, _currentProfile.Id, clientNumber, senderNumber, receiverNumber, lookupTableId, true);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Logs the exception and then hands it to the IExceptionHandler resolved from the kernel.
		/// </summary>
		private void HandleException(Exception ex)
		{
			_log.Error(ex);
			IExceptionHandler exceptionHandler = Ninject.ResolutionExtensions.Get<IExceptionHandler>((IResolutionRoot)IoC_Kernel.Kernel.Instance);
			exceptionHandler.HandleException(ex);
		}

		/// <summary>
		/// Requires a doctype and throws without one. It returns quietly when the doctype has no
		/// active field with the internal name DocumentInputType, or when no input-type control
		/// exists, in which case it logs a warning. The null check on completionValues therefore
		/// only applies once both exist.
		/// </summary>
		private void SetDocumentInputTypeToContainer(DocumentContainer container, Dictionary<string, CompletionValue> completionValues)
		{
			if (_currentDoctype == null)
			{
				throw new OperationCanceledException("Doctype not set, to set Doc");
			}
			Field field = _currentDoctype.ActiveFields.FirstOrDefault((Field x) => x.InternalName == "DocumentInputType");
			if (field == null)
			{
				return;
			}
			IDocumentInputTypeControl documentInputTypeControl = GetDocumentInputTypeControl();
			if (documentInputTypeControl == null)
			{
				_log.WarnFormat("Es wurde kein Control für den DocumentInputType gefunden!", Array.Empty<object>());
				return;
			}
			if (completionValues == null)
			{
				throw new ArgumentNullException("completionValues");
			}
			string fieldName = field.Name;
			if (!container.FieldCollection.ContainsKey(fieldName))
			{
				container.FieldCollection.Add(fieldName, new DocumentField
				{
					FieldName = fieldName
				});
			}
			string text = documentInputTypeControl.GetText();
			// The container always receives the control text as both text and internal value, even
			// when a field control already supplied a value for this field.
			container.FieldCollection[fieldName].Text = text;
			container.FieldCollection[fieldName].InternalValue = text;
			CompletionValue completionValue = new CompletionValue(text, text);
			// The dictionary keeps an earlier value from SetFieldData for this field, so in that
			// case the container and the saved values can differ.
			if (!completionValues.ContainsKey(fieldName))
			{
				completionValues.Add(fieldName, completionValue);
			}
			container.DocumentInputType = completionValue.ToString();
		}

		/// <summary>
		/// An Unknown input type is only logged. Any other type clears the PersonalAccount control
		/// and then calls SetSenderAndReceiverByPersonalAccount with null. That call still runs
		/// when no PersonalAccount control exists, since SetTextToControl ignores null.
		/// </summary>
		private void DocumentInputTypeSelected(DocumentInputType documentInputType)
		{
			try
			{
				if (documentInputType == DocumentInputType.Unknown)
				{
					if (_log.IsDebugEnabled)
					{
						_log.DebugFormat("Dokumenteingangstype ist {0}, es werde keine Aenderungen durchgefuehrt", documentInputType);
					}
				}
				else
				{
					InputFieldControl controlByInternalName = this.GetControlByInternalName<InputFieldControl>("PersonalAccount");
					SetTextToControl(controlByInternalName);
					SetSenderAndReceiverByPersonalAccount(null);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// With the defaults, this clears the control: the internal value is null and the text is
		/// empty. The value is marked SafeByUser with source Unknown and no page or region, and
		/// validation is disabled. If the control reports that source back,
		/// SetRestOfCompletedValues later writes the value into the container on save.
		/// </summary>
		private static void SetTextToControl(InputFieldControl controlToSetValue, object internalValue = null, string text = "")
		{
			if (controlToSetValue != null)
			{
				SetTextContainer setTextContainer = new SetTextContainer();
				setTextContainer.Field = controlToSetValue.LinkedField;
				setTextContainer.InternalValue = internalValue;
				setTextContainer.Text = text;
				setTextContainer.Validity = ValidityContainer.SafeByUser;
				setTextContainer.DataSource = RecognitionSource.Unknown;
				setTextContainer.IsPageAndRegionSpecified = false;
				setTextContainer.DisableValidation = true;
				SetTextContainer setTextContainer2 = setTextContainer;
				controlToSetValue.SetText(setTextContainer2);
			}
		}

		/// <summary>
		/// Applies the same steps as the InputFieldControl overload to controls of type
		/// InputFieldControlWithAddressExtension.
		/// </summary>
		private static void SetTextToControl(InputFieldControlWithAddressExtension controlToSetValue, object internalValue = null, string text = "")
		{
			if (controlToSetValue != null)
			{
				SetTextContainer setTextContainer = new SetTextContainer();
				setTextContainer.Field = controlToSetValue.LinkedField;
				setTextContainer.InternalValue = internalValue;
				setTextContainer.Text = text;
				setTextContainer.Validity = ValidityContainer.SafeByUser;
				setTextContainer.DataSource = RecognitionSource.Unknown;
				setTextContainer.IsPageAndRegionSpecified = false;
				setTextContainer.DisableValidation = true;
				SetTextContainer setTextContainer2 = setTextContainer;
				controlToSetValue.SetText(setTextContainer2);
			}
		}
	}
}
