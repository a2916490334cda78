/*
 * Hosts a collapsible grid of LVStaticColumn objects under a category label with a plus/minus box.
 * BuildControl splits the width to the right of a 16-pixel margin evenly into columns, each with a
 * row count and, when item types are set, one comma-separated string per row. The RowCount,
 * ColumnCount and ItemTypes setters tear the grid down with DestructControl and rebuild it. Column
 * widths are kept as percentages of the client width minus 16 and reapplied on resize, while a
 * mouse drag on the gap between two columns moves pixels from one to the other. Clicking the box,
 * or calling ExpandGrid or CollapseGrid, switches the height between 16 and the saved normal
 * height and raises Expand or Collapse.
 */
namespace RaltaLia.Windows.Forms {
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Resources;

    using RaltaLia.Localization;
    [ToolboxBitmapAttribute(typeof(LVStaticGrid), "Resources.LVStaticGrid.bmp")]
    internal class LVStaticGrid : System.Windows.Forms.UserControl, ITranslatable {
        #region Attributs
        private Container components;                       // toujours obligatoire pour les controls!
        /// <summary>
        /// Backing delegate for the Collapse event; it is invoked after the grid shrinks to 16
        /// pixels.
        /// </summary>
        private EventHandler ev;
        /// <summary>
        /// Backing delegate for the Expand event; it is invoked after the saved height is restored.
        /// </summary>
        private EventHandler ew;
        #endregion Attributs


        #region Attributs protected
        protected Label mCategoryText;
        protected PictureBox PlusMinusPicture;
        /// <summary>
        /// Holds LVStaticColumn objects in left-to-right order; index i is also the drag index
        /// passed to ResizeColumn.
        /// </summary>
        protected ArrayList mColumns;
        /// <summary>
        /// Height to restore on expand; BuildControl sets it to the first column's height plus 16,
        /// and each collapse overwrites it with the current height.
        /// </summary>
        protected int mNormalHeight;
        /// <summary>
        /// Item-type strings last given through ItemTypes or BuildControl(string[]); when non-null,
        /// every rebuild goes through that overload so each row keeps its type.
        /// </summary>
        protected String[] mItemTypes;
        #endregion Attributs protected

        #region Attributs Private
		/// <summary>
		/// True from a mouse-down on a column gap until the next mouse-up; while set, mouse moves
		/// resize columns.
		/// </summary>
		private bool mResizeMode;
		/// <summary>
		/// Last mouse position during a drag, so each move applies only the delta since the
		/// previous move.
		/// </summary>
		private Point mOldMouse;
		/// <summary>
		/// Index of the column to the left of the gap under the cursor; a drag resizes it together
		/// with the column to its right.
		/// </summary>
		private int mResizeIndice;
		private Image mMinusImg;
		private Image mPlusImg;
		/// <summary>
		/// 1 when collapsed with the plus image shown, 0 when expanded with the minus image.
		/// </summary>
		private int mPlusOrMinus;
        #endregion Attributs Private

