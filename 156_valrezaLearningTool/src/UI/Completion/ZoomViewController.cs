/*
 * Singleton controller for the completion zoom view window, which is stored on
 * WorkingObject.Instance.ZoomViewCompletion. ShowZoomView calls CreateZoomView first. That method
 * builds a new frmZoomView bound to the shared Viewer only when no PreDefinedZoomView is set and
 * the stored view is missing or disposed; otherwise it resets the stored view. The view is then
 * shown topmost without being activated. Hide, close and reset act only on a stored view that is
 * not disposing or disposed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.LearningTool.UI.Completion
{
    public class ZoomViewController
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ZoomViewController));
        private static ZoomViewController _instance;

        private ZoomViewController()
        {
        }

        /// <summary>
        /// Creates the single instance on first access and returns that same instance afterwards.
        /// </summary>
        public static ZoomViewController Instance => _instance ?? (_instance = new ZoomViewController());

        public IZoomViewCompletion PreDefinedZoomView { get; set; }

        #region ZoomView

        private void CreateZoomView()
        {
            try
            {
                var f = ZoomViewCompletion as Control;
                // Once PreDefinedZoomView is assigned, no form is created here; the stored view is
                // only reset, which does nothing if it is null or disposed.
                if (PreDefinedZoomView == null && (f == null || f.Disposing || f.IsDisposed))
                {
                    WorkingObject.Instance.ZoomViewCompletion =
                        new valreza.ImageViewer.frmZoomView { Viewer = WorkingObject.Instance.Viewer };
                    WorkingObject.Instance.ZoomViewCompletion.LoadRegion();
                }
                else Reset();
            }
            catch (Exception e)
            {
                // Creation errors are logged and swallowed, so ShowZoomView continues with
                // whatever view is currently stored.
                _log.Error(e);
            }
        }

        public IZoomViewCompletion ShowZoomView()
        {
            CreateZoomView();

            if (ZoomViewCompletion != null)
                valreza.ImageViewer.User32Tools.ShowInactiveTopmost(ZoomViewCompletion as Form);

            return ZoomViewCompletion;
        }

        public void HideZoomView()
        {
            if (ZoomViewCompletion != null && !ZoomViewCompletion.Disposing && !ZoomViewCompletion.IsDisposed)
                ZoomViewCompletion.Hide();
        }

        public void CloseZoomView()
        {
            if (ZoomViewCompletion != null && !ZoomViewCompletion.Disposing && !ZoomViewCompletion.IsDisposed)
                ZoomViewCompletion.Close();
        }

        private static IZoomViewCompletion ZoomViewCompletion
        {
            get
            {
                Debug.Assert(WorkingObject.Instance != null);
                return WorkingObject.Instance.ZoomViewCompletion;
            }
        }

        public void Reset()
        {
            if (ZoomViewCompletion != null && !ZoomViewCompletion.Disposing && !ZoomViewCompletion.IsDisposed)
                ZoomViewCompletion.Reset();
        }

        #endregion
    }
}
