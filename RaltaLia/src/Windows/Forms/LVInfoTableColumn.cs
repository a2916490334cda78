/*
 * Holds one column of the static table: a panel with one LVStaticItem per row, stacked 17 pixels
 * apart, plus the column's pixel width and its share of the table width in percent. The owning
 * table creates it and adds its Panel to a container. It later adjusts Location, Width and
 * WidthPercentage during layout and reaches the row items through the indexer.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Description résumée de LVInfoTableColumn.
	/// </summary>
	internal class LVInfoTableColumn
	{
		//*************************************
		// ATTRIBUTES
		//*************************************
		protected int mWidth = 50;
		/// <summary>
		/// Share of the table width in percent; the owning table sets it and converts it back to
		/// pixels.
		/// </summary>
		protected float mWidthPercent = 1;
		protected ArrayList mItems;
		protected Panel mPanel;
		private Form mParentForm = null;
		private int mRowCount;



		//*************************************
		// PROPERTIES
		//*************************************
		[ComVisible(true)]
		public Form ParentForm
		{
			[ComVisible(true)]get {return this.mParentForm;}
		}

		//*************************************
		// BUILDERS / DESTROYER
		//*************************************
		public LVInfoTableColumn(Point aLocation, int aRowCount, int aWidth, Form paramParentForm)
		{
			mPanel = new LVAntiFlickerPanel();
			mWidth = aWidth;
			mPanel.Location = aLocation;
			// Each row takes 17 pixels, so 3 rows give a panel 51 pixels high.
			mPanel.Size = new Size(mWidth, aRowCount*17);
			mRowCount = aRowCount;

			mItems = new ArrayList();

			this.mParentForm = paramParentForm;

			// Items sit at y = 0, 17, 34 and so on. Each is 16 high and one pixel narrower than
			// the panel, leaving a 1-pixel gap below and to the right. The right anchor makes them
			// stretch when the panel widens.
			for (int i=0 ; i<aRowCount ; i++)
			{
				// Insertion des contrôles statiques
				int index = mItems.Add(new LVStaticItem(this.mParentForm));
				((LVStaticItem)mItems[index]).Location = new Point(0, 17*i);
				((LVStaticItem)mItems[index]).Size = new Size(mWidth-1, 16);
				((LVStaticItem)mItems[index]).Control.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
				mPanel.Controls.Add(((LVStaticItem)mItems[index]).Control);
			}
		}

		//*************************************
		// INDEXERS
		//*************************************
		[ComVisible(true)]
		public LVStaticItem this[int index]
		{
			[ComVisible(true)]get						
			{
				// Returns null past the last row; a negative index reaches ArrayList, which
				// throws.
				if (this.mItems.Count>index)
					return (LVStaticItem)this.mItems[index];
				else
					return null;
			}
			[ComVisible(true)]set						
			{
				if (this.mItems.Count>index)
					this.mItems[index]=value;
			}
		}

		[ComVisible(true)]
		public int Count
		{
			[ComVisible(true)]get {return this.mItems.Count;}
		}

		//*************************************
		// METHODS
		//*************************************
		[ComVisible(true)]
		public void ClearColumn()
		{
			// Blanks the text of every row item.
			for (int i=0 ; i<this.mRowCount ; i++)
				((LVStaticItem)mItems[i]).Control.Text = "";
		}

		//*************************************
		// MEMBERS
		//*************************************
		internal Point Location
		{
			get {return mPanel.Location;}
			set {mPanel.Location = value;}
		}

		internal int Width
		{
			get {return mWidth;}
			// Changes the panel width while keeping its height.
			set {this.mWidth=value;this.mPanel.Size = new Size(mWidth,this.mPanel.Size.Height);}
		}

		internal int Height
		{
			get {return mPanel.Size.Height;}
		}

		internal Panel Panel
		{
			get {return mPanel;}
		}

		internal float WidthPercentage
		{
			set{this.mWidthPercent = value;}
			get{return this.mWidthPercent;}
		}
	}
}