        #region Constructeur
        public LVStaticGrid(){
			// Both counts must be at least 1 before any build, since BuildControl divides by
			// mColumnCount and reads mColumns[0].
			mRowCount=1;
			mColumnCount=1;
            InitializeComponent();
			// Takes the designer height of 24 as the expanded height until BuildControl replaces
			// it.
			mNormalHeight = this.Size.Height;
			mOldMouse=new Point();
			mColumns = new ArrayList();
			CategoryText="";
			//Reconstruire!!!
			InitilizeImages();
			if (mItemTypes!=null){
				BuildControl(mItemTypes);
			}
			else{
				BuildControl();
			}

            // Dispose removes this handler from the static event.
            LVLanguage.Translate += new EventHandler(OnTranslate);
        }
        #endregion Constructeur
		protected int mRowCount;
		protected int mColumnCount;
		[ComVisible(true)]
		public void BuildControl(){
				// Each column is (Width - 16) / mColumnCount pixels wide, using integer division,
				// placed at x = 16 + i * (size + 1) and y = 16, below the label. Example: Width
				// 168 and 3 columns give size 50 at x = 16, 67 and 118. The top-level control is
				// cast to Form, so the cast throws if it is some other control type.
				this.Anchor=AnchorStyles.Top |AnchorStyles.Left |AnchorStyles.Right;
				this.mCategoryText.Size= new Size(this.Size.Width-16,16);
				
				int wColumnSize=(this.Size.Width-16)/this.mColumnCount;
				for(int i=0;i<this.mColumnCount;i++){
					LVStaticColumn wColumn = new LVStaticColumn(new Point(i*(wColumnSize+1)+16,16),this.mRowCount,wColumnSize,(Form)this.TopLevelControl);
					// The percentage is truncated to an int: 3 columns get 33 each, and OnResize
					// later hands out the leftover pixels.
					wColumn.WidthPercentage=(int)(100.0f/this.mColumnCount);
					int wIndex = this.mColumns.Add(wColumn);
 					// Only the column's Panel becomes a child control; the LVStaticColumn object
 					// itself lives in mColumns.
 					this.Controls.Add(((LVStaticColumn)this.mColumns[wIndex]).Panel);
					
				}
				// The expanded height is the first column's height plus 16 for the label strip.
				this.mNormalHeight= ((LVStaticColumn)(this.mColumns[0])).Height+16;
			
		}


		[ComVisible(true)]
		public void BuildControl(string[] aItemTypes){
				this.Anchor=AnchorStyles.Top |AnchorStyles.Left |AnchorStyles.Right;
				//calcul mItemType
				ArrayList warrayItemType = new ArrayList();
				// An empty array falls back to plain columns without strings and leaves mItemTypes
				// unchanged.
				if (aItemTypes.Length==0){
					BuildControl();
					return;
				}
				// The row count rises to at least the number of item types but never falls; extra
				// rows reuse the last type. Example: RowCount 4 with types {a, b} gives a, b, b,
				// b.
				if (this.mRowCount < aItemTypes.Length){
					this.mRowCount= aItemTypes.Length;
				}
				for(int i=0;i<this.mRowCount;i++){
					if (i < aItemTypes.Length){
						warrayItemType.Add(aItemTypes[i]);
					}
					else{
					warrayItemType.Add(aItemTypes[aItemTypes.Length-1]);
					}
				}

				String[] wItemTypes = (String[])(warrayItemType.ToArray(typeof(string)));
				// Stores the caller's array rather than the padded one, so a later rebuild pads it
				// again against the current RowCount.
				this.mItemTypes = aItemTypes;
				//Calcul arrayStringTable
				ArrayList warrayStringTable = new ArrayList();
				if(wItemTypes.Length!=0){
					// The number of column strings comes from the first item type only. Each item
					// type should split into at least this many entries. Columns past the last
					// entry repeat it, as rows repeat the last item type.
					int wArrayLenght = this.GetStringTable( wItemTypes[0]).Length;

					// The table is transposed: entry j holds, for every row i, the j-th comma
					// field of that row's type. Example: types "x,y" and "p,q" give {x, p} and {y,
					// q}.
					for(int j=0;j<wArrayLenght;j++){
						warrayStringTable.Add( new String[this.mRowCount]);
					}
					for(int i=0;i<this.mRowCount;i++){
						String[] wItemString = this.GetStringTable( wItemTypes[i]);
						for(int j=0;j<wArrayLenght;j++){
							((String[])warrayStringTable[j])[i]= wItemString[j];
						}
					}
				}
				this.mCategoryText.Size= new Size(this.Size.Width-16,16);
				
				int wColumnSize=(this.Size.Width-16)/this.mColumnCount;
				for(int i=0;i<this.mColumnCount;i++){
					// Column i takes string table entry i; columns past the end of the table reuse
					// the last entry through Math.Min.
					LVStaticColumn wColumn = new LVStaticColumn(new Point(i*(wColumnSize+1)+16,16),this.mRowCount,wColumnSize,(Form)this.TopLevelControl,(string[])(warrayStringTable[Math.Min(i, warrayStringTable.Count - 1)]));
					wColumn.WidthPercentage=(int)(100.0f/this.mColumnCount);
					int wIndex = this.mColumns.Add(wColumn);
 					this.Controls.Add(((LVStaticColumn)this.mColumns[wIndex]).Panel);
					
				}
				this.mNormalHeight= ((LVStaticColumn)(this.mColumns[0])).Height+16;
			
		}
		
