using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using Ninject;

namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// Base of the program's forms: takes the icon from FormBaseConfig, gives errors to the kernel's
    /// IExceptionHandler and, unless StoreOrLoadSizeAndLocation is off, reopens a form by its name at
    /// the size and place it was closed at.
    /// </summary>
    public class FormBase : XtraForm, IForm
    {
        private static readonly Dictionary<string, Rectangle> _boundsByFormName = new Dictionary<string, Rectangle>();

        public FormBase()
        {
            if (FormBaseConfig.Icon != null)
            {
                Icon = FormBaseConfig.Icon;
            }

            ShowIcon = FormBaseConfig.ShowIcon;
        }

        public bool StoreOrLoadSizeAndLocation { get; set; } = true;

        public virtual void HandleException(Exception ex)
        {
            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (StoreOrLoadSizeAndLocation && _boundsByFormName.TryGetValue(Name, out var bounds))
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = bounds;
            }

            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (StoreOrLoadSizeAndLocation)
            {
                _boundsByFormName[Name] = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            }

            base.OnFormClosed(e);
        }
    }
}
