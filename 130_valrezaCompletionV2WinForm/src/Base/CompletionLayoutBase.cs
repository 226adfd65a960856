/*
 * Abstract WinForms base class for completion layouts. Most layout hooks are empty virtual methods
 * that derived layouts override, and this class supplies the shared plumbing. Validation state is
 * computed rather than stored: NeedsValidation walks the child control tree through
 * NeedsAChildValidation, and Validity always answers the default container. A remembered center
 * control lets derived layouts publish a preferred screen point for dialogs into the completion
 * session, which FormPositionizer.SetFormPosition later reads. The ICompletionLayout and IControl
 * members are explicit implementations that forward straight to the underlying Control properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ninject;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;

namespace valreza.CompletionV2.WinForm.Base
{
  public abstract class CompletionLayoutBase : ControlBase, ICompletionLayout
  {
    /// <summary>
    /// Control whose center is published by the parameterless SetStartingPositionForDialogs; it
    /// stays null until SetCenterControl is called.
    /// </summary>
    Control _preferedPositionForDialogFormsControl;
    /// <summary>
    /// Captured once in the constructor and exposed as LoadTime, so it marks when the layout object
    /// was built, not when a document was loaded.
    /// </summary>
    readonly DateTime  _objectCreateTime;

    public abstract ConfiguredLayoutContainer CreateConfiguredLayoutContainer(Profile currentProfile,
                                                                              Doctype doctype);

    public CompletionLayoutBase()
    {
      _objectCreateTime = DateTime.Now;
    }

    public virtual void AddBasicControls(Profile profile)
    {
    }

    public virtual void CreateFieldAndLineItemControls(Doctype doctype,
                                                       List<Field> missingFields,
                                                       List<LineItemTable> missingTables,
                                                       ICollection<ICompletionControl> existingControls,
                                                       Profile profile,
                                                       ICompletionService service)
    {
    }

    public virtual void FocusFirstControl()
    {

    }

    public virtual void Reset()
    {
      ShowClientControl(true);
      ShowClientControl(true);
    }

    public virtual void AddAssignedControls(Doctype doctype)
    {
    }

    public string Context => Text;

    public void HandleException(Exception ex)
    {
      // The handler is resolved from the IoC kernel on every call rather than cached.
      AF.Common.IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // BeginInvoke needs a window handle, so before the handle exists the base handler runs
      // synchronously. Afterwards it is posted to the message queue, so SizeChanged subscribers
      // and layout run after the current message finishes.
      if (IsHandleCreated)
      {
        BeginInvoke(new MethodInvoker(() => base.OnSizeChanged(e)));
      }
      else
      {
        base.OnSizeChanged(e);
      }
    }

    public virtual void ShowSenderControl(bool visible)
    {
    }

    public virtual void ShowFieldAndLineItemControls(bool visible)
    {
    }

    public DateTime LoadTime => _objectCreateTime;

    public virtual void ShowClientControl(bool visible)
    {
    }

    public virtual void ShowContent(bool visible)
    {
    }

    public virtual void ObserveNeedsValidation(bool force = false)
    {
    }

    public virtual void ValidateInput(bool force = false)
    {

    }

    public virtual void OnDocumentDataLoaded()
    {
    }

    public virtual void OnDocumentFinallyLoaded()
    {

    }

    public void PostValidation()
    {
    }

    public virtual void ShowDocumentInputTypeControl(bool visible)
    {
    }

    public virtual void PreLoadingDocument()
    {
    }

    public virtual void SetProcessIfNotFoused()
    {
    }

    /// <summary>
    /// Derived from the children: true as soon as any descendant implementing ICanValidateInput
    /// reports it, and the setter discards assignments.
    /// </summary>
    public bool NeedsValidation
    {
      get
      {
        return NeedsAChildValidation.Execute(this);
      }
      set
      { }
    }

    public ValidityContainer Validity
    {
      // Always the shared default container; assignments are ignored.
      get { return ValidityContainer.Default; }
      set { }
    }

    public event NeedsValidationChangedEventHandler NeedsValidationChanged;

    public event ValidityChangedEventHandler ValidityChanged;

    public bool IsMandatory => false;

    /// <summary>
    /// Tied to IsMandatory, which is false here, so this layout never has to be safe.
    /// </summary>
    public bool MustBeSafe
    {
      get
      {
        return IsMandatory;
      }
    }

    protected void SetStartingPositionForDialogs(Control controlToCenter)
    {
      // A null control leaves the previously published point unchanged in the session.
      if (controlToCenter != null)
      {
        // Screen position of the control's client origin, shifted by half its size to reach the
        // center; for example, origin (100,200) and size 300x40 give (250,220).
        var startingPoint = controlToCenter.PointToScreen(new System.Drawing.Point(0, 0));
        startingPoint.Offset(controlToCenter.Width / 2, controlToCenter.Height / 2);
        CompletionSession.Instance.PreferedPositionForDialogForms = startingPoint;
      }
    }

    protected void SetStartingPositionForDialogs()
    {
      this.SetStartingPositionForDialogs(_preferedPositionForDialogFormsControl);
    }

    /// <summary>
    /// Only records the control; its position is read later, when SetStartingPositionForDialogs
    /// runs.
    /// </summary>
    public void SetCenterControl(Control control)
    {
      _preferedPositionForDialogFormsControl = control;
    }

    #region ICompletionLayout

    /// <summary>
    /// The explicit members below forward to the inherited Control members, so interface callers
    /// read and change the same control state.
    /// </summary>
    bool ICompletionLayout.Visible
    {
      get => base.Visible;
      set => base.Visible = value;
    }

    void ICompletionLayout.SuspendLayout() => base.SuspendLayout();
    void ICompletionLayout.ResumeLayout() => base.ResumeLayout();

    #endregion 

    #region IControl

    /// <summary>
    /// Same forwarding for IControl; read-only members expose only a getter.
    /// </summary>
    bool IControl.IsDisposed => base.IsDisposed;

    int IControl.TabIndex
    {
      get => base.TabIndex;
      set => base.TabIndex = value;
    }

    bool IControl.TabStop
    {
      get => base.TabStop;
      set => base.TabStop = value;
    }

    System.Drawing.Point IControl.Location
    {
      get => base.Location;
      set => base.Location = value;
    }

    System.Drawing.Region IControl.Region
    {
      get => base.Region;
      set => base.Region = value;
    }

    int IControl.Top
    {
      get => base.Top;
      set => base.Top = value;
    }

    int IControl.Width
    {
      get => base.Width;
      set => base.Width = value;
    }

    int IControl.Height
    {
      get => base.Height;
      set => base.Height = value;
    }

    int IControl.Bottom => base.Bottom;

    int IControl.Left
    {
      get => base.Left;
      set => base.Left = value;
    }

    Control IControl.TopLevelControl => base.TopLevelControl;

    bool IControl.UseWaitCursor
    {
      get => base.UseWaitCursor;
      set => base.UseWaitCursor = value;
    }

    bool IControl.Visible
    {
      get => base.Visible;
      set => base.Visible = value;
    }

    bool IControl.IsHandleCreated => base.IsHandleCreated;

    string IControl.Name
    {
      get => base.Name;
      set => base.Name = value;
    }

    Control IControl.Parent
    {
      get => base.Parent;
      set => base.Parent = value;
    }

    System.Windows.Forms.Padding IControl.Margin
    {
      get => base.Margin;
      set => base.Margin = value;
    }
    #endregion
  }
}
