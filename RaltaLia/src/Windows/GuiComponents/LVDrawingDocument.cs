using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI.Docking;

namespace RaltaLia.Windows.GuiComponents {
	/// <summary>
	/// A document window that shows a drawing in an <see cref="LVInteractiveDisplayPanel"/>.
	/// </summary>
	internal class LVDrawingDocument : DockContent {
		#region Protected members
		/// <summary>The panel showing the drawing; made by InitializeControl.</summary>
		protected LVInteractiveDisplayPanel mSchemasDisplayPanel;
		/// <summary>The drawing given to LoadDrawing.</summary>
		protected XmlDocument mDrawing;
		#endregion

		#region Methods::Public
		/// <summary>Reads the drawing file that the document shows.</summary>
		/// <param name="fileName">Drawing file (XML with a drawing root).</param>
		[ComVisible(true)]
		public void LoadDrawing(string fileName) {
			mDrawing = new XmlDocument();
			mDrawing.Load(fileName);
			if(mSchemasDisplayPanel != null) {
				mSchemasDisplayPanel.LoadDrawing(mDrawing);
			}
		}
		#endregion

		#region Methods::Protected
		/// <summary>The controls are made when the document opens.</summary>
		protected override void OnLoad(EventArgs e) {
			InitializeControl();
			base.OnLoad(e);
		}

		/// <summary>Makes the display panel and shows the drawing in it.</summary>
		protected virtual void InitializeControl() {
			mSchemasDisplayPanel = new LVInteractiveDisplayPanel();
			mSchemasDisplayPanel.Dock = DockStyle.Fill;
			if(mDrawing != null) {
				mSchemasDisplayPanel.LoadDrawing(mDrawing);
			}
			Controls.Add(mSchemasDisplayPanel);
		}
		#endregion
	}
}
