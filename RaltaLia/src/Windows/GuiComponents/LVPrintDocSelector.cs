/*
 * Shows a dialog with one checkbox per document name and keeps two tables keyed by that name:
 * mTable holds the checkbox controls and mValuesTable holds the last accepted checked state.
 * BuildControl rebuilds both tables whenever Documents is set, checking every box. OK copies the
 * checkbox states into the values table and raises ValuesChanged. Cancel or closing the window
 * restores the checkboxes from the values table. Closing is cancelled and the form is only hidden,
 * so the same instance and its accepted values can be shown again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Reflection;
using System.Resources;
using RaltaLia.Localization;

namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// Summary description for LVPrintDocSelector.
	/// </summary>
	internal class LVPrintDocSelector : RaltaLia.Windows.Forms.LVForm, ITranslatableContainer
	{
		private RaltaLia.Windows.Forms.LVButton mOkButton;
		private RaltaLia.Windows.Forms.LVButton mCancelButton;
		private RaltaLia.Windows.Forms.LVGroupBox mGroupBox;
		protected RaltaLia.Windows.Forms.LVLanguagePropertyProvider mLanguageProvider;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private EventHandler	fm = null;
		protected string[]		mDocuments;
		protected Hashtable		mTable;
		protected Hashtable		mValuesTable;

		#region Constructor

		///<summary>
		/// <para>Initializes a new instance of the <see cref="LVPrintDocSelector"/> Class. </para>
		///</summary>

		public LVPrintDocSelector()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
	
			// Registers this form's language provider in the shared table, keyed by the form
			// itself.
			LVLanguage.LanguagePropertyProviderHashtable.Add(this, mLanguageProvider);

			mTable = new Hashtable();
			mValuesTable = new Hashtable();
			// An empty array makes the BuildControl call below loop zero times and leave the size
			// unchanged, but both tables must already exist for it.
			mDocuments = new string[0];

			BuildControl();
			SetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
		}

		#endregion
		#region ResourceManager
		///<summary>
		/// <para>Returns this module's ressource manager</para>
		///</summary>

		[ComVisibleAttribute(true)]
		public ResourceManager GetRessMgr()
		{
			return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
		}


		#endregion
		#region Public Methods

		/// <summary>
		/// Change the text of a LVPrintDocSelectorItem.
		/// </summary>
		[ComVisibleAttribute(true)]
		public void ChangedCheckBoxText(string aID, string aTest)
		{
			((CheckBox)mTable[aID]).Text = aTest;
		}

		/// <summary>
		/// Change the check state of a LVPrintDocSelectorItem.
		/// </summary>
		[ComVisibleAttribute(true)]
		public void ChangedCheckBoxValue(string aID, bool aChecked)
		{
			((CheckBox)mTable[aID]).Checked = aChecked;
			// Also updates the accepted value, so a later Cancel keeps this state instead of
			// reverting it. Listeners are notified the same way as after OK.
			mValuesTable[aID] = aChecked;
			
			if (fm != null) fm(this, new EventArgs());
		}

		/// <summary>
		/// Check state of a LVPrintDocSelectorItem.
		/// </summary>
		[ComVisibleAttribute(true)]
		public bool this[string aDoc] 
		{
			[ComVisibleAttribute(true)]
			get
			{
				// A name that is not a listed document gives null from the Hashtable, and unboxing
				// it to bool throws.
				return (bool)mValuesTable[aDoc];
			}

			[ComVisibleAttribute(true)]
			set
			{
				// Only the stored value changes, not the checkbox. A later Cancel or close copies
				// it into the checkbox.
				mValuesTable[aDoc] = value;
			}
		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Document string to use in LVPrintDocSelector.
		/// </summary>
		[ComVisible(true)] 
		public string[] Documents
		{
			[ComVisible(true)] 
			get
			{
				return mDocuments;
			}

			[ComVisible(true)] 
			set
			{
				mDocuments = value;
				// Rebuilding drops earlier check states, and every document starts checked again.
				// A duplicate name makes Hashtable.Add throw in BuildControl.
				BuildControl();
			}
		}

		#endregion
		#region Events

		/// <summary>
		///   An event handler for handling changes of check box state.
		/// </summary>

		public event EventHandler ValuesChanged
		{
			[ComVisible(true)]
			add
			{
				EventHandler	f = fm;
				EventHandler	f_prev;

				// Compare-and-swap loop: if another thread changed fm between the read and the
				// exchange, it retries with the new list so no concurrent subscription is lost.
				do
				{	
					f_prev = f;
					EventHandler combined = (EventHandler)Delegate.Combine(f_prev, value);
					f = System.Threading.Interlocked.CompareExchange(ref fm, combined, f_prev);
				}
				while (f != f_prev);
			}

			[ComVisible(true)]
			remove
			{
				EventHandler	f = fm;
				EventHandler	f_prev;

				do
				{	
					f_prev = f;
					EventHandler removed = (EventHandler)Delegate.Remove(f_prev, value);
					f = System.Threading.Interlocked.CompareExchange(ref fm, removed, f_prev);
				}
				while (f != f_prev);
			}

		}

		#endregion
		#region Extended Methods

		protected void BuildControl()
		{
			// Old checkboxes leave the group box before the tables that reference them are
			// cleared.
			foreach (CheckBox oldItem in mTable.Values)
				mGroupBox.Controls.Remove(oldItem);
			mTable.Clear();
			mValuesTable.Clear();

			CheckBox CheckBoxItem = null;
			for (int i = 0; i < mDocuments.Length; i++)
			{
				CheckBoxItem = new CheckBox();
				//add the controls to the form.
				mGroupBox.Controls.Add(CheckBoxItem);

				// Each row sits 28 pixels lower: the third document (i = 2) is placed at y = 24 +
				// 56 = 80.
				CheckBoxItem.Location = new Point(20, 24+ (i * 28));
				CheckBoxItem.Name = "checkBox"+i;
				CheckBoxItem.Size = new Size(332, 24);
				CheckBoxItem.TabIndex = 0;
				CheckBoxItem.Text = mDocuments[i];

				CheckBoxItem.Checked = true;
				mTable.Add(mDocuments[i], CheckBoxItem);
				mValuesTable.Add(mDocuments[i], true);

			}

			if (CheckBoxItem != null)
			{
				// The form grows to fit the last box plus 120 pixels. For three documents that is
				// 80 + 24 + 120 = 224. With no documents the size stays as it was.
				Size = new Size(Size.Width, (CheckBoxItem.Location.Y + CheckBoxItem.Size.Height) + 120);
			}
		}

		protected void AcceptChanges()
		{
			// Copies each checkbox state into the accepted values. ValuesChanged is raised even
			// when nothing changed.
			for (int i = 0; i < mDocuments.Length; i++)
				mValuesTable[mDocuments[i]] = ((CheckBox)mTable[mDocuments[i]]).Checked;
			
			if (fm != null) fm(this, new EventArgs());
		}

		protected void CancelChanges()
		{
			for (int i = 0; i < mDocuments.Length; i++)
				((CheckBox)mTable[mDocuments[i]]).Checked = (bool)mValuesTable[mDocuments[i]];
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mGroupBox = new RaltaLia.Windows.Forms.LVGroupBox();
			this.mOkButton = new RaltaLia.Windows.Forms.LVButton();
			this.mCancelButton = new RaltaLia.Windows.Forms.LVButton();
			this.mLanguageProvider = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(this.components);
			this.SuspendLayout();
			// 
			// mGroupBox
			// 
			this.mGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.mGroupBox.Location = new System.Drawing.Point(16, 16);
			this.mGroupBox.Name = "mGroupBox";
			this.mGroupBox.Size = new System.Drawing.Size(360, 80);
			this.mGroupBox.TabIndex = 0;
			this.mGroupBox.TabStop = false;
			this.mGroupBox.Text = "Documents to print";
			this.mLanguageProvider.SetTranslationID(this.mGroupBox, "LKEY_27");
			// 
			// mOkButton
			// 
			this.mOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mOkButton.Location = new System.Drawing.Point(216, 112);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.TabIndex = 1;
			this.mOkButton.Text = "OK";
			this.mLanguageProvider.SetTranslationID(this.mOkButton, "LKEY_24");
			this.mOkButton.Click += new System.EventHandler(this.mOkButton_Click);
			// 
			// mCancelButton
			// 
			this.mCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.Location = new System.Drawing.Point(304, 112);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.TabIndex = 2;
			this.mCancelButton.Text = "Cancel";
			this.mLanguageProvider.SetTranslationID(this.mCancelButton, "LKEY_25");
			this.mCancelButton.Click += new System.EventHandler(this.mCancelButton_Click);
			// 
			// LVPrintDocSelector
			// 
			this.AcceptButton = this.mOkButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.mCancelButton;
			this.ClientSize = new System.Drawing.Size(392, 151);
			this.Controls.Add(this.mCancelButton);
			this.Controls.Add(this.mOkButton);
			this.Controls.Add(this.mGroupBox);
			this.Name = "LVPrintDocSelector";
			this.mHelpProvider.SetShowHelp(this, true);
			this.Text = "Print Document Selector";
			this.mLanguageProvider.SetTranslationID(this, "LKEY_26");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CancelChanges();
			// Cancelling the close and hiding keeps the form and its accepted states alive for the
			// next display.
			e.Cancel = true;
			Hide();
		}

		#region Event handling.

		///<summary>
		///Called when the user presses the 'ok' button.
		///</summary>
		private void mOkButton_Click(object sender, System.EventArgs e)
		{
			AcceptChanges();
			Hide();
		}

		///<summary>
		///Called when the user presses the 'cancel' button. 
		///</summary>
		private void mCancelButton_Click(object sender, System.EventArgs e)
		{
			CancelChanges();
			Hide();
		}

		#endregion
	}
}