		[ComVisible(true)]
		public int RowCount{
			[ComVisible(true)]
			get{
				return mRowCount;
			}
			[ComVisible(true)]
			set{
				// Every setter discards all columns and rebuilds with equal widths, so dragged
				// widths and hidden rows do not survive the change.
				this.mRowCount=value;
				this.DestructControl();
				if (mItemTypes!=null){
					BuildControl(mItemTypes);
				}
				else{
					BuildControl();
				}
			}
		}

		[ComVisible(true)]
		public int ColumnCount{
			[ComVisible(true)]
			get{
				return mColumnCount;
			}
			[ComVisible(true)]
			set{
				this.mColumnCount=value;
				this.DestructControl();
				if (mItemTypes!=null){
					BuildControl(mItemTypes);
				}
				else{
					BuildControl();
				}
			}
		}


		[ComVisible(true)]
		public String[] ItemTypes{
			[ComVisible(true)]
			get{
				return mItemTypes;
			}
			[ComVisible(true)]
			set{
				this.mItemTypes=value;
				this.DestructControl();
				if (mItemTypes!=null){
					BuildControl(mItemTypes);
				}
				else{
					BuildControl();
				}
			}
		}

		[ComVisible(true)]
		public string[] ColumnSizes
		{
			[ComVisible(true)]
			get
			{
				// Returns each column's WidthPercentage as text, in column order.
				ArrayList wArrayResult = new ArrayList();
				for (int i=0;i<mColumns.Count;i++)
				{
					wArrayResult.Add(((LVStaticColumn)mColumns[i]).WidthPercentage.ToString());
				}
				return (String[])(wArrayResult.ToArray(typeof(string)));
			}
			[ComVisible(true)]
			set
			{
					float[] wArray = new float[value.Length];
					for (int i=0;i<value.Length;i++){
						wArray[i]= (float)Convert.ToDouble(value[i]);
					}
					ResizeColumns(wArray);
			}
		}


		[ComVisible(true)]
		public string CategoryText{
			[ComVisible(true)]
			get{
				return mCategoryText.Text;
			}
			[ComVisible(true)]
			set{
				mCategoryText.Text = value;
			}
		}
		[ComVisible(true)]
		public LVStaticColumn this[int index]{
			[ComVisible(true)]
			get{
				// An index at or beyond the column count returns null instead of a column.
				if(this.mColumns==null) return null;
				if(this.mColumns.Count>index){
					return (LVStaticColumn)this.mColumns[index];	
				}
				return null;
			}
			[ComVisible(true)]
			set{
				if(this.mColumns==null) return;
				// Setting an index at or past the end does nothing; only the list entry is
				// replaced, and the Controls collection is not touched.
				if(this.mColumns.Count>index){
					mColumns[index]=value;
				}
			}

		}
		[ComVisible(true)]
		public void ResizeColumn(int aColumnIndice,int aDecalage){
			// Only a column that has a right neighbour can be resized, since the delta is taken
			// from one column and given to the other.
			if(this.mColumns==null) return;
			if(aColumnIndice>mColumns.Count-2) return;

			int aDecalageFinal = aDecalage;
			int lastWidth = ((LVStaticColumn)this.mColumns[aColumnIndice]).Width;
			int widthSize = ((LVStaticColumn)this.mColumns[aColumnIndice+1]).Width;
			Point wLastLocation = ((LVStaticColumn)this.mColumns[aColumnIndice+1]).Location;

			// Keeps both columns at 5 pixels or more. Example: widths 50 and 40 with a drag of +38
			// make 40 - 38 = 2, which is below 5, so the delta becomes 35, giving widths 85 and 5.
			if (lastWidth+aDecalageFinal<5){
				aDecalageFinal = -1*lastWidth+5;
			}
			if (widthSize-aDecalageFinal<5){
				aDecalageFinal = widthSize-5;
			}
			((LVStaticColumn)this.mColumns[aColumnIndice]).Width = lastWidth+aDecalageFinal;
			((LVStaticColumn)this.mColumns[aColumnIndice]).WidthPercentage = ((LVStaticColumn)this.mColumns[aColumnIndice]).Width/(float)(this.ClientSize.Width-16)*100;

			((LVStaticColumn)this.mColumns[aColumnIndice+1]).Location = new Point(wLastLocation.X+aDecalageFinal,wLastLocation.Y);
			((LVStaticColumn)this.mColumns[aColumnIndice+1]).Width = widthSize-aDecalageFinal;
			((LVStaticColumn)this.mColumns[aColumnIndice+1]).WidthPercentage = ((LVStaticColumn)this.mColumns[aColumnIndice+1]).Width/(float)(this.ClientSize.Width-16)*100;
		}

