using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using RaltaLia.AcqInterfaces;
using RaltaLia.Acq;

namespace RaltaLia.Windows.GuiComponents {
	/// <summary>
	/// Represents a document with test points.
	/// </summary>
	internal class LVTpDrawingDocument : LVDrawingDocument {
		#region Protected members
		/// <summary>Probe Controller</summary>
		protected IProbeController probeController;
		#endregion

		#region Methods::Public
		#region Methods::Public::Constructors
		/// <summary>Constructor.</summary>
		public LVTpDrawingDocument() {
		}

		/// <summary>Constructor. The factory must have an instance of IProbeController, otherwise the <see cref="LVTpDrawingDocument"/> will not work.</summary>
		/// <param name="factory">Factory object containing an instance of IProbeController.</param>
		public LVTpDrawingDocument(IFactory factory) {
			// The cast throws if the factory returns another type. If it returns null, the probe
			// events below are ignored without error.
			probeController = (IProbeController)factory.GetInstanceOf(typeof(IProbeController));
		}
		#endregion

		#region Methods::Public::Others
		#region Methods::Public::Others::TestPoints
		/// <summary>
		/// Initializes controls.
		/// </summary>
		protected override void InitializeControl() {
			// The base initialization must run first, because mSchemasDisplayPanel is used below.
			base.InitializeControl();
			// Test points are prepared before the dock events are subscribed, so this preparation
			// raises no probe handling here.
			PrepareTps();
			mSchemasDisplayPanel.DockedProbe += new EventHandler(OnDockedProbe);
			mSchemasDisplayPanel.UnDockedProbe += new EventHandler(OnUnDockedProbe);
		}


		/// <summary>Drags a probe.</summary>
		/// <param name="anIndice">Indice of the probe.</param>
		[ComVisible(true)]
		public void DragProbe(int anIndice) {
			mSchemasDisplayPanel.DragProbe(anIndice);
		}


		/// <summary>Load probes.</summary>
		/// <param name="probes">Data for probes.</param>
		[ComVisible(true)]
		public void LoadProbes(LVInteractiveDisplayPanel.LVProbeImage[] probes) {
			mSchemasDisplayPanel.SetProbeImages(probes);

		}


		/// <summary>Prepares the test points.</summary>
		protected virtual void PrepareTps() {
		}
		#endregion
		#endregion
		#endregion

		#region Methods::Private
		#region Methods::Private::Docking
		/// <summary>Event for docked probe.</summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event parameters</param>
		protected virtual void OnDockedProbe(object sender, EventArgs e) {
			// The handler assumes the event args are always LVProbeEventArgs; any other type
			// throws InvalidCastException.
			int aIndice = ((LVProbeEventArgs)e).ID;
			int tp = ((LVProbeEventArgs)e).TP;
			BrireTro instrument = ((LVProbeEventArgs)e).Instrument;
			if(probeController != null) {
				// The third argument is always 0 here and in RemoveProbe, so both calls address
				// the same probe entry.
				probeController.SetProbe(aIndice, (int)instrument, 0, tp);
			}

		}

		/// <summary>Event for undocked probe.</summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event parameters</param>
		protected virtual void OnUnDockedProbe(object sender, EventArgs e) {
			int aIndice = ((LVProbeEventArgs)e).ID;
			int tp = ((LVProbeEventArgs)e).TP;
			BrireTro instrument = ((LVProbeEventArgs)e).Instrument;

			if(probeController != null) {
				probeController.RemoveProbe(aIndice, (int)instrument, 0, tp);
			}
		}
		#endregion
		#endregion
	}
}
