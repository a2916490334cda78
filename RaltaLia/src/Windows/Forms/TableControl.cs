/*
 * A WinForms user control that shows a grid of read-only text boxes under a row of header labels,
 * with a column of row-title labels on the left. The shape (rows, columns), styles and title texts
 * are only stored by the properties and title methods. They take effect when InitTable runs
 * InitFirstRow, InitFirstColumn and InitData, which create or reuse the child controls, and then
 * sizes the control. Cell values come from data, a list of row lists read as data[row][column],
 * which StoreData replaces. UserEntryData reads the cells back as integers in row-major order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms 
{
	/// <summary>
	/// Description résumée de TableControl.
	/// </summary>
	internal class TableControl : System.Windows.Forms.UserControl, ITranslatable
	{
		/// <summary> 
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Row-major cell values: each item is an ArrayList for one row, and InitData shows
		/// data[i][j] through ToString.
		/// </summary>
		protected ArrayList data;
		protected int columns;
		protected int rows;
		protected int cellWidth;
		protected int cellHeight;
		protected BorderStyle cellBorderStyle;
	
		protected Color headerBackColor;
		protected ContentAlignment headerAlignment;
		protected bool headerDisplay;
		protected ArrayList headerTexts;

		protected Color firstColumnBackColor;
		protected ContentAlignment firstColumnAlignment;
		/// <summary>
		/// One title per data row. InitFirstColumn pads it so every row label has a text.
		/// </summary>
		protected ArrayList firstColumnTexts;

		protected Color dataBackColor;
		protected HorizontalAlignment dataAlignment;
		protected int dataMaxLength;


		/// <summary>
		/// Child controls kept for reuse by the Init methods: firstRow holds the corner and header
		/// labels, firstColumn holds one label per row, and elements holds the rows*columns text
		/// boxes at index i*columns+j. The lists only grow.
		/// </summary>
		protected ArrayList firstColumn;
		protected ArrayList firstRow;

		protected ArrayList elements;

		/// <summary>
		/// Write-only twin of CellWidth. Like every style setter here, it takes effect at the next
		/// InitTable.
		/// </summary>
		[ComVisible(true)]
		public int ColumnWidth
		{
			set
			{
				this.cellWidth = value;
			}
		}
		/// <summary>
		/// Starts as a 1x1 table holding the value 0, with two empty header texts (corner plus one
		/// column) and one empty row title, matching the shape the Columns and Rows setters expect.
		/// </summary>
		public TableControl()
		{
			this.columns = 1;
			this.rows = 1;
			ArrayList alTemp = new ArrayList();
			alTemp.Add(0);

			this.data = new ArrayList();
			this.data.Add(alTemp);

			this.headerTexts = new ArrayList();
			this.headerTexts.Add("");
			this.headerTexts.Add("");

			this.firstColumnTexts = new ArrayList();
			this.firstColumnTexts.Add("");

			InitializeComponent();

			this.cellWidth = 80;
			this.cellHeight = 20;
			this.cellBorderStyle = BorderStyle.FixedSingle;
	
			this.headerBackColor = Color.FromKnownColor(KnownColor.Control);
			this.headerAlignment = ContentAlignment.MiddleCenter;
			this.headerDisplay = true;

			this.firstColumnBackColor = Color.FromKnownColor(KnownColor.Control);
			this.firstColumnAlignment = ContentAlignment.MiddleLeft;

			this.dataBackColor = Color.FromKnownColor(KnownColor.Control);
			this.dataAlignment = HorizontalAlignment.Right;
			this.dataMaxLength = 2;

			this.firstColumn = new ArrayList();
			this.firstRow = new ArrayList();
			this.elements = new ArrayList();
		}

		[ComVisible(true)]
		public int Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				// headerTexts holds columns+1 entries, index 0 being the corner cell above the row
				// titles; StoreData and HeaderTitleTextAuto may leave it shorter or longer, so what
				// stands past the new count is removed by the list's own length. Neither this setter
				// nor Rows rebuilds controls or resizes data; call InitTable after changing them.
				if(value > this.columns) // Add new
					for(int i=0, max = (value+1) - this.headerTexts.Count;i<max;i++)
						this.headerTexts.Add("");
				else if (value < this.columns && value+1 < this.headerTexts.Count) // remove 
					this.headerTexts.RemoveRange(value+1, this.headerTexts.Count - (value+1));

				this.columns = value;
			}
		}

		[ComVisible(true)]
		public int Rows
		{
			get
			{
				return this.rows;
			}
			set
			{
				// Works like Columns but without a corner entry, so firstColumnTexts holds exactly
				// value entries. For example, going from 5 rows to 3 removes the titles at indices
				// 3 and 4.
				if(value > this.rows) // Add new
					for(int i=0, max = (value) - this.firstColumnTexts.Count;i<max;i++)
						this.firstColumnTexts.Add("");
				else if (value < this.rows && value < this.firstColumnTexts.Count) // remove 
					this.firstColumnTexts.RemoveRange(value, this.firstColumnTexts.Count - value);

				this.rows = value;
			}
		}

		[ComVisible(true)]
		public int CellWidth
		{
			get
			{
				return this.cellWidth;
			}
			set
			{
				this.cellWidth = value; 
			}
		}

		[ComVisible(true)]
		public int CellHeight
		{
			get
			{
				return this.cellHeight;
			}
			set 
			{ 
				this.cellHeight = value; 
			}
		}

		[ComVisible(true)]
		public BorderStyle CellBorderStyle
		{
			get
			{
				return this.cellBorderStyle; 
			}
			set
			{
				this.cellBorderStyle = value;
			}
		}
		
		[ComVisible(true)]
		public Color HeaderBackColor
		{
			get
			{
				return this.headerBackColor; 
			}
			set
			{
				this.headerBackColor = value;
			}
		}

		[ComVisible(true)]
		public Color FirstColumnBackColor
		{
			get
			{
				return this.firstColumnBackColor; 
			}
			set
			{
				this.firstColumnBackColor = value;
			}
		}

		[ComVisible(true)]
		public Color DataBackColor
		{
			get
			{
				return this.dataBackColor; 
			}
			set
			{
				this.dataBackColor = value;
			}
		}

		[ComVisible(true)]
		public ContentAlignment HeaderAlignment
		{
			get
			{
				return this.headerAlignment; 
			}
			set
			{
				this.headerAlignment = value;
			}
		}

		[ComVisible(true)]
		public ContentAlignment FirstColumnAlignment
		{
			get
			{
				return this.firstColumnAlignment; 
			}
			set
			{
				this.firstColumnAlignment = value;
			}
		}

		[ComVisible(true)]
		public HorizontalAlignment DataAlignment
		{
			get
			{
				return this.dataAlignment; 
			}
			set
			{
				this.dataAlignment = value;
			}
		}

		[ComVisible(true)]
		public bool HeaderDisplay
		{
			get
			{
				return this.headerDisplay; 
			}
			set
			{
				this.headerDisplay = value;
			}
		}

		[ComVisible(true)]
		public ArrayList Data 
		{
			get
			{  
				return this.data;
			}
		}

		[ComVisible(true)]
		public virtual int DataMaxLength 
		{
			get
			{  
				return this.dataMaxLength;
			}
			set
			{ 
				this.dataMaxLength = value; 
			}
		}

		[ComVisible(true)]
		public void HeaderTitleText(int index, String title)
		{
			// Pads with empty strings so any index is accepted. Index 0 is the corner label, so
			// the title of data column c goes at c+1.
			while(index >= this.headerTexts.Count)
				this.headerTexts.Add("");

			this.headerTexts[index] = title;
		}

		[ComVisible(true)]
		public void HeaderTitleTextAuto(String title)
		{
			// Appends each entry's index to the title, corner included: title "Col" with three
			// entries gives Col0, Col1, Col2.
			for(int i = 0; i < this.headerTexts.Count; i++)
			{
				this.headerTexts[i] = title+i;
			}
		}
		
		[ComVisible(true)]
		public void HeaderTitleTextAuto(String title, int size)
		{
			// size counts the corner entry too, so passing columns+1 covers every header label.
			if(size < this.headerTexts.Count) // Remove
				this.headerTexts.RemoveRange(size, this.headerTexts.Count - size);
			else if (size > this.headerTexts.Count) // Add
				for(int i=this.headerTexts.Count; i < size;i++)
					this.headerTexts.Add("");

			for(int i = 0; i < this.headerTexts.Count; i++)
			{
				this.headerTexts[i] = title+i;
			}
		}

		[ComVisible(true)]
		public void RowTitleText(int index, String title)
		{  
			while(index >= this.firstColumnTexts.Count)
				this.firstColumnTexts.Add("");

			this.firstColumnTexts[index] = title;
		}

		[ComVisible(true)]
		public void RowTitleTextAuto(String title)
		{
			for(int i = 0; i < this.firstColumnTexts.Count; i++)
			{
				this.firstColumnTexts[i] = title+i;
			}
		}

		[ComVisible(true)]
		public void RowTitleTextAuto(String title, int size)
		{
			// size is the number of row titles: title "R" with size 2 gives R0 and R1.
			if(size < this.firstColumnTexts.Count) // Remove
				this.firstColumnTexts.RemoveRange(size, this.firstColumnTexts.Count - size);
			else if (size > this.firstColumnTexts.Count) // Add
				for(int i=this.firstColumnTexts.Count; i < size;i++)
					this.firstColumnTexts.Add("");

			for(int i = 0; i < this.firstColumnTexts.Count; i++)
			{
				this.firstColumnTexts[i] = title+i;
			}
		}

		[ComVisible(true)]
		public void RowTitleTextAuto(String title, int start, int increment)
		{
			// Numbers follow an arithmetic sequence: start 10 and increment 5 give title10,
			// title15 and title20 for three rows.
			int i;
			int count = start;

			for(i = 0; i < this.firstColumnTexts.Count; i++)
			{
				this.firstColumnTexts[i] = title+count;
				count += increment;
			}
		}

		[ComVisible(true)]
		public virtual void InitTable()
		{
			// A zero or negative dimension leaves the control untouched.
			if((this.columns <= 0) || (this.rows <= 0))
				return;
			
			this.SuspendLayout();
			// InitData reads data[i][j] for every cell, so data must hold at least rows rows of at
			// least columns values, or it throws.
			this.InitFirstRow();
			this.InitFirstColumn();
			this.InitData();

			int Height;

			// Counts the visible rows of cells, including the header row when it is shown.
			if(this.headerDisplay)
				Height = this.rows + 1;
			else 
				Height = this.rows;

			// Adjacent cells overlap by one pixel so their borders merge. Three columns plus the
			// title column at width 80 give 4*79+1 = 317; two rows plus the header at height 20
			// give 3*19+2 = 59.
			int Width = (this.columns + 1) * (this.cellWidth-1) + 1;
			int ctrlHeight = Height*(this.cellHeight-1) + 2;

			this.Size = new Size(Width , ctrlHeight);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Has an empty body here; a subclass can override it.
		/// </summary>
		[ComVisible(true)]
		public virtual void OnTranslate(object paramSender, EventArgs paramEvent)
		{
		}

		[ComVisible(true)]
		public virtual void StoreData(ArrayList newData)
		{
			// The type is matched by its exact name, so a subclass of ArrayList is refused; an
			// empty list is ignored, as ResizableTableControl does, so the previous data stays.
			if((newData.Count == 0) || (newData[0].GetType().ToString().CompareTo("System.Collections.ArrayList") != 0))
				return;

			// The caller's list is kept rather than copied. The fields are set directly, bypassing
			// the Columns and Rows setters, so the title lists are padded later by the Init
			// methods. The column count comes from row 0 alone.
			this.data = newData;
			this.rows = this.data.Count;
			this.columns = ((ArrayList)this.data[0]).Count;
		}

		[ComVisible(true)]
		public int[] UserEntryData
		{
			get
			{
				// If fewer boxes exist than rows*columns, for example before InitTable, the
				// remaining slots stay 0. Boxes beyond that count are ignored.
				int[] entryData = new int[this.rows*this.columns];

				for(int i = 0; i < entryData.Length; i++)
				{
					// A numeric box yields NumericValue cast to int. Any other element is cast to
					// LVTextBox and its Text parsed by Convert.ToInt32, which throws on
					// non-numeric text.
					if(i < this.elements.Count)
						entryData[i] = this.elements[i] is LVNumericTextBox ? (int)((LVNumericTextBox)this.elements[i]).NumericValue : Convert.ToInt32(((LVTextBox)this.elements[i]).Text);
				}
				return entryData;
			}
		}

		/// <summary>
		/// Only the designer container is disposed here; the grid's child controls belong to
		/// Controls, which the base class disposes.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected virtual void InitData()
		{
			// After a shape change, index i*columns+j can point to a box that held a different
			// cell, so every box is repositioned and refilled below.
			while(this.elements.Count < this.rows*this.columns)
			{
				LVTextBox ctrl = new LVTextBox();
				this.elements.Add(ctrl);
				this.Controls.Add(ctrl);
			}

			for(int i = 0; i < this.rows; i++)
			{
				for(int j = 0; j < this.columns; j++)
				{
					((LVTextBox)this.elements[i*columns+j]).BorderStyle = this.cellBorderStyle;

					// k is the visual row, shifted down by one when the header occupies row 0.
					int k;

					if(this.headerDisplay)
						k = i + 1;
					else
						k = i;

					// The first row under the header sits a full cellHeight down, and later rows
					// step by cellHeight-1. With height 20 and the header shown, row 0 is at y 20
					// and row 1 at y 38.
					if((i == 0) && (this.headerDisplay))
						((LVTextBox)this.elements[i*columns+j]).Location = new System.Drawing.Point((j+1)*(this.cellWidth-1), (k)*(this.cellHeight));
					else
						((LVTextBox)this.elements[i*columns+j]).Location = new System.Drawing.Point((j+1)*(this.cellWidth-1), (k)*(this.cellHeight-1));
			
					((LVTextBox)this.elements[i*columns+j]).BackColor = this.dataBackColor;
					((LVTextBox)this.elements[i*columns+j]).Name = "dataTextBox_"+i+"_"+j;
					((LVTextBox)this.elements[i*columns+j]).ReadOnly = true;
					((LVTextBox)this.elements[i*columns+j]).Size = new Size(this.cellWidth, this.cellHeight);
					((LVTextBox)this.elements[i*columns+j]).TabIndex = i*columns+j;
					((LVTextBox)this.elements[i*columns+j]).Text = ((ArrayList)this.data[i])[j].ToString();
					((LVTextBox)this.elements[i*columns+j]).TextAlign = this.dataAlignment;
				}
			}
		}

		protected virtual void InitFirstColumn()
		{
			while(this.rows > this.firstColumnTexts.Count)
				this.firstColumnTexts.Add("");

			// Labels sit at x 0 and use the same vertical placement as InitData, so each title
			// lines up with its row.
			while(this.firstColumn.Count < this.rows)
			{
				LVLabel ctrl = new LVLabel();
				this.firstColumn.Add(ctrl);
				this.Controls.Add(ctrl);
			}

			for(int i = 0; i < this.rows; i++)
			{
				((LVLabel)this.firstColumn[i]).BorderStyle = this.cellBorderStyle;

				int k;

				if(this.headerDisplay)
					k = i + 1;
				else
					k = i;

				if((i == 0) && (this.headerDisplay))
					((LVLabel)this.firstColumn[i]).Location = new System.Drawing.Point(0, (k)*(this.cellHeight));
				else
					((LVLabel)this.firstColumn[i]).Location = new System.Drawing.Point(0, (k)*(this.cellHeight-1));

				((LVLabel)this.firstColumn[i]).BackColor = this.firstColumnBackColor;
				((LVLabel)this.firstColumn[i]).Name = "rowLabel_"+i;
				((LVLabel)this.firstColumn[i]).Size = new Size(this.cellWidth, this.cellHeight);
				((LVLabel)this.firstColumn[i]).TabIndex = 0;
				((LVLabel)this.firstColumn[i]).Text = this.firstColumnTexts[i].ToString();
				((LVLabel)this.firstColumn[i]).TextAlign = this.firstColumnAlignment;
			}
		}

		protected virtual void InitFirstRow()
		{
			// With the header hidden, no labels are created or updated, and labels left from an
			// earlier call keep their settings.
			if(!this.headerDisplay)
				return;

			// columns+1 labels are needed, the corner plus one per data column, so both lists are
			// grown to at least that length.
			while(columns >= this.headerTexts.Count) 
				this.headerTexts.Add("");

			while(this.firstRow.Count <= columns)
			{
				LVLabel ctrl = new LVLabel();
				this.firstRow.Add(ctrl);
				this.Controls.Add(ctrl);
			}

			for(int i = 0; i <= columns; i++)
			{
				((LVLabel)this.firstRow[i]).BorderStyle = this.cellBorderStyle;
				((LVLabel)this.firstRow[i]).BackColor = this.headerBackColor;
				((LVLabel)this.firstRow[i]).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
				((LVLabel)this.firstRow[i]).Location = new System.Drawing.Point(((i)*(this.cellWidth))-(i), 0);
				((LVLabel)this.firstRow[i]).Name = "headerLabel_"+i;
				((LVLabel)this.firstRow[i]).Size = new Size(this.cellWidth, this.cellHeight);
				((LVLabel)this.firstRow[i]).TabIndex = 0;
				((LVLabel)this.firstRow[i]).Text = this.headerTexts[i].ToString();
				((LVLabel)this.firstRow[i]).TextAlign = this.headerAlignment;
			}
		}

		/// <summary>
		/// Designer setup of the name and a default size, which InitTable later replaces.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// TableControl
			// 
			this.Name = "TableControl";
			this.Size = new System.Drawing.Size(184, 40);

		}
	}
}