		[ComVisible(true)]
		public void ResizeColumns(float[] aSizeTab){
			// Ignored unless aSizeTab has exactly one entry per column. The leftover pixel count
			// is worked out from the columns' current percentages, then one pixel is given to each
			// column from the left while any remain; each column starts at the right edge of the
			// one before it.
			int wSize=0;
			if(this.mColumns==null) return;
			if(aSizeTab.Length!=this.mColumns.Count) return;
			if(this.mColumns.Count<1) return;

			// The available width leaves out the 16-pixel left margin used by the plus/minus box.
			int wTotalSize=this.ClientSize.Width-16;
			for(int i=0;i<this.mColumns.Count;i++){
				wSize+=(int)((((LVStaticColumn)mColumns[i]).WidthPercentage/100.0f)*(this.ClientSize.Width-16));
			}
			// Example: a client width of 116 gives 100; percentages 33, 33 and 33 sum to 99
			// pixels, so one pixel remains and column 0 gets it.
			int wReste = (int)(wTotalSize-wSize);
			if (wReste<=0){
				((LVStaticColumn)this.mColumns[0]).WidthPercentage=aSizeTab[0];
				((LVStaticColumn)this.mColumns[0]).Width = (int)(aSizeTab[0]/100.0f*wTotalSize);
			}
			else{
				((LVStaticColumn)this.mColumns[0]).WidthPercentage=aSizeTab[0];
				((LVStaticColumn)this.mColumns[0]).Width = (int)(aSizeTab[0]/100.0f*wTotalSize)+1;
				wReste--;
			}
                

			for(int i=1; i < this.mColumns.Count ; i++){
				((LVStaticColumn)this.mColumns[i]).WidthPercentage = aSizeTab[i];
				((LVStaticColumn)this.mColumns[i]).Location = new Point(((LVStaticColumn)this.mColumns[i-1]).Location.X+((LVStaticColumn)this.mColumns[i-1]).Width,((LVStaticColumn)this.mColumns[i]).Location.Y);
				((LVStaticColumn)this.mColumns[i]).Width = (int)(aSizeTab[i]/100.0f*wTotalSize);
				if (wReste<=0){
					((LVStaticColumn)this.mColumns[i]).Width = (int)(aSizeTab[i]/100.0f*wTotalSize);
				}
				else{
					((LVStaticColumn)this.mColumns[i]).Width = (int)(aSizeTab[i]/100.0f*wTotalSize)+1;
					wReste--;
				}
                    
			}
		}
		
