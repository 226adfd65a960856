using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.WinForms.VectorFingerprints
{
	/// <summary>
	/// Klasse f¸r Multiselectionscontrol fÅr fingerprints und parameters
	/// </summary>
	public class FingerprintParameterMultiSelectionControl : ControlBase
	{
		#region Membervariablen

		/// <summary>
		/// Holds one entry per fingerprint whose row has reported a selection; fingerprints never
		/// reported have no key.
		/// </summary>
		private Dictionary<DmsVectorFingerprintV2, DmsParametersV2> _fpParamSelection;

		#endregion

		#region Komponenten

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Ctor

		/// <summary>
		/// Initialisiert eine neue Instanz von FingerprintParameterMultiSelectionControl.
		/// </summary>
		public FingerprintParameterMultiSelectionControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Methoden

		#region Properties

		/// <summary>
		/// Liefert das Dictionary mit den Auswahlen der Fingerprints und Parameter.
		/// </summary>
		public Dictionary<DmsVectorFingerprintV2, DmsParametersV2> FpParamSelection
		{
			get { return _fpParamSelection; }
			set { _fpParamSelection = value; }
		}

		#endregion

		#region Öffentlichen Methoden

		/// <summary>
		/// Öffentliche Methode zum initialisieren.
		/// </summary>
		/// <param name="fps">Liste mit Fingerprint Entities.</param>
		/// <param name="parameters">Liste mit Parametern.</param>
		public void Initialize(List<DmsVectorFingerprintV2> fps, List<DmsParametersV2> parameters)
		{
			bool lastRowWasLight = false;
			// A fresh map on every call, so picks from an earlier Initialize are not carried over.
			_fpParamSelection = new Dictionary<DmsVectorFingerprintV2, DmsParametersV2>();

			// Reverse a copy so the caller's list keeps its order.
			List<DmsVectorFingerprintV2> fpsReversed = new List<DmsVectorFingerprintV2>();
			fpsReversed.AddRange(fps);
			// Rows docked Top stack with the last added on top, so reversing makes the screen show
			// the fingerprints in the input order.
			fpsReversed.Reverse();


			foreach (DmsVectorFingerprintV2 fp in fpsReversed)
			{
				FingerprintParameterSelectionControl ctrl = new FingerprintParameterSelectionControl();
				// Subscribed before ctrl.Initialize so any SelectionChanged raised while the row
				// initializes is already recorded.
				ctrl.SelectionChanged += new FingerprintParameterSelectionControl.SelectionChangedEventHandler(ctrl_SelectionChanged);
				ctrl.Initialize(fp, parameters);
				ctrl.Dock = DockStyle.Top;
				// The first row is LightGray, then rows alternate with DarkGray.
				if (lastRowWasLight) ctrl.BackColor = System.Drawing.Color.DarkGray;
				else ctrl.BackColor = System.Drawing.Color.LightGray;
				lastRowWasLight = !lastRowWasLight;
				this.Controls.Add(ctrl);
			}
		}

		#endregion

		#region Eventhandlerroutinen

		/// <summary>
		/// Fingerprint-Parameter Selection changed.
		/// </summary>
		private void ctrl_SelectionChanged(object sender, FingerprintParameterSelectionControl.SelectionChangedEventArgs e)
		{
			// Keyed by fingerprint, so a later pick for the same fingerprint replaces the earlier
			// one instead of adding a second entry.
			if (!_fpParamSelection.ContainsKey(e.fp)) _fpParamSelection.Add(e.fp, e.param);
			else _fpParamSelection[e.fp] = e.param;
		}

		#endregion

		#region Interne Methoden

		#region Auto Generated Methods

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FingerprintParameterMultiSelectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Name = "UserControl1";
			this.Size = new System.Drawing.Size(518, 417);
			this.ResumeLayout(false);
		}

		#endregion

		#endregion

		#endregion
	}
}
