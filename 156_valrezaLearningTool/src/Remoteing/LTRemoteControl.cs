/*
 * Hosts the learning form for a remoting client. Launch stores the arguments and starts a
 * dedicated STA thread whose RunForm builds frmLearning, applies headline and skin settings, and
 * blocks in ShowDialog. Once the form is shown, it loads the arguments through LoadFile. LoadFile
 * and Close pass arguments to the form's RemoteLearning on that thread via Invoke. Close resets
 * all three fields, which Launch needs before it can run again.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain;
using valreza.Learning.RemotingServer;
using Ninject;
using DevExpress.UserSkins;
using valreza.Learning.WinForms;

using LayoutFactory = valreza.AF.Presentation.LayoutFactory;

namespace valreza.LearningTool.Remoteing
{
	[Serializable]
	class LTRemoteControl : IRemoteControl
	{
		/// <summary>
		/// Volatile because the remoting caller writes it and the form thread reads it.
		/// </summary>
		private volatile RemotingArguments _args;
		[NonSerialized]
		private Thread _formThread;
		[NonSerialized]
		private frmLearning _form;

		/// <summary>
		/// Throws on null args, and throws OperationCanceledException while a form thread is
		/// registered. The thread is foreground so the process stays alive while the form is open,
		/// and STA as WinForms requires.
		/// </summary>
		public void Launch(RemotingArguments args)
		{
			if(null == args)
				throw new ArgumentNullException("args");
			_args = args;
			if(null != this._formThread)
				throw new System.OperationCanceledException("Form already in Use. Execute close() before!");

			this._formThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.RunForm));
			this._formThread.IsBackground = false;
			this._formThread.SetApartmentState(System.Threading.ApartmentState.STA);
			this._formThread.Start();
		}

		/// <summary>
		/// Signals logout by setting LogOut and clearing Launch, then hands these args to the form
		/// on its own thread, but only if the form still has a live window handle. The fields are
		/// cleared even when no form exists, so Launch works afterwards.
		/// </summary>
		public void Close()
		{
			if(null != this._args)
			{
				this._args.LogOut = true;
				this._args.Launch = false;
				frmLearning form = this._form;
				if(null != form && !form.IsDisposed && form.IsHandleCreated)
				{
					frmLearning.RemoteLearningDelegate d = new frmLearning.RemoteLearningDelegate(form.RemoteLearning);
					form.Invoke(d, new object[]{this._args});
				}
			}
			this._form = null;
			this._args = null;
			this._formThread = null;
		}

		/// <summary>
		/// Throws OperationCanceledException until RunForm has created the form. Invoke blocks the
		/// caller until RemoteLearning has run on the form thread.
		/// </summary>
		public void LoadFile(RemotingArguments args)
		{
			if(null == args)
				throw new ArgumentNullException("args");
			if(null == this._form)
				throw new System.OperationCanceledException("Learning Form not set");
			frmLearning.RemoteLearningDelegate d = new frmLearning.RemoteLearningDelegate(this._form.RemoteLearning);
			this._form.Invoke(d, new object[]{args});
		}

		public void ShutdownServer()
		{
			Application.Exit();
		}

		/// <summary>
		/// After construction or Close, _form is null, so a new form is built and wired to load the
		/// arguments once it is shown. Skin assemblies are registered before SetupLayout applies
		/// the skin taken from the args. Any exception is shown in a message box and ends the
		/// thread.
		/// </summary>
		private void RunForm()
		{
			try
			{
				if (_form == null)
				{
					valreza.CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.HeadlineImage = valreza.LearningTool.Properties.Resources.FileDirector_capturethis_top;
					valreza.CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.HeadlineBGColor = System.Drawing.Color.White;
					valreza.CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.HeadlineFGColor = System.Drawing.Color.Black;
					ShortCutListHelper.InitShortCutList();
					this._form = new frmLearning();
					this._form.RemoteArgs = this._args;
					this._form.Shown+=(this.frmLearning_Shown);
				}


				valreza.CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.DevExpressSkin = this._args.Skin;

				DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.BonusSkins).Assembly);
				DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.OfficeSkins).Assembly);
				LayoutFactory.SetupLayout(valreza.CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.DevExpressSkin);
				this._form.ShowDialog();
			}
			catch(Exception ex)
			{
				MessageBoxAdapter.Show(ex.ToString());
			}
			
		}

		/// <summary>
		/// Runs on the form thread, so the Invoke in LoadFile executes synchronously there.
		/// </summary>
		private void frmLearning_Shown(object sender, EventArgs e)
		{
			LoadFile(_args);
		}
	}
}