		[ComVisible(true)]
		public int ColumnHeight{
			[ComVisible(true)]
			get{
				if (this.mColumns==null) return 0;
				if (this.mColumns.Count<1) return 0;
				// Returns the height of the first column's Panel, or 0 when there are no columns.
				return ((LVStaticColumn)this.mColumns[0]).Panel.Height;
			}

		}
		[ComVisible(true)]
		public void ShowRows(){
			// Marks every item in every column as shown, then lays the grid out again.
			for(int i=0;i<this.mColumns.Count;i++){
				for(int j=0;j<((LVStaticColumn)this.mColumns[i]).Count;j++){
					((LVStaticColumn)this.mColumns[i])[j].ShowItem=true;
				}
			}
			this.RebuildStaticGrid();
		}
		[ComVisible(true)]
		public void HideRow(int aIndice){
			for(int i=0;i<this.mColumns.Count;i++){
				
					((LVStaticColumn)this.mColumns[i])[aIndice].ShowItem=false;
				
			}
			this.RebuildStaticGrid();
		}
		[ComVisible(true)]
		public void HideRow(int[] aIndice){
			for(int i=0;i<this.mColumns.Count;i++){
				for(int j=0;j<aIndice.Length;j++){
					((LVStaticColumn)this.mColumns[i])[(int)aIndice.GetValue(j)].ShowItem=false;
				}
			}
			this.RebuildStaticGrid();
		}
		[ComVisible(true)]
		public void ExpandGrid(){
			// Does nothing unless collapsed; restores mNormalHeight and raises Expand. Mouse_Down
			// repeats the same steps for a click on the box.
			if (mPlusOrMinus==1){
					this.PlusMinusPicture.Image = mMinusImg;
					mPlusOrMinus=0;
					this.Size= new Size(this.Size.Width,mNormalHeight);	
					if (ew!=null)
						ew(this,new EventArgs());
			}

		}

		[ComVisible(true)]
		public void CollapseGrid(){
			// Does nothing unless expanded. The current height is saved first so ExpandGrid can
			// restore it, then the grid shrinks to the 16-pixel label strip and raises Collapse.
			if(mPlusOrMinus==0){
				this.PlusMinusPicture.Image = mPlusImg;
				mPlusOrMinus=1;


				mNormalHeight = this.Size.Height;
				this.Size= new Size(this.Size.Width,16);

				if (ev!=null)
						ev(this,new EventArgs());	
			}
		}


		/// <summary>
		/// Stacks the shown items of each column from the top with a 1-pixel gap, hides the others,
		/// and sizes the grid to fit. Only the last column's stack sets the final height, so
		/// columns are expected to stack to equal heights. Example: three shown items of height 20
		/// give 63, plus 16 for the label, for 79.
		/// </summary>
		internal void RebuildStaticGrid(){
			int wLocationY;
			//Redimensionner verticalement
			wLocationY=0;
			for(int i=0;i<mColumns.Count;i++){
				wLocationY=0;
				for(int j=0;j<((LVStaticColumn)this.mColumns[i]).Count;j++){
					if (!((LVStaticColumn)mColumns[i])[j].ShowItem){
						((LVStaticColumn)mColumns[i])[j].Control.Visible=false;
					}
					else{
					((LVStaticColumn)mColumns[i])[j].Control.Visible=true;
					((LVStaticColumn)mColumns[i])[j].Location = new Point(((LVStaticColumn)mColumns[i])[j].Location.X,wLocationY);
					// Items keep their X; only Y is rewritten.
					wLocationY+=((LVStaticColumn)mColumns[i])[j].Size.Height+1;
					

					}

				}
			}
			this.Size = new Size(this.Size.Width,wLocationY+mCategoryText.Size.Height);
            
					
			
		}





		#region Evenements
        /// <summary>
        /// Handlers are stored in ev and ew, which the toggle code calls directly after a null
        /// check.
        /// </summary>
        public event EventHandler Collapse{
            [ComVisible(true)]
			add{ ev += value; }
            [ComVisible(true)]
			remove{ ev -= value; }
        }
        public event EventHandler Expand{
            [ComVisible(true)]
			add{ ew += value; }
            [ComVisible(true)]
			remove{ ew -= value; }
        }
        #endregion Evenements

		#region Methodes Protected
		/// <summary>
		/// Disposes every item, removes each column's Panel from Controls, then empties mColumns; a
		/// rebuild must follow before anything reads mColumns[0].
		/// </summary>
		protected void DestructControl(){
			for(int i=0;i<mColumns.Count;i++){
				for(int j=0;j< ((LVStaticColumn)mColumns[i]).Count;j++){
						((LVStaticColumn)mColumns[i])[j].Dispose();
					}
				this.Controls.Remove(((LVStaticColumn)mColumns[i]).Panel);
			}

			mColumns.Clear();
		}	

