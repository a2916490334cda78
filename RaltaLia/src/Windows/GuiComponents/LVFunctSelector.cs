/*
 * A dialog that lets the user pick one module functionality from an array of ModuleInfo and choose
 * whether it should work stand-alone. The constructor picks a display mode from the array length,
 * then either shows one icon and name or fills an owner-drawn icon list, sets its spacing through
 * LVM_SETICONSPACING and sizes the form from the list's lowest item. mSelection is the shared
 * result: OK or double-click stores the list index and hides the form, while Cancel or closing
 * without OK resets it to -1. SelectedFunctionality reads mSelection after the dialog is
 * dismissed. Each time the form becomes visible, selection, checkbox and OK flag are reset.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

using System.Resources;

using RaltaLia.Localization;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;


namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// Dialog used to select the functionality of a module.
	/// </summary>
	internal class LVFunctSelector : LVForm, ITranslatableContainer
	{
		#region Attributes
		/// <summary>
		/// Index into mModuleInfos of the chosen functionality, or -1 when nothing is chosen.
		/// </summary>
		private int mSelection;
		/// <summary>
		/// Set once in the constructor from the item count; it drives the layout and whether the
		/// selection is implicit.
		/// </summary>
		private FunctionnalyMode functMode;
		/// <summary>
		/// Base form height for the modes above six items; the list's measured height is added to
		/// it.
		/// </summary>
		private const int FRAME_HEIGHT = 175;
		#endregion

		#region Methods
		/// <summary>
		/// Sets the spacing used between the functionality icons
		/// The icons would otherwise be ridiculously spaced otherwise
		/// </summary>
		private void SetIconSpacing()
		{
			// Measures on the list's own window so text sizes match what the list renders.
			Graphics g = Graphics.FromHwnd( mFunctList.Handle );
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			SizeF sizeF;
			// Width is one item's width so labels wrap as they will in the list; the 500 height
			// leaves room for wrapped lines.
			sizeF = new SizeF( mFunctList.Items[0].Bounds.Width, 500.0f );
			
			//calculate the label with the largest size (used to take the 
			//maximum required space for spacing
			int labelsHeight = 0;
			foreach(LVModule.ModuleInfo moduleInfo in mModuleInfos)
			{
				// The tallest wrapped name sets the row height, so no label overlaps the row
				// below.
				SizeF labelSizeF = g.MeasureString( moduleInfo.Name, mFunctList.Font, sizeF, stringFormat );
				if( labelSizeF.Height > labelsHeight )
					labelsHeight = (int)labelSizeF.Height;
			}
			
			//calculate the required size for the icon plus label
			int spacing = mFunctList.Items[0].Bounds.Width;
			// LVM_SETICONSPACING takes the width in the low word and the height in the high word,
			// e.g. a 40 px icon, a 30 px label and 5 px give 75 << 16.
			spacing |= ( ( mFunctList.LargeImageList.ImageSize.Height + labelsHeight + 5 )  << 16 );
 
			//Use the winapi call LVM_SETICONSPACING to set the proper spacing.
			Win32.SendMessage(((UInt32)(mFunctList.Handle.ToInt32())),Win32.LVM_SETICONSPACING,0, spacing);

		}

		/// <summary>
		/// Retreive the Height of the List. This code is done to resize the form properly
		/// so the icons are displayed correctly
		/// </summary>
		private int GetListViewHeight()
		{
			// Stays 0 for an empty list; otherwise it is the lowest item bottom in list client
			// coordinates.
			int height = 0;
			foreach(ListViewItem lvi in mFunctList.Items)
				//if the size is better, apply it!
				if(lvi.Bounds.Bottom>height)
					height = lvi.Bounds.Bottom;
			return height;
		}
		#endregion

		#region Accessors
		[ComVisible(true)]
		public ResourceManager GetRessMgr()
		{
			return LVLanguage.GetTranslateResManager(System.Reflection.Assembly.GetExecutingAssembly());
		}

		[ComVisible(true)]
		public LVModule.ModuleInfo SelectedFunctionality
		{
			get
			{
				if (mSelection > -1)
				{
					// Unchecked means Connect and checked means StandAlone; the mode is written
					// into the stored entry on every read.
					if (!mCheckBox.Checked)
						mModuleInfos[mSelection].ConnectionMode = ModuleConnectionMode.Connect;
					else
						mModuleInfos[mSelection].ConnectionMode = ModuleConnectionMode.StandAlone;

					return mModuleInfos[mSelection];
				}
				// Null after Cancel, after closing without OK, or when nothing was picked.
				return null;
			}
		}

		[ComVisible(true)]
		public bool ShouldBeUsedStandalone
		{
			// Kept in step with the checkbox by mCheckBox_CheckedChanged.
			get { return mbShouldBeUsedStandaloneFlag; }
		}
		#endregion

		#region Default Code
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructors and Destructors
		public LVFunctSelector(LVModule.ModuleInfo[] moduleInfos)
		{
			// Modes by count: 1 is Single, 2–6 Multi, 7–9 MoreThan6, 10–12 MoreThan9, 13 or more
			// MoreThan12; e.g. 10 items give MoreThan9, and an empty array falls through to Multi.
			functMode = FunctionnalyMode.Multi;
			mSelection = -1;

			//choose the display mode according to the number of functionalities
			if(moduleInfos.Length == 1)
			{
				functMode = FunctionnalyMode.Single;
			}
			else if(moduleInfos.Length > 12)
			{
				functMode = FunctionnalyMode.MoreThan12;
				
			}
			else if(moduleInfos.Length > 9)
			{
				functMode = FunctionnalyMode.MoreThan9;
			}  
			else if(moduleInfos.Length > 6)
			{
				functMode = FunctionnalyMode.MoreThan6;
			}
			else 
			{
				functMode = FunctionnalyMode.Multi;
			}
				
			InitializeComponent();
			// Registers this form's provider so SetLanguage can translate its controls.
			LVLanguage.LanguagePropertyProviderHashtable.Add(this, lvLanguagePropertyProvider1);
			

			// make a copy of the local array
			mModuleInfos = new LVModule.ModuleInfo[moduleInfos.Length];
			Array.Copy( moduleInfos, mModuleInfos, moduleInfos.Length );

			int i = 0;
			if(functMode == FunctionnalyMode.Single)
			{
				// With one choice, index 0 is preselected and OK is enabled; a picture and label
				// replace the list.
				mSelection = 0;
				mOKBtn.Enabled = true;
				mFunctList.Visible = false;
				mFunctLbl.Visible = false;
				this.Size = new System.Drawing.Size( 296,192 );
				mPictureBox.Visible = true;
				mPictureBox.Image = mModuleInfos[0].Icon;
				mLabel.Visible = true;
				mLabel.Text = mModuleInfos[0].Name;
			}
			else
			{
				//place the icons of the different functional slaves
				foreach (LVModule.ModuleInfo moduleInfo in mModuleInfos)
				{
					mIconList.Images.Add(moduleInfo.Icon);
					// Item i uses image i, so a list index is also the index into mModuleInfos.
					mFunctList.Items.Add(new ListViewItem(moduleInfo.Name, i++));
				}

				// SetIconSpacing reads this image size for the row height, so it must be set
				// first.
				mIconList.ImageSize = new Size(40,40);
				SetIconSpacing();

				//set the initial form size
				if(functMode == FunctionnalyMode.MoreThan6)
					this.Size = new System.Drawing.Size(320,FRAME_HEIGHT);

				else if(functMode == FunctionnalyMode.MoreThan9)
					this.Size = new System.Drawing.Size(403,FRAME_HEIGHT);

				else if(functMode == FunctionnalyMode.MoreThan12)
					this.Size = new System.Drawing.Size(403,FRAME_HEIGHT);

				else
					this.Size = new System.Drawing.Size(320,305);

				//resize the form to fit the list items when there are more than 6 functionalities
				int totalheight = this.GetListViewHeight();
				// The first sizing fixes the width so items lay out in columns, then the list is
				// measured; e.g. MoreThan6 with a bottom of 150 gives 320×325, while Multi keeps
				// 320×305.
				if(functMode == FunctionnalyMode.MoreThan6)
					this.Size = new System.Drawing.Size(320,FRAME_HEIGHT+totalheight);

				else if(functMode == FunctionnalyMode.MoreThan9)
					this.Size = new System.Drawing.Size(403,FRAME_HEIGHT+totalheight);

				else if(functMode == FunctionnalyMode.MoreThan12)
					this.Size = new System.Drawing.Size(403,FRAME_HEIGHT+totalheight);
				

				else
					this.Size = new System.Drawing.Size(320,305);
				
			}

			// Runs after InitializeComponent so all translatable controls exist.
			SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Default code X 2

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mFunctLbl = new RaltaLia.Windows.Forms.LVLabel();
			this.mFunctList = new System.Windows.Forms.ListView();
			this.mIconList = new System.Windows.Forms.ImageList(this.components);
			this.mCheckBox = new RaltaLia.Windows.Forms.LVCheckBox();
			this.mOKBtn = new RaltaLia.Windows.Forms.LVButton();
			this.mCancelBtn = new RaltaLia.Windows.Forms.LVButton();
			this.lvLanguagePropertyProvider1 = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(this.components);
			this.mPictureBox = new System.Windows.Forms.PictureBox();
			this.mLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// mFunctLbl
			// 
			this.mFunctLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mFunctLbl.Location = new System.Drawing.Point(16, 8);
			this.mFunctLbl.Name = "mFunctLbl";
			this.mFunctLbl.Size = new System.Drawing.Size(320, 16);
			this.mFunctLbl.TabIndex = 0;
			this.mFunctLbl.Text = "Functionality 1";
			this.lvLanguagePropertyProvider1.SetTranslationID(this.mFunctLbl, "LKEY_3");
			// 
			// mFunctList
			// 
			this.mFunctList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mFunctList.HideSelection = false;
			this.mFunctList.LargeImageList = this.mIconList;
			this.mFunctList.Location = new System.Drawing.Point(16, 32);
			this.mFunctList.MultiSelect = false;
			this.mFunctList.Name = "mFunctList";
			this.mFunctList.OwnerDraw = true;
			this.mFunctList.Size = new System.Drawing.Size(280, 168);
			this.mFunctList.TabIndex = 1;
			this.mFunctList.UseCompatibleStateImageBehavior = false;
			this.mFunctList.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.mFunctList_DrawItem);
			this.mFunctList.SelectedIndexChanged += new System.EventHandler(this.mFunctList_SelectedIndexChanged);
			this.mFunctList.DoubleClick += new System.EventHandler(this.OnDoubleClick);
			// 
			// mIconList
			// 
			this.mIconList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.mIconList.ImageSize = new System.Drawing.Size(16, 16);
			this.mIconList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mCheckBox
			// 
			this.mCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mCheckBox.Location = new System.Drawing.Point(16, 208);
			this.mCheckBox.Name = "mCheckBox";
			this.mCheckBox.Size = new System.Drawing.Size(320, 16);
			this.mCheckBox.TabIndex = 2;
			this.mCheckBox.Text = "Work in stand-alone mode 1";
			this.lvLanguagePropertyProvider1.SetTranslationID(this.mCheckBox, "LKEY_4");
			this.mCheckBox.CheckedChanged += new System.EventHandler(this.mCheckBox_CheckedChanged);
			// 
			// mOKBtn
			// 
			this.mOKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mOKBtn.Enabled = false;
			this.mOKBtn.Location = new System.Drawing.Point(144, 232);
			this.mOKBtn.Name = "mOKBtn";
			this.mOKBtn.Size = new System.Drawing.Size(75, 23);
			this.mOKBtn.TabIndex = 3;
			this.mOKBtn.Text = "OK 1";
			this.lvLanguagePropertyProvider1.SetTranslationID(this.mOKBtn, "LKEY_5");
			this.mOKBtn.Click += new System.EventHandler(this.OnOkClick);
			// 
			// mCancelBtn
			// 
			this.mCancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelBtn.Location = new System.Drawing.Point(232, 232);
			this.mCancelBtn.Name = "mCancelBtn";
			this.mCancelBtn.Size = new System.Drawing.Size(75, 23);
			this.mCancelBtn.TabIndex = 4;
			this.mCancelBtn.Text = "Cancel 1";
			this.lvLanguagePropertyProvider1.SetTranslationID(this.mCancelBtn, "LKEY_6");
			this.mCancelBtn.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// mPictureBox
			// 
			this.mPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.mPictureBox.Location = new System.Drawing.Point(136, 40);
			this.mPictureBox.Name = "mPictureBox";
			this.mPictureBox.Size = new System.Drawing.Size(40, 40);
			this.mPictureBox.TabIndex = 5;
			this.mPictureBox.TabStop = false;
			this.mPictureBox.Visible = false;
			// 
			// mLabel
			// 
			this.mLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mLabel.Location = new System.Drawing.Point(16, 16);
			this.mLabel.Name = "mLabel";
			this.mLabel.Size = new System.Drawing.Size(280, 23);
			this.mLabel.TabIndex = 6;
			this.mLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.mLabel.Visible = false;
			// 
			// LVFunctSelector
			// 
			this.AcceptButton = this.mOKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.mCancelBtn;
			this.ClientSize = new System.Drawing.Size(314, 273);
			this.Controls.Add(this.mCancelBtn);
			this.Controls.Add(this.mOKBtn);
			this.Controls.Add(this.mCheckBox);
			this.Controls.Add(this.mFunctList);
			this.Controls.Add(this.mFunctLbl);
			this.Controls.Add(this.mLabel);
			this.Controls.Add(this.mPictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "LVFunctSelector";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Functionality  Selection 1";
			this.TopMost = true;
			this.lvLanguagePropertyProvider1.SetTranslationID(this, "LKEY_7");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers

		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			// Resets state on every showing so a reused dialog starts fresh.
			if (Visible)
			{
				if(functMode == FunctionnalyMode.Single)
				{
					mSelection = 0;
					mOKBtn.Enabled = true;
				}
				else
				{
					mSelection = -1;
					mOKBtn.Enabled = false;
				}
				mCheckBox.Checked = false;
				// Cleared so a later close without OK counts as a cancel.
				mOkButton = false;
			}
		}
		#endregion

		#region Events
		private void OnOkClick(object sender, System.EventArgs e)
		{
			// Set before hiding so OnClosing keeps the selection; Hide keeps the form so its
			// result can still be read.
			mOkButton = true;
			if(functMode == FunctionnalyMode.Single)
				mSelection = 0;
			else
				mSelection = mFunctList.SelectedIndices[0];
			this.Hide();
		}

		private void OnCancelClick(object sender, System.EventArgs e)
		{
			mSelection = -1;
			// Close raises Closing, which also leaves the selection at -1.
			Close();
		}

		/// <summary>
		/// Any close not preceded by OK or double-click clears the selection.
		/// </summary>
		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//if the X on the title bar is clicked, Cancel selection
			if(mOkButton == false)
				mSelection = -1;
		}

		private void mFunctList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// OK is only enabled while an item is selected; the index itself is read when OK is
			// clicked.
			if (mFunctList.SelectedItems.Count > 0)
			{
				mOKBtn.Enabled = true;
			}
			else
			{
				mOKBtn.Enabled = false;
				mSelection = -1;
			}
		}

		private void mCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (mCheckBox.Checked)
			{
				mbShouldBeUsedStandaloneFlag = true;
			}
			else
			{
				mbShouldBeUsedStandaloneFlag = false;
			}
		}

		private void OnDoubleClick(object sender, System.EventArgs e)
		{
			// Same steps as OnOkClick, so double-clicking an item accepts it.
			mOkButton = true;
			if(functMode == FunctionnalyMode.Single)
				mSelection = 0;
			else
				mSelection = mFunctList.SelectedIndices[0];
			this.Hide();
		}

		private void mFunctList_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e)
		{
			// Pixel gap between an item's icon and its label.
			const int iconTextSpacing = 2;
			StringFormat centeredStringFormat = new StringFormat();
			centeredStringFormat.Alignment = StringAlignment.Center;
			Font smallFont = new Font( e.Item.Font.FontFamily, 8.0f );

			SizeF eachItemTextSize = e.Graphics.MeasureString( e.Item.Text, smallFont, new SizeF( e.Bounds.Width, 500.0f ), centeredStringFormat );
			// Selected items use default drawing; the others get the icon at the item position and
			// an 8 pt centered label just below it.
			if( e.Item.Selected )
				e.DrawDefault = true;
			else
			{
				e.Graphics.DrawImage( e.Item.ImageList.Images[ e.Item.ImageIndex ], e.Item.Position );
				e.Graphics.DrawString( e.Item.Text, smallFont, Brushes.Black, new RectangleF( e.Item.Bounds.X, e.Item.Position.Y + e.Item.ImageList.ImageSize.Height + iconTextSpacing , e.Item.Bounds.Width, eachItemTextSize.Height ), centeredStringFormat );
			}
				
			
		}		
		#endregion

		#region Variables
		private LVModule.ModuleInfo[] mModuleInfos;
		private LVLanguagePropertyProvider lvLanguagePropertyProvider1;
		private bool mbShouldBeUsedStandaloneFlag;
		private System.Windows.Forms.PictureBox mPictureBox;
		private System.Windows.Forms.Label mLabel;
		private LVLabel mFunctLbl;
		private System.Windows.Forms.ListView mFunctList;
		private System.Windows.Forms.ImageList mIconList;
		private LVCheckBox mCheckBox;
		private LVButton mOKBtn;
		private LVButton mCancelBtn;
		bool mOkButton;
		#endregion
	}
}
