using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm
{
    /// <summary>
    /// Keeps one open instance of each named tool window of the completion (monitors, validation
    /// dialogs): a form is registered under its Name and forgotten once it is closed.
    /// </summary>
    public sealed class ActiveFormController
    {
        private readonly Dictionary<string, Form> _forms = new Dictionary<string, Form>();

        public static ActiveFormController Instance { get; } = new ActiveFormController();

        public bool IsFormActive(string name) => GetForm(name) != null;

        public Form GetForm(string name) =>
            _forms.TryGetValue(name, out var form) && !form.IsDisposed ? form : null;

        public void RegisterForm(Form form) => RegisterForm(form.Name, form);

        private void RegisterForm(string name, Form form)
        {
            _forms[name] = form;
            form.FormClosed += (s, e) => { if (_forms.TryGetValue(name, out var f) && f == form) _forms.Remove(name); };
        }

        public Form GetOrCreateForm(string name, Type formType)
        {
            var form = GetForm(name);
            if (form == null)
                RegisterForm(name, form = (Form)Activator.CreateInstance(formType));
            return form;
        }

        public T GetOrCreateForm<T>(string name) where T : Form => (T)GetOrCreateForm(name, typeof(T));

        public void ShowForm(string name)
        {
            var form = GetForm(name);
            if (form == null) return;
            form.Show();
            form.BringToFront();
        }

        public void CloseForm(string name) => GetForm(name)?.Close();

        public void CloseAllRegisteredForms()
        {
            foreach (var name in _forms.Keys.ToList())
                CloseForm(name);
        }

        /// <summary>Closes the registered forms of this type.</summary>
        public void CloseForm(Type formType)
        {
            foreach (var name in _forms.Where(f => f.Value.GetType() == formType).Select(f => f.Key).ToList())
                CloseForm(name);
        }

        /// <summary>Closes the registered forms except those of the given types.</summary>
        public void CloseAllRegisteredForms(Type[] exceptFormTypes)
        {
            foreach (var name in _forms.Where(f => exceptFormTypes == null || !exceptFormTypes.Contains(f.Value.GetType())).Select(f => f.Key).ToList())
                CloseForm(name);
        }
    }
}
