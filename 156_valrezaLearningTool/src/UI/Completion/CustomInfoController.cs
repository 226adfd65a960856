using System.Diagnostics;
using valreza.AF.Presentation;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.LearningTool;
using Ninject;


namespace valreza.LearningTool.UI.Completion
{
    public class CustomInfoController
    {
        #region Custom info

        private void CreateCustomInfo()
        {
            // A form that is being disposed or already disposed cannot be shown again, so it
            // counts as absent and is rebuilt; a live form is only reset.
            if (CustomInfoForm == null || CustomInfoForm.Disposing ||
                CustomInfoForm.IsDisposed) // if CustomInfoForm is not initialized or not valid anymore, re-initialize
            {
                var workingObject = WorkingObject.Instance;
                if (workingObject.ChosenProfile == null ||
                    string.IsNullOrEmpty(workingObject.ChosenProfile
                        .CompletionCustomInfoControl)) // if the chosen profile is not defined,
                    // or no custom info form is defined for the chosen profile
                {
                    return; // no more code to execute
                }

                // create the custom info entity as defined in the profile
                var assemblyService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();

                // The profile names the class by string; the assembly service resolves it to an
                // ICustomInfoCompletion at run time.
                var className = workingObject.ChosenProfile
                    .CompletionCustomInfoControl; // the class for custom info as defined in the profile
                var data =
                    assemblyService.GetInterfaceObject<ICustomInfoCompletion>(
                        className); // create custom info as instance of interface ICustomInfoCompletion

                // If the resolved object is not a CustomInfoFormBase, this stores null and no
                // window is shown.
                workingObject.CustomInfoForm =
                    data as CustomInfoFormBase; // cast ICustomInfoCompletion to CustomInfoFormBase
                if (workingObject.CustomInfoForm != null)
                {
                    workingObject.CustomInfoForm
                        .LoadRegion(); // load region settings for the control (maximized etc)
                }
            }
            else Reset();
        }

        /// <summary>
        /// Creates or resets the window, then shows it topmost without taking focus. Returns null
        /// when the profile defines no custom info class.
        /// </summary>
        internal CustomInfoFormBase Show()
        {
            CreateCustomInfo();

            if (CustomInfoForm != null)
            {
                CustomInfoForm.SetFormSizeAndPosition();
                CustomInfoFormBase.ShowInactiveTopmost(CustomInfoForm);
            }

            return CustomInfoForm;
        }


        /// <summary>
        /// Disposing or disposed forms are skipped so that Close is never called on them.
        /// </summary>
        internal void Close()
        {
            if (CustomInfoForm != null && !CustomInfoForm.Disposing && !CustomInfoForm.IsDisposed)
                CustomInfoForm.Close();
        }

        /// <summary>
        /// The form lives on the shared WorkingObject, not on this controller, so every controller
        /// instance sees the same window.
        /// </summary>
        private static CustomInfoFormBase CustomInfoForm
        {
            get
            {
                Debug.Assert(WorkingObject.Instance != null);
                return WorkingObject.Instance.CustomInfoForm;
            }
        }

        /// <summary>
        /// Clears the live form's state; does nothing when no usable form exists.
        /// </summary>
        public void Reset()
        {
            if (CustomInfoForm != null && !CustomInfoForm.Disposing && !CustomInfoForm.IsDisposed)
                CustomInfoForm.Reset();
        }

        #endregion
    }
}
