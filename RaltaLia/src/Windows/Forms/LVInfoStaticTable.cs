/*
 * Builds and manages a grid of static cells laid out as side-by-side columns, with an editable
 * title box above each column and a Clear button below each one next to a shared comment box.
 * BuildControl creates one LVInfoTableColumn, title and button per column and keeps them in
 * parallel lists that every other method indexes by the same column number. DestructControl tears
 * them down, and the ColumnCount and RowCount setters run both in turn. Widths come from stored
 * percentages and are recomputed by ResizeColumns and on every layout of the column panel.
 * Focusing a title or button selects its column, highlights its cells and loads its comment into
 * the shared box.
 */
using System;

using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Description résumée de LVInfoStaticTable.
	/// </summary>
	[ToolboxBitmap(typeof(LVStaticGrid), "Resources.LVInfoStaticTable.bmp")]
	internal class LVInfoStaticTable : System.Windows.Forms.UserControl, ITranslatable
	{
		//*************************************
		// ATTRIBUTES
		//*************************************
		private System.ComponentModel.Container components;

		/// <summary>
		/// Grid dimensions read by BuildControl. Both start at 1 and change only through the
		/// ColumnCount and RowCount setters, which rebuild the grid.
		/// </summary>
		private int mRowCount;
		private int mColumnCount;

		/// <summary>
		/// Parallel lists: entry i of mColumns, mTitles and mButtons belongs to column i, and entry
		/// i of mComments holds that column's comment text. The handlers find a sender's column by
		/// its position in these lists.
		/// </summary>
		protected ArrayList mColumns;
		protected ArrayList mTitles;
		protected ArrayList mButtons;
		protected ArrayList mComments;

		/// <summary>
		/// Index of the highlighted column whose comment is shown in mCommentsBox. It is reset to 0
		/// whenever the grid is torn down.
		/// </summary>
		protected int mSelectedColumn;
		protected Color mSelectedColor;
		protected Color mNonSelectedColor;
		
		#region .:: WinForm ::.
		private LVAntiFlickerPanel CommentsPanel;
		private LVAntiFlickerPanel TitlePanel;
		private LVAntiFlickerPanel ColumnPanel;
		private System.Windows.Forms.TextBox mCommentsBox;
		#endregion .:: End WinForm ::.
		
		#region Events

		/// <summary>
		/// Backing delegate for ColumnCleared. ClearColumn and the Clear buttons read it directly
		/// and invoke it with an LVIndexEventArgs carrying the column index.
		/// </summary>
		private System.EventHandler mColumnCleared = null;
		
		/// <summary>	
		/// Occurs when a column is cleared.
		/// </summary>
		
		public event System.EventHandler ColumnCleared
		{
			[ComVisible(true)]add
			{
				// Lock-free subscribe: combine with the current delegate and store the result only
				// if no other thread replaced the field in the meantime. Otherwise retry with the
				// newer value.
				System.EventHandler eventHandler = this.mColumnCleared;
				System.EventHandler eventHandler2;
				do 
				{
					eventHandler2 = eventHandler;
					System.EventHandler value2 = (System.EventHandler) System.Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<System.EventHandler>(ref this.mColumnCleared, value2, eventHandler2);
				} while (eventHandler != eventHandler2);
			}
			[ComVisible(true)]remove
			{
				// Same retry loop as add, removing the handler instead of combining it.
				System.EventHandler eventHandler = this.mColumnCleared;
				System.EventHandler eventHandler2;
				do 
				{
					eventHandler2 = eventHandler;
					System.EventHandler value2 = (System.EventHandler) System.Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<System.EventHandler>(ref this.mColumnCleared, value2, eventHandler2);
				} while (eventHandler != eventHandler2);
			}
		}
		#endregion
		//*************************************
		// BUILDERS / DESTROYER
		//*************************************
        /// <summary>
        /// Initialisation du controle LVInfoStaticTable
        /// </summary>
		public LVInfoStaticTable()
		{
			mRowCount = 1;
			mColumnCount = 1;

			mSelectedColumn = 0;
			mSelectedColor = Color.FromArgb(240, 245, 255);
			mNonSelectedColor = Color.FromArgb(255, 255, 255);

			// InitializeComponent must run first because it creates the panels and mCommentsBox
			// that the following lines and BuildControl use. It also attaches OnLayout before
			// mColumns exists, which is why OnLayout checks mColumns for null.
			InitializeComponent();


			// The lists must exist before BuildControl appends to them.
			mColumns = new ArrayList();
			mTitles = new ArrayList();
			mButtons = new ArrayList();
			mComments = new ArrayList();
			
			// Attachement des évènements
			this.mCommentsBox.ReadOnly = true;
			// The comment box starts read-only. A double-click unlocks it, and losing focus saves
			// its text to the selected column and locks it again.
			this.mCommentsBox.DoubleClick += new System.EventHandler(this.mCommentsBox_DoubleClick);
			this.mCommentsBox.LostFocus += new System.EventHandler(this.mCommentsBox_LostFocus);

            BuildControl();
			// Connection avec les langages
			LVLanguage.Translate += new System.EventHandler(OnTranslate);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Déconnection des langages
			LVLanguage.Translate -= new System.EventHandler(OnTranslate);

			// Disposing des données
			for(int i=0 ; i<this.mColumns.Count ; i++)
				for (int j=0 ; j<this[i].Count ; j++)
					this[i][j].Dispose();

			// Every cell of every column has been disposed just above, before the designer
			// components and the base control are released.
			if( disposing )
			{
                // Clean up components
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Construction du contrôle (affichage dynamique)
        /// </summary>
		[ComVisible(true)]
		public void BuildControl()
		{
			// A zero or negative count builds nothing and leaves the lists empty.
			if (mColumnCount>0 && mRowCount>0)
			{
				// Pixels left over after each column gets the whole-number base width. The first
				// refactorSize columns get one extra pixel so the columns fill the panel exactly.
				// For a client width of 232 and 4 columns: 231/4 = 57 and 231 - 228 = 3, so the
				// widths are 58, 58, 58 and 57 at x = 1, 59, 117 and 175.
				int refactorSize = 0; //pour compresser les composant tout en ajoutant des bordures plus grosse que 1px (basé sur le width dee la cellule)
				// Running x position shared by the next column, title and button. It starts at 1.
				int autoScrollshift = 1;

				// Calcul du facteur de normalisation pour l'affichage
				float normalisationFactor = (this.ColumnPanel.ClientSize.Width - 1)/this.mColumnCount;
				// The division on the line above is between ints, so the quotient is already whole
				// and Floor leaves it unchanged.
				normalisationFactor = (float) Math.Floor(normalisationFactor);

				// On ne centre pas en x pour les composants
				refactorSize = (this.ColumnPanel.ClientSize.Width - 1) - (int)(normalisationFactor*this.mColumnCount);

				// Insertion des colonnes
				for (int col=0 ; col<mColumnCount ; col++)
				{
					LVInfoTableColumn col2;
					// No spare pixels remain, so this column gets the base width.
					if (refactorSize == 0)
					{
						// Insertion des titres
						LVTextBox txt = new LVTextBox();
						txt.ReadOnly = true;
						txt.Text = "";
						txt.Location = new Point(autoScrollshift, 0);
						txt.Size = new Size((int)normalisationFactor, 20);
						txt.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						txt.TextAlign = HorizontalAlignment.Center;

						// Add returns the new index, which is used to reach the same box in the
						// list when wiring its handlers.
						int idx = mTitles.Add(txt);
						this.TitlePanel.Controls.Add((LVTextBox)mTitles[idx]);
						
						// Attachement des évènements
						((LVTextBox)mTitles[idx]).DoubleClick +=new EventHandler(this.mTitles_DoubleClick);
						((LVTextBox)mTitles[idx]).KeyDown +=new KeyEventHandler(this.mTitles_KeyDown);
						((LVTextBox)mTitles[idx]).LostFocus +=new EventHandler(this.mTitles_LostFocus);
						((LVTextBox)mTitles[idx]).GotFocus +=new EventHandler(this.Titles_GotFocus);


						// Insertion des colonnes
						col2 = new LVInfoTableColumn(new Point(autoScrollshift, 0), this.mRowCount, (int)normalisationFactor,(Form)this.TopLevelControl);
						
						// Insertion des boutons
						int idx2;
						// The Clear button takes the column's x position and width. It goes into
						// CommentsPanel, above the comment box, which starts at y 30.
						LVButton button = new LVButton();
						button.Text = "Clear";
						button.Location = new Point(autoScrollshift, 0);
						button.Size = new Size((int)normalisationFactor, 23);
						button.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						
						idx2 = mButtons.Add(button);
						CommentsPanel.Controls.Add((LVButton)mButtons[idx2]);

						// Attachement des évènements
						((LVButton)mButtons[idx2]).Click +=new EventHandler(this.mButtons_Click);
						((LVButton)mButtons[idx2]).GotFocus +=new EventHandler(this.Buttons_GotFocus);

						// On shift pour le prochain tour de boucle
						autoScrollshift = autoScrollshift + (int)normalisationFactor;
					}
					else
					{
						// Insertion des titres
						LVTextBox txt = new LVTextBox();
						txt.ReadOnly = true;
						txt.Text = "";
						txt.Location = new Point(autoScrollshift, 0);
						// This branch is one pixel wider than the base width, absorbing one
						// leftover pixel. refactorSize is decremented at the end of the branch.
						txt.Size = new Size((int)normalisationFactor + 1, 20);
						txt.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						txt.TextAlign = HorizontalAlignment.Center;
						
						int idx = mTitles.Add(txt);
						this.TitlePanel.Controls.Add((LVTextBox)mTitles[idx]);

						// Attachement des évènements
						((LVTextBox)mTitles[idx]).DoubleClick +=new EventHandler(this.mTitles_DoubleClick);
						((LVTextBox)mTitles[idx]).KeyDown +=new KeyEventHandler(this.mTitles_KeyDown);
						((LVTextBox)mTitles[idx]).LostFocus +=new EventHandler(this.mTitles_LostFocus);
						((LVTextBox)mTitles[idx]).GotFocus +=new EventHandler(this.Titles_GotFocus);

						// Insertion des colonnes
						col2 = new LVInfoTableColumn(new Point(autoScrollshift, 0), this.mRowCount, (int)normalisationFactor + 1, (Form)this.TopLevelControl);

						// Insertion des boutons
						int idx2;
						LVButton button = new LVButton();
						button.Text = "Clear";
						button.Location = new Point(autoScrollshift, 0);
						button.Size = new Size((int)normalisationFactor + 1, 23);
						button.Anchor = AnchorStyles.Top | AnchorStyles.Left;
						
						idx2 = mButtons.Add(button);
						CommentsPanel.Controls.Add((LVButton)mButtons[idx2]);
						
						// Attachement des évènements
						((LVButton)mButtons[idx2]).Click +=new EventHandler(this.mButtons_Click);
						((LVButton)mButtons[idx2]).GotFocus +=new EventHandler(this.Buttons_GotFocus);

						// On shift pour le prochain tour de boucle
						autoScrollshift = autoScrollshift + (int)normalisationFactor + 1;
						refactorSize--;
					}

					// Every column starts with an equal share, 25 each for 4 columns. OnLayout
					// converts WidthPercentage back into pixels on each layout of ColumnPanel.
					col2.WidthPercentage = 100f/(float)this.mColumnCount;
					int index = this.mColumns.Add(col2);
					// Only the column's panel is added to ColumnPanel; the LVInfoTableColumn
					// object itself stays in mColumns.
					this.ColumnPanel.Controls.Add(((LVInfoTableColumn)mColumns[index]).Panel);

					// Ajout colonne pour les commentaires
					mComments.Add("");
				}
			}
		}

		/// <summary>
		/// Sets column widths from percentages, one per column. The widths are truncated to pixels,
		/// and the leftover pixels go one each to the first columns, as in BuildControl. A null
		/// list, a length mismatch or an empty grid returns without any change.
		/// </summary>
		[ComVisible(true)]
		public void ResizeColumns(float[] aSizeTab)
		{
			int xLoc = 0;

			if (this.mColumns == null)
				return ;

			// Test sur les longeurs
			if (aSizeTab.Length != this.mColumns.Count)
				return ;

			// Test sur les colonnes
			if (this.mColumns.Count < 1)
				return ;

			// Calcul du facteur de normalisation pour l'affichage
			int xHeight = this.ColumnPanel.ClientSize.Width -1;
			// Holds the usable panel width in pixels (client width minus 1), the base for every
			// percentage below.
			float normalisationFactor = xHeight;
			for (int i=0 ; i<this.mColumns.Count ; i++)
			{
				// xLoc sums the truncated pixel widths so the unassigned remainder can be
				// measured.
				xLoc = xLoc + (int)((aSizeTab[i]/100) * (this.ColumnPanel.ClientSize.Width-1));
			}

			// Pixels still unassigned. With a usable width of 231 and sizes 33.3, 33.3 and 33.4,
			// the widths truncate to 76, 76 and 77, so xLoc is 229 and xRest is 2. The first two
			// columns then become 77 and the total is 231.
			int xRest = (int)(normalisationFactor - xLoc);	//sert a refactorisé les composant pour qu'il font mieux à l'interrieur de la zone

            
			// On ne centre pas en X
			if (xRest <= 0)
			{
				((LVInfoTableColumn)this.mColumns[0]).WidthPercentage = aSizeTab[0];
				((LVInfoTableColumn)this.mColumns[0]).Width = (int)((aSizeTab[0]/100)*normalisationFactor); 
				((LVTextBox)this.mTitles[0]).Size = new Size((int)((aSizeTab[0]/100)*normalisationFactor), ((LVTextBox)this.mTitles[0]).Size.Height);
				((LVButton)this.mButtons[0]).Size = new Size((int)((aSizeTab[0]/100)*normalisationFactor), ((LVButton)this.mButtons[0]).Size.Height);
			}
			// On recalcule en X
			else
			{
				((LVInfoTableColumn)this.mColumns[0]).WidthPercentage = aSizeTab[0];
				((LVInfoTableColumn)this.mColumns[0]).Width = (int)((aSizeTab[0]/100)*normalisationFactor) + 1;
				((LVTextBox)this.mTitles[0]).Size = new Size((int)((aSizeTab[0]/100)*normalisationFactor) + 1, ((LVTextBox)this.mTitles[0]).Size.Height);
				((LVButton)this.mButtons[0]).Size = new Size((int)((aSizeTab[0]/100)*normalisationFactor) + 1, ((LVButton)this.mButtons[0]).Size.Height);

				xRest--;
			}

			// Recalcule des tailles en X
			for (int i=1 ; i<this.mColumns.Count ; i++)
			{
				((LVInfoTableColumn)this.mColumns[i]).WidthPercentage = aSizeTab[i];
				((LVInfoTableColumn)this.mColumns[i]).Location = new Point(((LVInfoTableColumn)this.mColumns[i-1]).Location.X + ((LVInfoTableColumn)this.mColumns[i-1]).Width, ((LVInfoTableColumn)this.mColumns[i]).Location.Y);
				((LVTextBox)this.mTitles[i]).Location = new Point(((LVTextBox)this.mTitles[i-1]).Location.X + ((LVTextBox)this.mTitles[i-1]).Width, ((LVTextBox)this.mTitles[i]).Location.Y);
				((LVButton)this.mButtons[i]).Location = new Point(((LVButton)this.mButtons[i-1]).Location.X + ((LVButton)this.mButtons[i-1]).Width, ((LVButton)this.mButtons[i]).Location.Y);

				// The locations above are chained from the previous column's already-updated
				// position and width, and column 0 keeps its own location. A leftover pixel is
				// added to each column while xRest stays positive.
				if (xRest <= 0)
				{
					((LVInfoTableColumn)this.mColumns[i]).Width = (int)((aSizeTab[i]/100)*normalisationFactor);
					((LVTextBox)this.mTitles[i]).Size = new Size((int)((aSizeTab[i]/100)*normalisationFactor), ((LVTextBox)this.mTitles[i]).Size.Height);
					((LVButton)this.mButtons[i]).Size = new Size((int)((aSizeTab[i]/100)*normalisationFactor), ((LVButton)this.mButtons[i]).Size.Height);
				}
				else
				{
					((LVInfoTableColumn)this.mColumns[i]).Width = (int)((aSizeTab[i]/100)*normalisationFactor) + 1;
					((LVTextBox)this.mTitles[i]).Size = new Size((int)((aSizeTab[i]/100)*normalisationFactor) + 1, ((LVTextBox)this.mTitles[i]).Size.Height);
					((LVButton)this.mButtons[i]).Size = new Size((int)((aSizeTab[i]/100)*normalisationFactor) + 1, ((LVButton)this.mButtons[i]).Size.Height);
					
					xRest--;
				}
			}
		}

		/// <summary>
		/// Shows or hides the title and Clear button of a column; true shows them. The column's
		/// cells stay visible, and out-of-range indexes are ignored.
		/// </summary>
		[ComVisible(true)]
		public void SetTypeColumn(int aIndex, bool aType)
		{
			if (aIndex<0 || aIndex>=mTitles.Count)
				return ;

			if (aIndex>=mButtons.Count)
				return ;

			((Button)mButtons[aIndex]).Visible = aType;
			((TextBox)mTitles[aIndex]).Visible = aType;
		}

		//*************************************
		// PROPERTIES
		//*************************************
		[ComVisible(true)]
		public int ColumnCount
		{
			[ComVisible(true)]get {return this.mColumnCount;}
			// Changing the count tears down and rebuilds the whole grid. All cell contents are
			// lost, and ColumnCleared fires once per existing column during the teardown.
			[ComVisible(true)]set {this.mColumnCount = value; DestructControl(); BuildControl();}
		}

		[ComVisible(true)]
		public int RowCount
		{
			[ComVisible(true)]get {return this.mRowCount;}
			// Same full rebuild as ColumnCount.
			[ComVisible(true)]set {this.mRowCount = value; DestructControl(); BuildControl();}
		}


		/// <summary>
		/// Designer layout: the titles are at the top, the scrolling column panel is beneath them,
		/// and the comments panel is anchored to the bottom with the shared comment box under the
		/// Clear buttons. It also hooks ColumnPanel's Layout event to OnLayout.
		/// </summary>
		private void InitializeComponent()
		{
            this.CommentsPanel = new LVAntiFlickerPanel();
            this.mCommentsBox = new System.Windows.Forms.TextBox();
            this.TitlePanel = new LVAntiFlickerPanel();
            this.ColumnPanel = new LVAntiFlickerPanel();
            this.CommentsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CommentsPanel
            // 
            this.CommentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CommentsPanel.BackColor = System.Drawing.SystemColors.Control;
            this.CommentsPanel.Controls.Add(this.mCommentsBox);
            this.CommentsPanel.Location = new System.Drawing.Point(8, 96);
            this.CommentsPanel.Name = "CommentsPanel";
            this.CommentsPanel.Size = new System.Drawing.Size(232, 100);
            this.CommentsPanel.TabIndex = 0;
            // 
            // mCommentsBox
            // 
            this.mCommentsBox.AcceptsReturn = true;
            this.mCommentsBox.AcceptsTab = true;
            this.mCommentsBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mCommentsBox.Location = new System.Drawing.Point(0, 30);
            this.mCommentsBox.Multiline = true;
            this.mCommentsBox.Name = "mCommentsBox";
            this.mCommentsBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.mCommentsBox.Size = new System.Drawing.Size(232, 68);
            this.mCommentsBox.TabIndex = 0;
            this.mCommentsBox.Text = "";
            // 
            // TitlePanel
            // 
            this.TitlePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TitlePanel.BackColor = System.Drawing.SystemColors.Control;
            this.TitlePanel.Location = new System.Drawing.Point(8, 8);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(232, 20);
            this.TitlePanel.TabIndex = 1;
            // 
            // ColumnPanel
            // 
            this.ColumnPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ColumnPanel.AutoScroll = true;
            this.ColumnPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ColumnPanel.Location = new System.Drawing.Point(8, 24);
            this.ColumnPanel.Name = "ColumnPanel";
            this.ColumnPanel.Size = new System.Drawing.Size(232, 72);
            this.ColumnPanel.TabIndex = 2;
            this.ColumnPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnLayout);
            // 
            // LVInfoStaticTable
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ColumnPanel);
            this.Controls.Add(this.TitlePanel);
            this.Controls.Add(this.CommentsPanel);
            this.Name = "LVInfoStaticTable";
            this.Size = new System.Drawing.Size(248, 208);
            this.CommentsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		//*************************************
		// INDEXERS
		//*************************************
		[ComVisible(true)]
		public LVInfoTableColumn this[int index]
		{
			// Returns null for an index past the end; a negative index reaches ArrayList, which
			// throws.
			[ComVisible(true)]get						
			{
				if (mColumns.Count>index)
					return (LVInfoTableColumn)mColumns[index];
				else
					return null;
			}
			// Replaces only the list entry. The panel already in ColumnPanel and the column's
			// title and button stay as they were, and indexes past the end are ignored.
			[ComVisible(true)]set						
			{
				if (mColumns.Count>index)
					mColumns[index]=value;
			}
		}

		//*************************************
		// METHODS
		//*************************************
		[ComVisible(true)]
		public void ClearColumn(int aIndex)
		{
			// Empties the column's cells and title, erases its stored comment and blanks the
			// comment box even when another column is selected. It then raises ColumnCleared with
			// the index.
			if (this.mColumns.Count>aIndex && aIndex>=0)
			{
				((LVInfoTableColumn)this.mColumns[aIndex]).ClearColumn();
				((LVTextBox)mTitles[aIndex]).Text = "";
				mComments[aIndex] = "";
				mCommentsBox.Text = (string)mComments[aIndex];

				if (mColumnCleared != null)
                    mColumnCleared(this, new LVIndexEventArgs(aIndex));
			}
		}

		[ComVisible(true)]
		public void SetColumnTitle(int aIndex, string aTitle)
		{
			// Indexes past the end are ignored; a negative index reaches ArrayList, which throws.
			if (this.mTitles.Count>aIndex)
				((TextBox)mTitles[aIndex]).Text = aTitle;
		}

		[ComVisible(true)]
		public void SetColumnComment(int aIndex, string aComment)
		{
			// Only stores the text. The comment box shows it the next time this column's title or
			// button gets focus.
			if (this.mComments.Count>aIndex)
				mComments[aIndex] = aComment;
		}

		[ComVisible(true)]
		public ArrayList Buttons
		{
			// Returns the live list, so changes made through it act on the control's own buttons.
			[ComVisible(true)]get {return mButtons;}
		}

		[ComVisible(true)]
		public ArrayList Titles
		{
			[ComVisible(true)]get {return mTitles;}
		}

		[ComVisible(true)]
		public Color SelectedColor
		{
			[ComVisible(true)]get {return mSelectedColor;}
			// A new color applies from the next focus change; cells that are already highlighted
			// keep their current color.
			[ComVisible(true)]set {mSelectedColor = value;}
		}

		[ComVisible(true)]
		public Color NonSelectedColor
		{
			[ComVisible(true)]get {return mNonSelectedColor;}
			[ComVisible(true)]set {mNonSelectedColor = value;}
		}

		//*************************************
		// MEMBERS
		//*************************************
		/// <summary>
		/// Destruction du contrôle (affichage dynamique)
		/// </summary>
		protected void DestructControl()
		{
			// Each cell is disposed and its column cleared, which raises ColumnCleared for every
			// column, before the titles and buttons are disposed.
			for (int i=0 ; i<this.mColumns.Count ; i++)
			{
				for (int j=0 ; j<((LVInfoTableColumn)this.mColumns[i]).Count ; j++)
					((LVInfoTableColumn)this.mColumns[i])[j].Dispose();

				this.ClearColumn(i);
			}

			for (int i=0 ; i<this.mTitles.Count ; i++)
			{
				((LVTextBox)mTitles[i]).Dispose();
			}
			for (int i=0 ; i<this.mButtons.Count ; i++)
			{
				((LVButton)mButtons[i]).Dispose();
			}

			this.ColumnPanel.Controls.Clear();
			this.TitlePanel.Controls.Clear();
			// Walks backwards so RemoveAt does not shift controls that have not been visited yet.
			// The comment box is kept by its Name, so only the Clear buttons are removed.
			for (int i=this.CommentsPanel.Controls.Count-1 ; i>=0 ; i--)
			{
				if (this.CommentsPanel.Controls[i].Name != "mCommentsBox")
					this.CommentsPanel.Controls.RemoveAt(i);
			}
			// The lists are emptied so that BuildControl refills them from index 0.
			this.mColumns.Clear();
			this.mTitles.Clear();
			this.mButtons.Clear();
			this.mSelectedColumn = 0;
		}
		#region Events definitions
		/// <summary>
		/// Evènement déclenché lors du changement de parent 
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			// Cells are built with whatever top-level control exists at that moment, which may be
			// null before the control is placed on a form. Each parent change pushes the current
			// form to every cell, and the cast requires the top-level control to be a Form or
			// null.
			for (int i=0 ; i<this.mColumns.Count ; i++)
			{
				for (int j=0 ; j<((LVInfoTableColumn)this.mColumns[i]).Count ; j++)
					((LVInfoTableColumn)this.mColumns[i])[j].ParentForm = (Form)this.TopLevelControl;
			}

			base.OnParentChanged (e);
		}
		
		/// <summary>
		/// DoubleClick sur la boite de commentaires
		/// </summary>
		private void mCommentsBox_DoubleClick(object sender, EventArgs e)
		{
			this.mCommentsBox.ReadOnly = false;
		}

		/// <summary>
		/// Lostfocus sur la boite de commentaire
		/// </summary>
		private void mCommentsBox_LostFocus(object sender, EventArgs e)
		{
			// Saves the edited text into the selected column's slot. The guard skips this when no
			// columns exist.
			if (this.mComments.Count>0)
				mComments[this.mSelectedColumn] = this.mCommentsBox.Text;
			this.mCommentsBox.ReadOnly = true;
		}

		/// <summary>
		/// DoubleClick sur les titres
		/// </summary>
		private void mTitles_DoubleClick(object sender, EventArgs e)
		{
			((LVTextBox)sender).ReadOnly = false;
		}

		/// <summary>
		/// KeyDown sur les titres
		/// </summary>
		private void mTitles_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData includes modifier keys, so only a plain Return locks the title and
			// Shift+Return does not.
			if (e.KeyData == Keys.Return)
				((LVTextBox)sender).ReadOnly = true;
		}

		/// <summary>
		/// LostFocus sur les titres
		/// </summary>
		private void mTitles_LostFocus(object sender, EventArgs e)
		{
			((LVTextBox)sender).ReadOnly = true;
		}

		/// <summary>
		/// Click sur un bouton clear
		/// </summary>
		private void mButtons_Click(object sender, EventArgs e)
		{
			// Finds the column by reference to the clicked button. Unlike ClearColumn, it leaves
			// the title text in place.
			for (int i=0 ; i<this.mButtons.Count ; i++)
			{
				if (sender == mButtons[i])
				{
					// On efface les composants
					((LVInfoTableColumn)this.mColumns[i]).ClearColumn();

					this.mComments[i] = "";
					this.mCommentsBox.Text = (string)mComments[i];

					if (mColumnCleared != null)
                        mColumnCleared(this, new LVIndexEventArgs(i));
				}
			}
		}

		/// <summary>
		/// Changement des traductions
		/// </summary>
		[ComVisible(true)]
		public void OnTranslate(Object paramSender, System.EventArgs paramEvent)
		{
			// Looks up the form's language provider in the table carried by the translate event,
			// keyed by the top-level control, and asks it for this control's translation ID. With
			// no top-level control it only writes a console message. The cast requires the event
			// args to be LVTranslateEventArgs.
			string translationID = "";
			LVLanguagePropertyProvider propertyProvider = null;

			if (this.TopLevelControl != null)
			{
				propertyProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
			}
			else
				Console.WriteLine("TRADUCTION : Le parent de " + this.Name + " est null)");

			if (propertyProvider != null)
				translationID = propertyProvider.GetTranslationID(this);
		}

		/// <summary>
		/// Setfocus sur un des titres
		/// </summary>
		private void Titles_GotFocus(object sender, EventArgs e)
		{
			// On remet le backcolor à bLanc
			if (this.mColumns.Count>0)
				for (int j=0 ; j<((LVInfoTableColumn)this.mColumns[this.mSelectedColumn]).Count ; j++)
					((LVInfoTableColumn)this.mColumns[this.mSelectedColumn])[j].BackColor = this.mNonSelectedColor;

			// On recherche l'index sélectionné
			for (int i=0 ; i<this.mTitles.Count ; i++)
			{
				// The previously selected column has already been reset to mNonSelectedColor, so
				// only one column is highlighted at a time. A reference match finds the column,
				// which becomes selected: its cells take mSelectedColor and its comment fills the
				// box.
				if (sender == mTitles[i])
				{
					this.mSelectedColumn = i;
					// On met en couleur les composants
					for (int j=0 ; j<((LVInfoTableColumn)this.mColumns[i]).Count ; j++)
						((LVInfoTableColumn)this.mColumns[i])[j].BackColor = this.mSelectedColor;
					
					this.mCommentsBox.Text = (string)this.mComments[i];
				}
			}
		}

		/// <summary>
		/// Setfocus sur un des boutons
		/// </summary>
		private void Buttons_GotFocus(object sender, EventArgs e)
		{
			// Same selection logic as Titles_GotFocus, matched against the Clear buttons instead
			// of the titles.
			if (this.mColumns.Count>0)
				for (int j=0 ; j<((LVInfoTableColumn)this.mColumns[this.mSelectedColumn]).Count ; j++)
					((LVInfoTableColumn)this.mColumns[this.mSelectedColumn])[j].BackColor = this.mNonSelectedColor;

			for (int i=0 ; i<this.mButtons.Count ; i++)
			{
				if (sender == mButtons[i])
				{
					this.mSelectedColumn = i;
					// On met en couleur les composants
					for (int j=0 ; j<((LVInfoTableColumn)this.mColumns[i]).Count ; j++)
						((LVInfoTableColumn)this.mColumns[i])[j].BackColor = this.mSelectedColor;

					this.mCommentsBox.Text = (string)this.mComments[i];
				}
			}
		}

		/// <summary>
		/// Runs on every layout of ColumnPanel, such as a resize. It recomputes widths from the
		/// stored WidthPercentage values with the same truncate-and-spread-remainder rule as
		/// ResizeColumns, so the columns keep their proportions.
		/// </summary>
		private void OnLayout(object sender, LayoutEventArgs e)
		{
			int xLoc = 0;

			// Covers layouts that happen before the lists exist or while the grid is empty.
			if (this.mColumns == null || this.mColumns.Count < 1)
				return ;

			// Calcul du facteur de normalisation pour l'affichage
			int xHeight = this.ColumnPanel.ClientSize.Width -1;
			float normalisationFactor = xHeight;
			for (int i=0 ; i<this.mColumns.Count ; i++)
			{
				xLoc = xLoc + (int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100) * (this.ColumnPanel.ClientSize.Width-1));
			}

			// With 3 columns at 33.33 each and a client width of 200, the usable width is 199 and
			// each column truncates to 66. xLoc is 198 and xRest is 1, so the first column becomes
			// 67.
			int xRest = (int)(normalisationFactor - xLoc);	//sert a refactorisé les composant pour qu'il font mieux à l'interrieur de la zone

			// On ne centre pas en X
			if (xRest <= 0)
			{
				((LVInfoTableColumn)this.mColumns[0]).Width = (int)((((LVInfoTableColumn)this.mColumns[0]).WidthPercentage/100)*normalisationFactor); 
				((LVTextBox)this.mTitles[0]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[0]).WidthPercentage/100)*normalisationFactor), ((LVTextBox)this.mTitles[0]).Size.Height);
				((LVButton)this.mButtons[0]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[0]).WidthPercentage/100)*normalisationFactor), ((LVButton)this.mButtons[0]).Size.Height);
			}
			// On recalcule en X
			else
			{
				((LVInfoTableColumn)this.mColumns[0]).Width = (int)((((LVInfoTableColumn)this.mColumns[0]).WidthPercentage/100)*normalisationFactor) + 1;
				((LVTextBox)this.mTitles[0]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[0]).WidthPercentage/100)*normalisationFactor) + 1, ((LVTextBox)this.mTitles[0]).Size.Height);
				((LVButton)this.mButtons[0]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[0]).WidthPercentage/100)*normalisationFactor) + 1, ((LVButton)this.mButtons[0]).Size.Height);

				xRest--;
			}

			// Recalcule des tailles en X
			for (int i=1 ; i<this.mColumns.Count ; i++)
			{
				((LVInfoTableColumn)this.mColumns[i]).Location = new Point(((LVInfoTableColumn)this.mColumns[i-1]).Location.X + ((LVInfoTableColumn)this.mColumns[i-1]).Width, ((LVInfoTableColumn)this.mColumns[i]).Location.Y);
				((LVTextBox)this.mTitles[i]).Location = new Point(((LVTextBox)this.mTitles[i-1]).Location.X + ((LVTextBox)this.mTitles[i-1]).Width, ((LVTextBox)this.mTitles[i]).Location.Y);
				((LVButton)this.mButtons[i]).Location = new Point(((LVButton)this.mButtons[i-1]).Location.X + ((LVButton)this.mButtons[i-1]).Width, ((LVButton)this.mButtons[i]).Location.Y);

				if (xRest <= 0)
				{
					((LVInfoTableColumn)this.mColumns[i]).Width = (int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100)*normalisationFactor);
					((LVTextBox)this.mTitles[i]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100)*normalisationFactor), ((LVTextBox)this.mTitles[i]).Size.Height);
					((LVButton)this.mButtons[i]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100)*normalisationFactor), ((LVButton)this.mButtons[i]).Size.Height);
				}
				else
				{
					((LVInfoTableColumn)this.mColumns[i]).Width = (int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100)*normalisationFactor) + 1;
					((LVTextBox)this.mTitles[i]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100)*normalisationFactor) + 1, ((LVTextBox)this.mTitles[i]).Size.Height);
					((LVButton)this.mButtons[i]).Size = new Size((int)((((LVInfoTableColumn)this.mColumns[i]).WidthPercentage/100)*normalisationFactor) + 1, ((LVButton)this.mButtons[i]).Size.Height);
					
					xRest--;
				}
			}
		}
		#endregion
	}
}