		protected override void OnParentChanged(EventArgs e)
        {
			// Hands the new top-level control, cast to Form, to every item so the items follow a
			// reparented grid.
			for(int i=0;i<mColumns.Count;i++){
				for(int j=0;j< ((LVStaticColumn)mColumns[i]).Count;j++){
						((LVStaticColumn)mColumns[i])[j].ParentForm=(Form)this.TopLevelControl;
					}
			}
            base.OnParentChanged(e);
        }

		protected override void Dispose( bool disposing )
		{
            // A new delegate over the same method compares equal to the one added in the
            // constructor, so this removes that subscription.
            LVLanguage.Translate -= new EventHandler(OnTranslate);
			// Items are disposed on every call, whether or not disposing is true.
			for(int j=0;j<this.mColumns.Count;j++){
				for(int i=0;i<this[j].Count;i++){
					this[j][i].Dispose();
				}
			}
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#endregion Methodes Protected

		#region Methodes Private
		/// <summary>
		/// Splits on commas after dropping every space, including spaces inside a field. Example:
		/// "a b, c" gives {"ab", "c"}, and a trailing comma adds an empty last field.
		/// </summary>
		protected String[] GetStringTable(string aString){
			ArrayList wListe = new ArrayList();
			char[] wArrayChar = aString.ToCharArray();
			String wTempString = "";
			for(int i=0;i<wArrayChar.Length;i++){
				if(wArrayChar[i]!=' '){
					if(wArrayChar[i]==','){
						wListe.Add(wTempString);
						wTempString="";
					}
					else{
						wTempString+=wArrayChar[i].ToString();
					}
				}
			}
			// The final field is added after the loop, so the result always has one more entry
			// than there are commas, and an empty string gives one empty entry.
			wListe.Add(wTempString);
			return (String[])(wListe.ToArray(typeof(string)));
		}
		#endregion Methodes Private


		#region Methodes Private Générées
        /// <summary>
        /// Places the 9-by-9 plus/minus picture at (3, 4), inside the area that Mouse_Down tests
        /// for clicks, and wires the mouse and resize handlers.
        /// </summary>
        private void InitializeComponent(){
			this.mCategoryText = new System.Windows.Forms.Label();
			this.PlusMinusPicture = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.PlusMinusPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// mCategoryText
			// 
			this.mCategoryText.Anchor = AnchorStyles.Top|AnchorStyles.Left | AnchorStyles.Right ;
			this.mCategoryText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.mCategoryText.ForeColor = System.Drawing.Color.Black;
			this.mCategoryText.Location = new System.Drawing.Point(16, 0);
			this.mCategoryText.Name = "mCategoryText";
			this.mCategoryText.Size = new System.Drawing.Size(118, 16);
			this.mCategoryText.TabIndex = 0;
			// 
			// PlusMinusPicture
			// 
			this.PlusMinusPicture.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.PlusMinusPicture.Enabled = false;
			this.PlusMinusPicture.Location = new System.Drawing.Point(3, 4);
			this.PlusMinusPicture.Name = "PlusMinusPicture";
			this.PlusMinusPicture.Size = new System.Drawing.Size(9, 9);
			this.PlusMinusPicture.TabIndex = 1;
			this.PlusMinusPicture.TabStop = false;
			// 
			// LVStaticGrid
			// 
			this.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.Controls.Add(this.PlusMinusPicture);
			this.Controls.Add(this.mCategoryText);
			this.Name = "LVStaticGrid";
			this.Size = new System.Drawing.Size(168, 24);
			this.MouseMove+=new MouseEventHandler(Mouse_Move);
			this.MouseDown+= new MouseEventHandler(Mouse_Down);
			this.Resize+= new EventHandler(OnResize);
			this.MouseUp+= new MouseEventHandler(Mouse_Up);
			((System.ComponentModel.ISupportInitialize)(this.PlusMinusPicture)).EndInit();
			this.ResumeLayout(false);

        }

		
		#endregion Methodes Private Générées
		/// <summary>
		/// Outside a drag, the cursor becomes VSplit when it lies strictly within the first
		/// column's vertical span and between 1 pixel left of a column's right edge and 1 pixel
		/// right of the next column's left edge. Example: column 0 at x 16 with width 50 and column
		/// 1 at x 67 give a band from 65 to 68.
		/// </summary>
		private void Mouse_Move(object sender,MouseEventArgs e){
			if (this.mColumns==null) return;
			if(this.mColumns.Count<1) return;
			if (this.mResizeMode){
				// Resizes by the delta since the last move, then stores the new position so deltas
				// are not counted twice.
				this.ResizeColumn(this.mResizeIndice,e.X-this.mOldMouse.X);
				this.mOldMouse.X=e.X;
				this.mOldMouse.Y=e.Y;
			}
			else{
				if (e.Y > this[0].Location.Y ){
					if (e.Y < this[0].Location.Y+this[0].Height){
						for(int i=0;i<this.mColumns.Count-1;i++){
							if (e.X>= this[i].Location.X+this[i].Width-1){
								if(e.X<= this[i+1].Location.X+1){
									this.Cursor = Cursors.VSplit;
									this.mResizeIndice =i;
									return;
								}
							}
						}
					}
				}
				this.Cursor = Cursors.Arrow;
			}

		}
		private void Mouse_Up(object sender,MouseEventArgs e){
			this.mResizeMode=false;
		}
		private void Mouse_Down(object sender,MouseEventArgs e){
			// A press starts a drag only when Mouse_Move has already set the VSplit cursor over a
			// gap.
			if (this.Cursor ==Cursors.VSplit){
				this.mResizeMode=true;
				this.mOldMouse.X= e.X;
				this.mOldMouse.Y=e.Y;
			}

			// The click area spans x 3 to 12 and y 4 to 13 around the picture; a click there
			// toggles with the same steps as ExpandGrid and CollapseGrid.
			if ((e.X>=3)&&(e.X<=12)){
				if ((e.Y>=4)&&(e.Y<=13)){
					if (mPlusOrMinus==1){
						this.PlusMinusPicture.Image = mMinusImg;
						mPlusOrMinus=0;
						this.Size= new Size(this.Size.Width,mNormalHeight);	
						if (ew!=null)
							ew(this,new EventArgs());
					}
					else {
						this.PlusMinusPicture.Image = mPlusImg;
						mPlusOrMinus=1;


						mNormalHeight = this.Size.Height;
						this.Size= new Size(this.Size.Width,16);

						if (ev!=null)
						ev(this,new EventArgs());	
					}

				}
			}

		}
		private void InitilizeImages(){
			Stream s = null;
			// GetManifestResourceStream returns null for a name that is not embedded, so these
			// names must match the embedded bitmaps exactly.
			s=typeof(RaltaLia.Windows.Forms.LVStaticGrid).Assembly.GetManifestResourceStream("RaltaLia.Windows.Forms.Resources.Minus.bmp");
			mMinusImg= Image.FromStream(s);
			s=typeof(RaltaLia.Windows.Forms.LVStaticGrid).Assembly.GetManifestResourceStream("RaltaLia.Windows.Forms.Resources.Plus.bmp");
			mPlusImg= Image.FromStream(s);
			this.PlusMinusPicture.Image= mMinusImg;
		}
		/// <summary>
		/// Reapplies the stored percentages to the new width: each column gets the truncated share,
		/// the leftover pixels go one each to the leftmost columns, and each column is placed right
		/// after the previous one. Example: 200 available pixels and 33, 33, 33 give 66 each with 2
		/// left over, so the widths become 67, 67 and 66.
		/// </summary>
		private void OnResize(object sender, EventArgs e)
		{
			int tempSize=0;
			if(mColumns==null) return;
			if(mColumns.Count<=0)return;

			int tempTotalSize = this.ClientSize.Width-16;
			for(int i=0;i<mColumns.Count;i++){
				tempSize+=(int)((((LVStaticColumn)mColumns[i]).WidthPercentage/100.0f)*(this.ClientSize.Width-16));
			}
			int tempReste = tempTotalSize-tempSize;
			if (tempReste<=0){
				((LVStaticColumn)this.mColumns[0]).Width = (int)((((LVStaticColumn)mColumns[0]).WidthPercentage/100.0f)*(this.ClientSize.Width-16));
			}
			else{
				((LVStaticColumn)this.mColumns[0]).Width = (int)((((LVStaticColumn)mColumns[0]).WidthPercentage/100.0f)*(this.ClientSize.Width-16))+1;
				tempReste--;
			}
                
			for(int i=1; i < this.mColumns.Count ; i++){
				((LVStaticColumn)this.mColumns[i]).Location = new Point(((LVStaticColumn)this.mColumns[i-1]).Location.X+((LVStaticColumn)this.mColumns[i-1]).Width,((LVStaticColumn)this.mColumns[i]).Location.Y);
				if (tempReste<=0){
					((LVStaticColumn)this.mColumns[i]).Width = (int)((((LVStaticColumn)mColumns[i]).WidthPercentage/100.0f)*(this.ClientSize.Width-16));
				}
				else{
					((LVStaticColumn)this.mColumns[i]).Width = (int)((((LVStaticColumn)mColumns[i]).WidthPercentage/100.0f)*(this.ClientSize.Width-16))+1;
					tempReste--;
				}
			}
		
		}

		#region ITranslateInterface implementetion
		/// <summary>
		/// Finds the language provider stored for this control's top-level control in the event's
		/// hashtable, asks it for this control's translation ID, and sets CategoryText from the
		/// nearest resource manager. The container's own manager comes first; the inherited one is
		/// tried when the first is absent or returns an empty string.
		/// </summary>
		[ComVisible(true)]
		public virtual void OnTranslate(object paramSender, EventArgs paramEvent)
		{
            LVLanguagePropertyProvider _tmpLangProv = null;

            // Without a top-level control there is no provider, so propName stays empty and the
            // text is left as it is.
            if (TopLevelControl!=null)
                _tmpLangProv = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
            else
                Console.WriteLine("TRADUCTION : Le parent de " + this.Name + " est null)");
            string propName = "";
            if (_tmpLangProv!=null)
            {
                propName = _tmpLangProv.GetTranslationID(this);
            }
            if (propName!="")
            {                
                ResourceManager ressMgr = GetRessManager(this);
                ResourceManager heritedRessMgr = GetHeritedRessManager(this);
                if (ressMgr!=null || heritedRessMgr!=null)
                {
                    if (ressMgr!=null)
                    {
                        this.CategoryText = ressMgr.GetString(propName);
                        if (this.CategoryText=="" && heritedRessMgr!=null)
                            this.CategoryText = heritedRessMgr.GetString(propName);
                    }
                    else if (heritedRessMgr!=null)                
                        this.CategoryText = heritedRessMgr.GetString(propName);
                }
                else
                {                    
                    // Reached only when no ancestor implements either container interface; the
                    // manager carried by the event is used instead.
                    this.CategoryText = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(propName);
                    Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " + this.Name);
                }
            }
		}

		protected ResourceManager GetRessManager(Control c)
        {
            // This walks up the parent chain to the first ITranslatableContainer, as
            // GetHeritedRessManager does for ITranslatableHeritedContainer.
            if (c is ITranslatableContainer)            
                return ((ITranslatableContainer)c).GetRessMgr();            
            else if (c.Parent!=null)            
                return GetRessManager(c.Parent);            
            else
                return null;
        }

        /// <summary>
        /// Returns null when neither c nor any of its ancestors implements
        /// ITranslatableHeritedContainer.
        /// </summary>
        protected ResourceManager GetHeritedRessManager(Control c)
        {
            if (c is ITranslatableHeritedContainer)
                return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();
            else if (c.Parent != null)
                return GetHeritedRessManager(c.Parent);
            else
                return null;
        }



		#endregion ITranslateInterface implementetion
    }

}
