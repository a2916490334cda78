using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Printing;

namespace RaltaLia.Windows.Forms
{
	[ToolboxBitmap(typeof(LVDomainUpDown), "Resources.LVGraphicPanel.bmp")]
	internal class LVGraphicPanel : System.Windows.Forms.UserControl, ITranslatable
	{
        #region Event Delegate
        private bool orderingDraw = false;
        protected LVGraphic mGraphic;
        protected bool mScrollablePanel;
        private MouseEventHandler evtCenterPanelClick;
        private EventHandler evtCenterPanelDoubleClick;
		private ObjectClick evtCenterPanelObjMouseDown;
        private MouseEventHandler evtLeftPanelClick;
        private ObjectClick evtLeftPanelObjMouseDown;
        private MouseEventHandler evtRightPanelClick;
        private ObjectClick evtRightPanelObjMouseDown;
        private MouseEventHandler evtTopPanelClick;
        private MouseEventHandler evtBottomPanelClick;
        private ObjectClick evtBottomPanelObjMouseDown;
        private ObjectMove evtCenterPanelObjMove;
        private ObjectMove evtBottomPanelObjMove;
        private ObjectMove evtRightPanelObjMove;
        private ObjectMove evtLeftPanelObjMove;
        private ObjectMouseUp evtCenterPanelObjMouseUp;
        private ObjectMouseUp evtBottomPanelObjMouseUp;
        private ObjectMouseUp evtRightPanelObjMouseUp;
        private ObjectMouseUp evtLeftPanelObjMouseUp;

		private EventHandler evtScrollChanged;
		#endregion
		protected LVAntiFlickerPanel	mWestPanel;
		protected LVAntiFlickerPanel	mNorthPanel;
		protected LVAntiFlickerPanel	mEastPanel;
		protected LVAntiFlickerPanel	mSouthPanel;
		protected LVAntiFlickerPanel	mMainPanel;
		private ArrayList			mWestObjectList;
		private ArrayList			mNorthObjectList;
		private ArrayList			mEastObjectList;
		private ArrayList			mSouthObjectList;
		private ArrayList			mWestDrawOrder;
		protected Panel         mScrollPanel;
		private ArrayList			mMainObjectList;
		/// <summary>
		/// Used to allow to modify the width of the panels.
		/// </summary>
		protected int westPanelWidth;
		protected int eastPanelWidth;
		protected int northPanelWidth;
		protected int southPanelWidth;
		private int mScalePanel;
		private bool selectableCurve = false;
		private bool bMainPanelNeedRedraw = false;

		[DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
		private static extern IntPtr LockWindowUpdateWin32(IntPtr intPtr);
		// Mono has no user32 LockWindowUpdate; there painting simply goes unlocked.
		private static IntPtr LockWindowUpdate(IntPtr intPtr) { return Environment.OSVersion.Platform == PlatformID.Unix ? IntPtr.Zero : LockWindowUpdateWin32(intPtr); }
		#region Constructor
		public LVGraphicPanel()
		{
			this.westPanelWidth = 40;
			this.eastPanelWidth = 40;
			this.northPanelWidth = 24;
			this.southPanelWidth = 24;
			this.mScalePanel = 1;
			// Double buffering and all-user painting cut flicker on the base control. The child
			// panels draw the chart.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Lists are created after InitializeComponent. ReAllocateSizes checks them for null
			// because panel resize events can fire before then.
			mGraphic = new LVGraphic();
			mWestObjectList = new ArrayList();
			mNorthObjectList = new ArrayList();
			mEastObjectList = new ArrayList();
			mSouthObjectList = new ArrayList();
			mMainObjectList = new ArrayList();
			mWestDrawOrder = new ArrayList();
		}
	[ComVisible(true)]
  #endregion Constructor
  #region Public properties
		
		public bool OrderingDraw
		{
	  		[ComVisible(true)]
			get { return this.orderingDraw; }
	  		[ComVisible(true)]
			set { this.orderingDraw = value; }
		}

	/// <summary>
	/// Gives the west item at the given index a new order value by swapping values with the item
	/// that held it. Swapping keeps each value used exactly once. An index past the end is ignored,
	/// and an unused order value changes nothing.
	/// </summary>
	[ComVisible(true)]
		public void SetWestDrawOrder(int index, int order)
		{
			// Both lists hold one entry per west item at the same position. AddDrawableToPanel and
			// RemoveDrawableFromPanel keep them aligned.
			if (mWestDrawOrder.Count > index)
			{
				for (int v=0; v<mWestDrawOrder.Count; v++)
				{
					if ((int)mWestDrawOrder[v] == order)
					{
						// switch order
						int oldOrder = (int) mWestDrawOrder[index];
						mWestDrawOrder[index] = mWestDrawOrder[v];
						mWestDrawOrder[v] = oldOrder;
					}
				}
			}
		}

	[ComVisible(true)]
		public int GetWestDrawOrder(int index)
		{
			// Throws if the index is out of range.
			return(int)mWestDrawOrder[index];
		}



		/// <summary>
		/// Gets the western panel size.
		/// </summary>
		/// <value>The western panel width.</value>
	[ComVisible(true)]
		public virtual int WestPanelWidth
		{
			[ComVisible(true)]
			get { return westPanelWidth; }
			[ComVisible(true)]
			set 
			{
				westPanelWidth = value;
				AdjustPanels();
			}
		}
		#endregion Public properties
		/// <summary>
		/// The panels are laid out again once the control is loaded, because the widths may have
		/// been changed before the handle existed.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			AdjustPanels();
		}


		/// <summary>
		/// Adjust the panels sizes.
		/// </summary>
	[ComVisible(true)]
		public void AdjustPanels()
		{
			// North, south and main are children of the scroll panel, so their locations are
			// relative to it. East and west are children of this control. With the default sizes
			// in a 280x232 control, the scroll panel is at (40,0) and 200x232, west is at (0,24)
			// and 40x184, east is at (240,24), and main is at (0,24) and 200x184 inside the scroll
			// panel.
			mScrollPanel.Location = new Point(ClientRectangle.Left+westPanelWidth, ClientRectangle.Top);
			mScrollPanel.Size = new Size(ClientRectangle.Width-westPanelWidth-eastPanelWidth, ClientRectangle.Height);
			
			mWestPanel.Location = new Point(ClientRectangle.Left, ClientRectangle.Top+northPanelWidth);
			mWestPanel.Size = new Size(westPanelWidth, ClientRectangle.Height-northPanelWidth-southPanelWidth);

			mEastPanel.Location = new Point(ClientRectangle.Left+ClientRectangle.Width-eastPanelWidth, ClientRectangle.Top+northPanelWidth);
			mEastPanel.Size = new Size(eastPanelWidth, ClientRectangle.Height-northPanelWidth-southPanelWidth);
			
			mNorthPanel.Location = new Point(ClientRectangle.Left, ClientRectangle.Top);
			mNorthPanel.Size = new Size(ClientRectangle.Width-westPanelWidth-eastPanelWidth,northPanelWidth);

			mSouthPanel.Location = new Point(ClientRectangle.Left, ClientRectangle.Top+ClientRectangle.Height-southPanelWidth);
			mSouthPanel.Size = new Size(ClientRectangle.Width-westPanelWidth-eastPanelWidth,southPanelWidth);

			// This resets the main panel to the visible width and X of 0, which undoes any scroll.
			// A later ReFitPanel sets the scrollable width again.
			mMainPanel.Location = new Point(ClientRectangle.Left, ClientRectangle.Top+northPanelWidth);
			mMainPanel.Size = new Size(ClientRectangle.Width-westPanelWidth-eastPanelWidth, ClientRectangle.Height-northPanelWidth-southPanelWidth);

			// Resets the panels and then pushes the new sizes to the items before repainting.
			ReAllocateSizes();

			this.Refresh();
		}


		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			AdjustPanels();
		}

  #region Public Properties
		[ComVisible(true)]
		public Color WestPanelcolor
		{
			[ComVisible(true)]
			get { return mWestPanel.BackColor; }
			[ComVisible(true)]
			set { mWestPanel.BackColor = value; }
		}
		[ComVisible(true)]
		public int ScalePanel
		{
			[ComVisible(true)]
			get { return mScalePanel; }
			[ComVisible(true)]
			set 
			{ 
				// Every change re-fits the scrollable width. ScalePanel is the divisor in the
				// width formula, so zero is not allowed while the panel is scrollable.
				mScalePanel = value;
				ReFitPanel();
			}
		}
		[ComVisible(true)]
		public Color EastPanelcolor
		{
			[ComVisible(true)]
			get { return mEastPanel.BackColor; }
			[ComVisible(true)]
			set { mEastPanel.BackColor = value; }
		}
		[ComVisible(true)]
		public Color NorthPanelcolor
		{
			[ComVisible(true)]
			get { return mNorthPanel.BackColor; }
			[ComVisible(true)]
			set { mNorthPanel.BackColor = value; }
		}
		[ComVisible(true)]
		public Color SouthPanelcolor
		{
			[ComVisible(true)]
			get { return mSouthPanel.BackColor; }
			[ComVisible(true)]
			set { mSouthPanel.BackColor = value; }
		}
		[ComVisible(true)]
		public Color MainPanelcolor
		{
			[ComVisible(true)]
			get { return mMainPanel.BackColor; }
			[ComVisible(true)]
			set { mMainPanel.BackColor = value; }
		}
		[ComVisible(true)]
		public bool ScrollablePanel
		{
			[ComVisible(true)]
			get { return mScrollablePanel; }
			[ComVisible(true)]
            set
            {
                // Only axes already registered in the north, main and south panels are hooked or
                // unhooked, so axes should be added before this is set. Each assignment of true
                // adds one more subscription.
                mScrollablePanel = value;
                if (mScrollablePanel)
                {
                    for (int i = 0; i < mNorthObjectList.Count; i++)
                    {
                        if (mNorthObjectList[i] is LVGraphicAxis)
                            ((LVGraphicAxis)mNorthObjectList[i]).OutOfBoundPoint += new System.EventHandler(this.Panel_OutOfBoundPoint);
                    }
                    for (int i = 0; i < mMainObjectList.Count; i++)
                    {
                        if (mMainObjectList[i] is LVGraphicAxis)
                            ((LVGraphicAxis)mMainObjectList[i]).OutOfBoundPoint += new System.EventHandler(this.Panel_OutOfBoundPoint);
                    }
                    for (int i = 0; i < mSouthObjectList.Count; i++)
                    {
                        if (mSouthObjectList[i] is LVGraphicAxis)
                            ((LVGraphicAxis)mSouthObjectList[i]).OutOfBoundPoint += new System.EventHandler(this.Panel_OutOfBoundPoint);
                    }
                }
                else
                {
                    for (int i = 0; i < mNorthObjectList.Count; i++)
                    {
                        if (mNorthObjectList[i] is LVGraphicAxis)
                            ((LVGraphicAxis)mNorthObjectList[i]).OutOfBoundPoint -= new System.EventHandler(this.Panel_OutOfBoundPoint);
                    }
                    for (int i = 0; i < mMainObjectList.Count; i++)
                    {
                        if (mMainObjectList[i] is LVGraphicAxis)
                            ((LVGraphicAxis)mMainObjectList[i]).OutOfBoundPoint -= new System.EventHandler(this.Panel_OutOfBoundPoint);
                    }
                    for (int i = 0; i < mSouthObjectList.Count; i++)
                    {
                        if (mSouthObjectList[i] is LVGraphicAxis)
                            ((LVGraphicAxis)mSouthObjectList[i]).OutOfBoundPoint -= new System.EventHandler(this.Panel_OutOfBoundPoint);
                    }
                }
            }
        }
		/// <summary>
		/// Gets the eastern panel size.
		/// </summary>
		/// <value>The eastern panel width.</value>
		[ComVisible(true)]
		public virtual int EastPanelWidth
		{
			[ComVisible(true)]
			get { return eastPanelWidth; }
			[ComVisible(true)]
			set 
			{
				eastPanelWidth = value;
				AdjustPanels();
			}
		}
		/// <summary>
		/// Gets the northern panel size (ex: titles).
		/// </summary>
		/// <value>The northern panel width.</value>
		[ComVisible(true)]
		public virtual int NorthPanelWidth
		{
			[ComVisible(true)]
			get { return northPanelWidth; }
			[ComVisible(true)]
			set 
			{
				northPanelWidth = value;
				AdjustPanels();
			}
		}
		/// <summary>
		/// Gets the southern panel size (ex: axis).
		/// </summary>
		/// <value>The southern panel width.</value>
		[ComVisible(true)]
		public virtual int SouthPanelWidth
		{
			[ComVisible(true)]
			get { return southPanelWidth; }
			[ComVisible(true)]
			set 
			{
				southPanelWidth = value;
				AdjustPanels();
			}
		}
		/// <summary>
		/// Gets the Graphic object to be draw in the panels
		/// </summary>
		/// <value>The Graphic object to be draw in the panels.</value>
		[ComVisible(true)]
		public LVGraphic GraphicObject
		{
			[ComVisible(true)]
			get { return mGraphic; }
		}

		/// <summary>
		/// Is a curve selectable?
		/// </summary>
		/// <value>A bool that indicates if is a curve selectable</value>
		[ComVisible(true)]
		public bool SelectableCurve
		{
			[ComVisible(true)]
			get { return selectableCurve; }
			[ComVisible(true)]
			set { selectableCurve = value; }
		}	
  #endregion Public Properties
		/// <summary>
		/// Adds a LVGraphicDrawable object in the specified panel.
		/// </summary>
		/// <param name="aObject">The LVGraphicDrawable object to panel.</param>
		/// <param name="aPanel">The panel to which the object is to be added.</param>
		[ComVisible(true)]
		public void AddDrawableToPanel(LVGraphicDrawable aObject, Orientation aPanel)
		{
			switch (aPanel)
			{
				case Orientation.East:
					mEastObjectList.Add(aObject);
					// Items get the panel size minus one pixel, so drawing at Width or Height
					// stays inside the panel. The Graphics comes from the panel at the time of
					// adding. Panels other than the five listed add nothing.
					aObject.WindowSize = new Size(mEastPanel.Size.Width-1, mEastPanel.Size.Height-1);
					aObject.ParentGraphics = mEastPanel.CreateGraphics();
					break;
				case Orientation.West:
					mWestObjectList.Add(aObject);
					// The new item's default order is its own position, so ordered drawing matches
					// list order until it is changed.
					mWestDrawOrder.Add(mWestObjectList.Count-1);
					aObject.WindowSize = new Size(mWestPanel.Size.Width-1, mWestPanel.Size.Height-1);
					aObject.ParentGraphics = mWestPanel.CreateGraphics();
					break;
				case Orientation.North:
					mNorthObjectList.Add(aObject);
					aObject.WindowSize = new Size(mNorthPanel.Size.Width-1, mNorthPanel.Size.Height-1);
					aObject.ParentGraphics = mNorthPanel.CreateGraphics();
					break;
				case Orientation.South:
					mSouthObjectList.Add(aObject);
					aObject.WindowSize = new Size(mSouthPanel.Size.Width-1, mSouthPanel.Size.Height-1);
					aObject.ParentGraphics = mSouthPanel.CreateGraphics();
					break;
				case Orientation.Middle:
					mMainObjectList.Add(aObject);
					aObject.WindowSize = new Size(mMainPanel.Size.Width-1, mMainPanel.Size.Height-1);
					aObject.ParentGraphics = mMainPanel.CreateGraphics();
					break;
			}	
		}

		/// <summary>
		/// Removes a given type from all panels.
		/// </summary>
		/// <param name="aType">The type.</param>
		[ComVisible(true)]
		public void RemoveDrawableFromPanel(Type aType)
		{
			// Removes matching items from every panel. Nothing is refreshed here.
			RemoveDrawableFromPanel(aType, Orientation.East);
			RemoveDrawableFromPanel(aType, Orientation.Middle);
			RemoveDrawableFromPanel(aType, Orientation.North);
			RemoveDrawableFromPanel(aType, Orientation.South);
			RemoveDrawableFromPanel(aType, Orientation.West);
		}
		/// <summary>
		/// Removes a given type from the specified panel.
		/// </summary>
		/// <param name="aType">The type.</param>
		/// <param name="aPanel">The panel from which the objects are to be removed.</param>
		[ComVisible(true)]
		public void RemoveDrawableFromPanel(Type aType, Orientation aPanel)
		{
			switch (aPanel)
			{
				case Orientation.East:
					// Walks backward so that RemoveAt does not shift entries that have not been
					// checked yet. IsInstanceOfType also matches subclasses.
					for (int i = mEastObjectList.Count-1; i >= 0; i--)
					{
						if (aType.IsInstanceOfType(mEastObjectList[i]))
							mEastObjectList.RemoveAt(i);
					}
					break;
				case Orientation.West:
					for (int i = mWestObjectList.Count-1; i >= 0; i--)
					{
						if (aType.IsInstanceOfType(mWestObjectList[i]))
						{
							mWestObjectList.RemoveAt(i);
							// Removes the matching order entry to keep both west lists
							// index-aligned, and closes the gap in the order values.
							int removedOrder = (int)mWestDrawOrder[i];
							mWestDrawOrder.RemoveAt(i);
							for (int k=0; k<mWestDrawOrder.Count; k++)
								if ((int)mWestDrawOrder[k] > removedOrder)
									mWestDrawOrder[k] = (int)mWestDrawOrder[k] - 1;
						}
					}
					break;
				case Orientation.North:
					for (int i = mNorthObjectList.Count-1; i >= 0; i--)
					{
						if (aType.IsInstanceOfType(mNorthObjectList[i]))
							mNorthObjectList.RemoveAt(i);
					}
					break;
				case Orientation.South:
					for (int i = mSouthObjectList.Count-1; i >= 0; i--)
					{
						if (aType.IsInstanceOfType(mSouthObjectList[i]))
							mSouthObjectList.RemoveAt(i);
					}
					break;
				case Orientation.Middle:
					for (int i = mMainObjectList.Count-1; i >= 0; i--)
					{
						if (aType.IsInstanceOfType(mMainObjectList[i]))
							mMainObjectList.RemoveAt(i);
					}
					break;
			}
		}
		/// <summary>
		/// Scroll right by percent.
		/// </summary>
		/// <param name="aAmount">The amount to scroll by.</param>
		[ComVisible(true)]
		public void ScrollRight(int aAmount)
		{
			// aAmount is a percentage of the visible width. For example, 10 on a 200-pixel view
			// moves 20 pixels. Moving right raises X toward 0, which is the start of the data.
			if (mScrollablePanel)
			{
				int dist = (int)(mScrollPanel.Width*((float)aAmount/100));
				// When a full step would pass X=0, the panels snap to 0 instead.
				if (mMainPanel.Location.X <= -1*dist)
				{
					mMainPanel.Location = new Point(mMainPanel.Location.X + dist, mMainPanel.Location.Y);
					mNorthPanel.Location = new Point(mNorthPanel.Location.X + dist, mNorthPanel.Location.Y);
					mSouthPanel.Location = new Point(mSouthPanel.Location.X + dist, mSouthPanel.Location.Y);
				}
				else if (mMainPanel.Location.X < 0)
				{
					mMainPanel.Location = new Point(0, mMainPanel.Location.Y);
					mNorthPanel.Location = new Point(0, mNorthPanel.Location.Y);
					mSouthPanel.Location = new Point(0, mSouthPanel.Location.Y);
				}
			}
			// Runs even when not scrollable, so the items always get the current visible window.
			ReAllocateSizes();
		}
		/// <summary>
		/// Scroll left by a percent.
		/// </summary>
		/// <param name="aAmount">The amount to scroll by.</param>
		[ComVisible(true)]
		public void ScrollLeft(int aAmount)
		{
			if (mScrollablePanel)
			{
				int dist = (int)(mScrollPanel.Width*((float)aAmount/100));
				// Moving left lowers X until the main panel's right edge meets the visible edge.
				// For example, main 400 and view 200 stop at X=-200.
				if (mMainPanel.Location.X+mMainPanel.Size.Width-dist >= mScrollPanel.Size.Width)
				{
					mMainPanel.Location = new Point(mMainPanel.Location.X - dist, mMainPanel.Location.Y);
					mNorthPanel.Location = new Point(mNorthPanel.Location.X - dist, mNorthPanel.Location.Y);
					mSouthPanel.Location = new Point(mSouthPanel.Location.X - dist, mSouthPanel.Location.Y);
				}
				else if (mMainPanel.Location.X+mMainPanel.Size.Width >= mScrollPanel.Size.Width)
				{
					// A partial step snaps the right edges together.
					mMainPanel.Location = new Point(mScrollPanel.Size.Width - mMainPanel.Size.Width, mMainPanel.Location.Y);
					mNorthPanel.Location = new Point(mScrollPanel.Size.Width - mNorthPanel.Size.Width, mNorthPanel.Location.Y);
					mSouthPanel.Location = new Point(mScrollPanel.Size.Width - mSouthPanel.Size.Width, mSouthPanel.Location.Y);
				}
			}
			ReAllocateSizes();
		}
		/// <summary>
		/// Gets the scroll visible percentage.
		/// </summary>
		/// <returns>The scroll visible percentage.</returns>
		[ComVisible(true)]
		public float GetScrollVisiblePercentage()
		{
			// Returns -1 when either width is zero, which would otherwise divide by zero. For
			// example, 200/400 gives 50.
			if (mScrollPanel.Width == 0 || mMainPanel.Width == 0)
				return -1;
			return ((float)mScrollPanel.Width / (float)mMainPanel.Width) * 100;
		}
		/// <summary>
		/// Gets the scroll position from as a percentage.
		/// </summary>
		/// <returns>the scroll position percentage.</returns>
		[ComVisible(true)]
		public float GetScrollPosition()
		{
			// When the main panel fits in the view, the position reads as 100, the far end.
			if (mMainPanel.Width <= mScrollPanel.Width)
				return 100;
			// The position is the scrolled distance over the scrollable distance. For example,
			// X=-100 with main 400 and view 200 gives 100/200*100 = 50.
			return (((-1*mMainPanel.Location.X) / ((float)mMainPanel.Width-(float)mScrollPanel.Width))) * 100;
		}
		/// <summary>
		/// Sets the scroll position from as a percentage.
		/// </summary>
		/// <param name="aPosition">the scroll position percentage.</param>
		[ComVisible(true)]
		public void SetScrollPosition(float aPosition)
		{
			// Only values above 100 are capped.
			float percentage = aPosition;
			if (percentage > 100)
				percentage = 100;
			// For example, main 400, view 200 and 25 percent give a distance of 50, so X becomes
			// -50. North and south move in step with main.
			float dist = ((float)mMainPanel.Width-(float)mScrollPanel.Width)*((float)percentage/100);
			mMainPanel.Location = new Point((int)Math.Round((-1*dist)), mMainPanel.Location.Y);
			mNorthPanel.Location = new Point((int)Math.Round((-1*dist)), mNorthPanel.Location.Y);
			mSouthPanel.Location = new Point((int)Math.Round((-1*dist)), mSouthPanel.Location.Y);
			ReAllocateSizes();
			this.SuspendLayout();
			Refresh();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Refreshes the specified panel.
		/// </summary>
		/// <param name="aPanel">The panel to refresh.</param>
		[ComVisible(true)]
		public void RefreshPanel(Orientation aPanel)
		{
			switch (aPanel)
			{
				case Orientation.East:
					LVThreadSafe.Refresh(mEastPanel);
					break;
				case Orientation.West:
					LVThreadSafe.Refresh(mWestPanel);
					break;
				case Orientation.North:
					LVThreadSafe.Refresh(mNorthPanel);
					break;
				case Orientation.South:
					LVThreadSafe.Refresh(mSouthPanel);
					break;
				case Orientation.Middle:
					LVThreadSafe.Refresh(mMainPanel);
					break;
			}
		}
		/// <summary>
		/// Refreshes all the panels.
		/// </summary>
		[ComVisible(true)]
		public override void Refresh()
		{
			RefreshPanel(Orientation.Middle);
			RefreshPanel(Orientation.North);
			RefreshPanel(Orientation.South);
			RefreshPanel(Orientation.East);
			RefreshPanel(Orientation.West);
			// Child panels refresh through LVThreadSafe, and the base control is marshalled to its
			// own thread.
			RefreshBaseThreadSafe();
		}

        /// <summary>
        /// Delegate to be able to call from a different thread
        /// </summary>

        private delegate void RefreshCallback();
		/// <summary>
		/// Refreshes the base control in a thread safe way.
		/// </summary>
		[ComVisible(true)]
		public void RefreshBaseThreadSafe()
		{
            // Any exception from refreshing or marshalling is discarded.
            try
            {
                if (this.InvokeRequired)
                {
                    // It's on a different thread, so use Invoke.
                    LVGraphicPanel.RefreshCallback d = new LVGraphicPanel.RefreshCallback(RefreshBaseThreadSafe);
                    // BeginInvoke queues the refresh and returns without waiting. The callback
                    // runs this method again on the UI thread.
                    this.BeginInvoke(d);
                }
                else
                {
                    // It's on the same thread, no need for Invoke
                    base.Refresh();
                }
            }
            catch (Exception){}
        }

		/// <summary>
		/// Prints to an image
		/// </summary>
		/// <returns>the printed image.</returns>
		[ComVisible(true)]
		public Bitmap Print()
		{
			// Builds an image the size of the control by rendering each panel into its own bitmap
			// and compositing it. North, south and main are offset by the scroll panel's location.
			Bitmap retBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			Graphics	main =Graphics.FromImage(retBitmap);
			Bitmap tempBitmap;
			Graphics temp;
			if (ScrollablePanel)//Print the the scrollable panels
			{
				tempBitmap = new Bitmap(mNorthPanel.Size.Width, mNorthPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				// Draw North Panel
				OnNorthDraw(this, new PaintEventArgs(temp, mNorthPanel.ClientRectangle));
				// When scrollable, only the visible slice of the wide bitmap is copied. The source
				// X is minus the panel's X, and the width is the view width.
				main.DrawImage(tempBitmap, new Rectangle(mScrollPanel.Location.X,mNorthPanel.Location.Y+mScrollPanel.Location.Y, mScrollPanel.Size.Width, mNorthPanel.Size.Height), -1*mNorthPanel.Location.X,0, mScrollPanel.Width, mNorthPanel.Height, GraphicsUnit.Pixel);			// Draw South Panel
				tempBitmap = new Bitmap(mSouthPanel.Size.Width, mSouthPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnSouthDraw(this, new PaintEventArgs(temp, mSouthPanel.ClientRectangle));
				main.DrawImage(tempBitmap, new Rectangle(mScrollPanel.Location.X,mSouthPanel.Location.Y+mScrollPanel.Location.Y, mScrollPanel.Size.Width, mSouthPanel.Size.Height), -1*mSouthPanel.Location.X,0, mScrollPanel.Width, mSouthPanel.Height, GraphicsUnit.Pixel);
				// Draw East Panel
				tempBitmap = new Bitmap(mEastPanel.Size.Width, mEastPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnEastDraw(this, new PaintEventArgs(temp, mEastPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mEastPanel.Location.X, (float)mEastPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
				// Draw West Panel
				tempBitmap = new Bitmap(mWestPanel.Size.Width, mWestPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnWestDraw(this, new PaintEventArgs(temp, mWestPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mWestPanel.Location.X, (float)mWestPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
				// Draw Main Panel
				tempBitmap = new Bitmap(mMainPanel.Size.Width, mMainPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnMainDraw(this, new PaintEventArgs(temp, mMainPanel.ClientRectangle));
				main.DrawImage(tempBitmap, new Rectangle(mScrollPanel.Location.X,mMainPanel.Location.Y+mScrollPanel.Location.Y, mScrollPanel.Size.Width, mMainPanel.Size.Height), -1*mMainPanel.Location.X,0, mScrollPanel.Width, mMainPanel.Height, GraphicsUnit.Pixel);
			}
			else //non-scrollable panels
			{
				// Draw North Panel
				tempBitmap = new Bitmap(mNorthPanel.Size.Width, mNorthPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnNorthDraw(this, new PaintEventArgs(temp, mNorthPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mNorthPanel.Location.X+mScrollPanel.Location.X, (float)mNorthPanel.Location.Y+mScrollPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
				// Draw South Panel
				tempBitmap = new Bitmap(mSouthPanel.Size.Width, mSouthPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnSouthDraw(this, new PaintEventArgs(temp, mSouthPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mSouthPanel.Location.X+mScrollPanel.Location.X, (float)mSouthPanel.Location.Y+mScrollPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
				// Draw East Panel
				tempBitmap = new Bitmap(mEastPanel.Size.Width, mEastPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnEastDraw(this, new PaintEventArgs(temp, mEastPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mEastPanel.Location.X, (float)mEastPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
				// Draw West Panel
				tempBitmap = new Bitmap(mWestPanel.Size.Width, mWestPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnWestDraw(this, new PaintEventArgs(temp, mWestPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mWestPanel.Location.X, (float)mWestPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
				// Draw Main Panel
				tempBitmap = new Bitmap(mScrollPanel.Size.Width, mScrollPanel.Size.Height);
				temp = Graphics.FromImage(tempBitmap);
				OnMainDraw(this, new PaintEventArgs(temp, mScrollPanel.ClientRectangle));
				main.DrawImage(tempBitmap, (float)mMainPanel.Location.X+mScrollPanel.Location.X, (float)mMainPanel.Location.Y+mScrollPanel.Location.Y, tempBitmap.Width, tempBitmap.Height);
			} 
			// Only the last temporary Graphics is disposed here. The earlier ones and the
			// temporary bitmaps are not.
			main.Dispose();
			temp.Dispose();
			return retBitmap;
		}

		/// <summary>
		/// Prints the elements of the graphics to the given graphics, expanding the X/Y coords to extend to the edge of the window in the others.
		/// </summary>
		/// <param name="g">Graphics to print to.</param>
		[ComVisible(true)]
		public void Print(Graphics g)
		{
			// Sizes are saved because this method stretches the panels to the page and must put
			// them back.
			Size northSize = new Size(mNorthPanel.Size.Width, mNorthPanel.Size.Height);
			Size southSize = new Size(mSouthPanel.Size.Width, mSouthPanel.Size.Height);
			Size eastSize = new Size(mEastPanel.Size.Width, mEastPanel.Size.Height);
			Size westSize = new Size(mWestPanel.Size.Width, mWestPanel.Size.Height);
			Size mainSize = new Size(mMainPanel.Size.Width, mMainPanel.Size.Height);

			System.Drawing.Drawing2D.GraphicsContainer transform = g.BeginContainer();

			// Each panel keeps its share of the control. The shorter side of the page, minus 100,
			// becomes the full dimension. For example, a main width of 200 in a 280 control on a
			// 700-wide page gives (200/280)*600 = 428.
			float xscale = (float)mMainPanel.ClientSize.Width/(float)this.Size.Width;
			float yscale = (float)mMainPanel.ClientSize.Height/(float)this.Size.Height;
			float eastYScale, westYScale, northXScale, southXScale;
			int fullDims;

			if (g.VisibleClipBounds.Width < g.VisibleClipBounds.Height)
			{
				fullDims = (int)g.VisibleClipBounds.Width-100;
				eastYScale = yscale;
				westYScale = yscale;
				northXScale = (float)mNorthPanel.ClientSize.Width/(float)this.Size.Width;
				southXScale = (float)mSouthPanel.ClientSize.Width/(float)this.Size.Width;
			}
			else
			{
				fullDims = (int)g.VisibleClipBounds.Height-100;
				eastYScale = (float)mEastPanel.ClientSize.Height/(float)this.Size.Height;
				westYScale = (float)mWestPanel.ClientSize.Height/(float)this.Size.Height;
				northXScale = xscale;
				southXScale = xscale;
			}

			mNorthPanel.Size = new Size((int)(northXScale*fullDims), mNorthPanel.Height);
			mSouthPanel.Size = new Size((int)(southXScale*fullDims), mSouthPanel.Height);
			mEastPanel.Size = new Size(mEastPanel.Width, (int)(eastYScale*fullDims));
			mWestPanel.Size = new Size(mWestPanel.Width, (int)(westYScale*fullDims));
			mMainPanel.Size = new Size((int)(xscale*fullDims), (int)(yscale*fullDims));

			// Draw North Panel
			OnNorthDrawPrint(this, new PaintEventArgs(g, mNorthPanel.ClientRectangle));
			// Draw South Panel
			OnSouthDrawPrint(this, new PaintEventArgs(g, mSouthPanel.ClientRectangle));
			// Draw East Panel
			OnEastDrawPrint(this, new PaintEventArgs(g, mEastPanel.ClientRectangle));
			// Draw West Panel
			OnWestDrawPrint(this, new PaintEventArgs(g, mWestPanel.ClientRectangle));
			// Draw Main Panel
			OnMainDrawPrint(this, new PaintEventArgs(g, mMainPanel.ClientRectangle));

			// EndContainer restores the caller's transform and clip before the sizes are restored.
			g.EndContainer(transform);
			mNorthPanel.Size = northSize;
			mSouthPanel.Size = southSize;
			mEastPanel.Size = eastSize;
			mWestPanel.Size = westSize;
			mMainPanel.Size = mainSize;

			// This translation is applied after the container is closed, so it stays on g for
			// whatever is drawn next.
			g.TranslateTransform(-50, fullDims);
		}
        /// <summary>
        /// Prints the elements of the graphics to the given graphics, aligning them the the parent Form.
        /// </summary>
        /// <param name="g">The Graphics object that is used for printing.</param>
        /// <param name="offset">The offset</param>
        /// <param name="parentForm">The GraphicsPanel parent form.</param>
		[ComVisible(true)]
		public void Print(Graphics g, Point offset, Control parentForm)
		{
			// converts pixels to inches  
			float renderScaleWidth = 
				(float)Screen.FromControl(this).Bounds.Width/ parentForm.ClientSize.Width; 
			float renderScaleHeight =
				(float)Screen.FromControl(this).Bounds.Height / parentForm.ClientSize.Height; 
			this.Parent.Scale(renderScaleWidth, renderScaleHeight); 
			// Paint here.  
			Print(g, offset);
			this.Parent.Scale(1/renderScaleWidth, 1/renderScaleHeight);
		}
		/// <summary>
		/// Prints the elements of the graphics to the given graphics, preserving 
		/// the relative locations of graphic objects.
		/// </summary>
		/// <param name="g">Graphics to print to.</param>
        /// <param name="offset">The offset of the graphic element</param>
        [ComVisible(true)] 
		public virtual void Print(Graphics g, Point offset)
		{
			Size northSize = new Size(mNorthPanel.Size.Width, mNorthPanel.Size.Height);
			Size southSize = new Size(mSouthPanel.Size.Width, mSouthPanel.Size.Height);
			Size eastSize = new Size(mEastPanel.Size.Width, mEastPanel.Size.Height);
			Size westSize = new Size(mWestPanel.Size.Width, mWestPanel.Size.Height);
			Size mainSize = new Size(mMainPanel.Size.Width, mMainPanel.Size.Height);

			// Same scheme as the page print, but the full dimension is the whole shorter page
			// side, drawn at the given offset.
			System.Drawing.Drawing2D.GraphicsContainer transform = g.BeginContainer();

			g.TranslateTransform(offset.X, offset.Y);

			// Size everything up or down depending on what's being scaled

			float xscale, yscale, northXScale, southXScale;
			int fullDims;

			// scaling by height
			if (g.VisibleClipBounds.Width < g.VisibleClipBounds.Height)
			{
				xscale = (float)mMainPanel.ClientSize.Width/(float)this.Size.Width;
				yscale = (float)mMainPanel.ClientSize.Height/(float)this.Size.Height;

				northXScale = (float)mNorthPanel.ClientSize.Width/(float)this.Size.Width;
				southXScale = (float)mSouthPanel.ClientSize.Width/(float)this.Size.Width;

				fullDims = (int)g.VisibleClipBounds.Width;

				mNorthPanel.Size = new Size((int)(northXScale*fullDims), mNorthPanel.Height);
				mSouthPanel.Size = new Size((int)(southXScale*fullDims), mSouthPanel.Height);
				mEastPanel.Size = new Size(mEastPanel.Width, (int)(yscale*fullDims));
				mWestPanel.Size = new Size(mWestPanel.Width, (int)(yscale*fullDims));
				mMainPanel.Size = new Size((int)(xscale*fullDims), (int)(yscale*fullDims));
			}
			else // otherwise, scaling width, so height becomes full dimensions, and everything else is scaled down
			{
                xscale = (float)mMainPanel.ClientSize.Width / (float)this.Size.Width;
                yscale = (float)mMainPanel.ClientSize.Height / (float)this.Size.Height;

				float eastYScale = (float)mEastPanel.ClientSize.Height/(float)this.Size.Height;
				float westYScale = (float)mWestPanel.ClientSize.Height/(float)this.Size.Height;

				fullDims = (int)g.VisibleClipBounds.Height;

				mNorthPanel.Size = new Size((int)(xscale*fullDims), mNorthPanel.Height);
				mSouthPanel.Size = new Size((int)(xscale*fullDims), mSouthPanel.Height);
				mEastPanel.Size = new Size(mEastPanel.Width, (int)(eastYScale*fullDims));
				mWestPanel.Size = new Size(mWestPanel.Width, (int)(westYScale*fullDims));
				mMainPanel.Size = new Size((int)(xscale*fullDims), (int)(yscale*fullDims));
			}

            // Draw North Panel
            OnNorthDrawPrint(this, new PaintEventArgs(g, mNorthPanel.ClientRectangle));
            // Draw South Panel
            OnSouthDrawPrint(this, new PaintEventArgs(g, mSouthPanel.ClientRectangle));
            // Draw East Panel
            OnEastDrawPrint(this, new PaintEventArgs(g, mEastPanel.ClientRectangle));
            // Draw West Panel
            OnWestDrawPrint(this, new PaintEventArgs(g, mWestPanel.ClientRectangle));
            // Draw Main Panel
            OnMainDrawPrint(this, new PaintEventArgs(g, mMainPanel.ClientRectangle));

            g.EndContainer(transform);
			mNorthPanel.Size = northSize;
			mSouthPanel.Size = southSize;
			mEastPanel.Size = eastSize;
			mWestPanel.Size = westSize;
			mMainPanel.Size = mainSize;

			// if you need to translate back...
			g.TranslateTransform(-50, fullDims);
		}

		/// <summary>
		/// Print the Graph to a given graphis surface using a given rectangle as a template for printing area.
		/// </summary>
		/// <param name="g">Graphic surface to draw on.</param>
		/// <param name="offset">Where the graph will be drawn.</param>
		/// <param name="dims">Size to stretch the contents of graph to.</param>
		/// 
        [ComVisible(true)] 
		public void Print(Graphics g, Point offset, Size dims) 
		{
			//save everything we are about to change
			System.Drawing.Drawing2D.GraphicsContainer transform = g.BeginContainer();
			// Temporarily resizes the whole control to the target size. This triggers the resize
			// handlers, which lay out and refit the panels, before each panel is drawn clipped to
			// its rectangle. The original size is restored afterward.
			g.ResetTransform();
			g.TranslateTransform(offset.X, offset.Y);
			Size original = this.Size;
			this.Size = new Size(dims.Width, dims.Height);

			// set the clipping region to the graph region connected to this panel
			// Draw North Panel
			g.ResetClip();
			g.SetClip(new Rectangle(mNorthPanel.Location.X+mScrollPanel.Location.X, mNorthPanel.Location.Y, mNorthPanel.Size.Width, mNorthPanel.Size.Height));
			OnNorthDrawPrint(this, new PaintEventArgs(g, mNorthPanel.ClientRectangle));
			// Draw South Panel
			g.ResetClip();
			g.SetClip(new Rectangle(mSouthPanel.Location.X+mScrollPanel.Location.X, mSouthPanel.Location.Y, mSouthPanel.Size.Width, mSouthPanel.Size.Height));
			OnSouthDrawPrint(this, new PaintEventArgs(g, mSouthPanel.ClientRectangle));
			// Draw East Panel
			g.ResetClip();
			g.SetClip(new Rectangle(mEastPanel.Location, mEastPanel.Size));
			OnEastDrawPrint(this, new PaintEventArgs(g, mEastPanel.ClientRectangle));
			// Draw West Panel
			g.ResetClip();
			g.SetClip(new Rectangle(mWestPanel.Location, mWestPanel.Size));
			OnWestDrawPrint(this, new PaintEventArgs(g, mWestPanel.ClientRectangle));
			// Draw Main Panel
			g.ResetClip();
			g.SetClip(new Rectangle(mMainPanel.Location.X+mScrollPanel.Location.X, mMainPanel.Location.Y, mMainPanel.Size.Width, mMainPanel.Size.Height));
			OnMainDrawPrint(this, new PaintEventArgs(g, mMainPanel.ClientRectangle));
			g.ResetClip();
			g.ResetTransform();

			this.Size = original;
			g.EndContainer(transform);
		}

    #region Events
    public event MouseEventHandler CenterPanelClick
    {
      [ComVisible(true)]
      add
      {
        evtCenterPanelClick += value;
      }
      [ComVisible(true)]
      remove
      {
        evtCenterPanelClick -= value;
      }
    }
    public event EventHandler CenterPanelDoubleClick
    {
      [ComVisible(true)]
      add
      {
        evtCenterPanelDoubleClick += value;
      }
      [ComVisible(true)]
      remove
      {
        evtCenterPanelDoubleClick -= value;
      }
    }
    public event ObjectClick CenterPanelObjMouseDown
    {
      [ComVisible(true)]
      add
      {
        evtCenterPanelObjMouseDown += value;
      }
      [ComVisible(true)]
      remove
      {
        evtCenterPanelObjMouseDown -= value;
      }
    }
    public event MouseEventHandler LeftPanelClick
    {
      [ComVisible(true)]
      add
      {
        evtLeftPanelClick += value;
      }
      [ComVisible(true)]
      remove
      {
        evtLeftPanelClick -= value;
      }
    }
    public event ObjectClick LeftPanelObjMouseDown
    {
      [ComVisible(true)]
      add
      {
        evtLeftPanelObjMouseDown += value;
      }
      [ComVisible(true)]
      remove
      {
        evtLeftPanelObjMouseDown -= value;
      }
    }
    public event MouseEventHandler RightPanelClick
    {
      [ComVisible(true)]
      add
      {
        evtRightPanelClick += value;
      }
      [ComVisible(true)]
      remove
      {
        evtRightPanelClick -= value;
      }
    }
    public event ObjectClick RightPanelObjMouseDown
    {
      [ComVisible(true)]
      add
      {
        evtRightPanelObjMouseDown += value;
      }
      [ComVisible(true)]
      remove
      {
        evtRightPanelObjMouseDown -= value;
      }
    }
    public event MouseEventHandler TopPanelClick
    {
      [ComVisible(true)]
      add
      {
        evtTopPanelClick += value;
      }
      [ComVisible(true)]
      remove
      {
        evtTopPanelClick -= value;
      }
    }
    public event MouseEventHandler BottomPanelClick
    {
      [ComVisible(true)]
      add
      {
        evtBottomPanelClick += value;
      }
      [ComVisible(true)]
      remove
      {
        evtBottomPanelClick -= value;
      }
    }
    public event ObjectClick BottomPanelObjMouseDown
    {
      [ComVisible(true)]
      add
      {
        evtBottomPanelObjMouseDown += value;
      }
      [ComVisible(true)]
      remove
      {
        evtBottomPanelObjMouseDown -= value;
      }
    }
    public event ObjectMove CenterPanelObjMove
    {
      [ComVisible(true)]
      add
      {
        evtCenterPanelObjMove += value;
      }
      [ComVisible(true)]
      remove
      {
        evtCenterPanelObjMove -= value;
      }
    }
    public event ObjectMove BottomPanelObjMove
    {
      [ComVisible(true)]
      add
      {
        evtBottomPanelObjMove += value;
      }
      [ComVisible(true)]
      remove
      {
        evtBottomPanelObjMove -= value;
      }
    }
    public event ObjectMove RightPanelObjMove
    {
      [ComVisible(true)]
      add
      {
        evtRightPanelObjMove += value;
      }
      [ComVisible(true)]
      remove
      {
        evtRightPanelObjMove -= value;
      }
    }
    public event ObjectMove LeftPanelObjMove
    {
      [ComVisible(true)]
      add
      {
        evtLeftPanelObjMove += value;
      }
      [ComVisible(true)]
      remove
      {
        evtLeftPanelObjMove -= value;
      }
    }
    public event ObjectMouseUp CenterPanelObjMouseUp
    {
      [ComVisible(true)]
      add
      {
        evtCenterPanelObjMouseUp += value;
      }
      [ComVisible(true)]
      remove
      {
        evtCenterPanelObjMouseUp -= value;
      }
    }
    public event ObjectMouseUp BottomPanelObjMouseUp
    {
      [ComVisible(true)]
      add
      {
        evtBottomPanelObjMouseUp += value;
      }
      [ComVisible(true)]
      remove
      {
        evtBottomPanelObjMouseUp -= value;
      }
    }
    public event ObjectMouseUp RightPanelObjMouseUp
    {
      [ComVisible(true)]
      add
      {
        evtRightPanelObjMouseUp += value;
      }
      [ComVisible(true)]
      remove
      {
        evtRightPanelObjMouseUp -= value;
      }
    }
    public event ObjectMouseUp LeftPanelObjMouseUp
    {
      [ComVisible(true)]
      add
      {
        evtLeftPanelObjMouseUp += value;
      }
      [ComVisible(true)]
      remove
      {
        evtLeftPanelObjMouseUp -= value;
      }
    }

    public event EventHandler ScrollChanged
    {
      [ComVisible(true)]
            add { evtScrollChanged += value; }
      [ComVisible(true)]
            remove { evtScrollChanged -= value; }
    }
    #endregion
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.mWestPanel = new LVAntiFlickerPanel();
        this.mNorthPanel = new LVAntiFlickerPanel();
        this.mEastPanel = new LVAntiFlickerPanel();
        this.mSouthPanel = new LVAntiFlickerPanel();
        this.mMainPanel = new LVAntiFlickerPanel();
        this.mScrollPanel = new System.Windows.Forms.Panel();
        this.mScrollPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // mWestPanel
        // 
        this.mWestPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
        this.mWestPanel.Location = new System.Drawing.Point(0, 24);
        this.mWestPanel.Name = "mWestPanel";
        this.mWestPanel.Size = new System.Drawing.Size(40, 184);
        this.mWestPanel.TabIndex = 0;
        this.mWestPanel.SizeChanged += new System.EventHandler(this.OnWestResize);
        this.mWestPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnWestDraw);
        this.mWestPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnLeftMouseMove);
        this.mWestPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnLeftMouseDown);
        this.mWestPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnLeftMouseUp);
        // 
        // mNorthPanel
        // 
        this.mNorthPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.mNorthPanel.Location = new System.Drawing.Point(0, 0);
        this.mNorthPanel.Name = "mNorthPanel";
        this.mNorthPanel.Size = new System.Drawing.Size(200, 24);
        this.mNorthPanel.TabIndex = 1;
        this.mNorthPanel.SizeChanged += new System.EventHandler(this.OnNorthResize);
        this.mNorthPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnNorthDraw);
		this.mNorthPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTopMouseDown);
        // 
        // mEastPanel
        // 
        this.mEastPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.mEastPanel.Location = new System.Drawing.Point(240, 24);
        this.mEastPanel.Name = "mEastPanel";
        this.mEastPanel.Size = new System.Drawing.Size(40, 184);
        this.mEastPanel.TabIndex = 1;
        this.mEastPanel.SizeChanged += new System.EventHandler(this.OnEastResize);
        this.mEastPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnEastDraw);
        this.mEastPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnRightMouseMove);
        this.mEastPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnRightMouseDown);
        this.mEastPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnRightMouseUp);
        // 
        // mSouthPanel
        // 
        this.mSouthPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.mSouthPanel.Location = new System.Drawing.Point(0, 208);
        this.mSouthPanel.Name = "mSouthPanel";
        this.mSouthPanel.Size = new System.Drawing.Size(200, 24);
        this.mSouthPanel.TabIndex = 2;
        this.mSouthPanel.SizeChanged += new System.EventHandler(this.OnSouthResize);
        this.mSouthPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnSouthDraw);
        this.mSouthPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnBottomMouseMove);
        this.mSouthPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnBottomMouseDown);
        this.mSouthPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnBottomMouseUp);
        // 
        // mMainPanel
        // 
        this.mMainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.mMainPanel.BackColor = System.Drawing.Color.White;
        this.mMainPanel.Location = new System.Drawing.Point(0, 24);
        this.mMainPanel.Name = "mMainPanel";
        this.mMainPanel.Size = new System.Drawing.Size(200, 184);
        this.mMainPanel.TabIndex = 3;
        this.mMainPanel.SizeChanged += new System.EventHandler(this.OnMainResize);
        this.mMainPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnCenterMouseUp);
        this.mMainPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnMainDraw);
        this.mMainPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnCenterMouseMove);
        this.mMainPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCenterMouseDown);
	    this.mMainPanel.DoubleClick += new System.EventHandler(this.OnCenterDoubleClick);
        // 
        // mScrollPanel
        // 
        this.mScrollPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.mScrollPanel.AutoScroll = true;
        this.mScrollPanel.Controls.Add(this.mNorthPanel);
        this.mScrollPanel.Controls.Add(this.mSouthPanel);
        this.mScrollPanel.Controls.Add(this.mMainPanel);
        this.mScrollPanel.Location = new System.Drawing.Point(40, 0);
        this.mScrollPanel.Name = "mScrollPanel";
        this.mScrollPanel.Size = new System.Drawing.Size(200, 232);
        this.mScrollPanel.TabIndex = 4;
        // 
        // LVGraphicPanel
        // 
        this.Controls.Add(this.mScrollPanel);
        this.Controls.Add(this.mWestPanel);
        this.Controls.Add(this.mEastPanel);
        this.Name = "LVGraphicPanel";
        this.Size = new System.Drawing.Size(280, 232);
        this.mScrollPanel.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

		#region Event handling
        /// <summary>
        /// Relays the double-click with the main panel as the sender.
        /// </summary>
        private void OnCenterDoubleClick(object sender, EventArgs e)
        {
            if (evtCenterPanelDoubleClick != null)
                evtCenterPanelDoubleClick(sender, e);
        }

		/// <summary>
		/// Process the Draw event to all objects in the North panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		private void OnNorthDraw(Object sender, PaintEventArgs e)
		{
			for (int i=0; i<mNorthObjectList.Count; i++)
				if (((LVGraphicDrawable)mNorthObjectList[i]).DoDraw)
					((LVGraphicDrawable)mNorthObjectList[i]).Draw(e.Graphics);
		}
		/// <summary>
		/// Process the Draw event to all objects in the North panel, when printing and scrolling panels
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		protected void OnNorthDrawPrint(Object sender, PaintEventArgs e)
		{
			// save clipping region
			Rectangle rectClip = e.ClipRectangle;
            // Places the north panel to the right of the west panel in the printed layout. The
            // reverse translation at the end restores the caller's transform.
            e.Graphics.TranslateTransform((float)mWestPanel.Size.Width, (float)(0));
			// set clipping region to this panel's
			e.Graphics.SetClip(mNorthPanel.DisplayRectangle);//relatively change the drawing space to the north panel

			for (int i=0; i<mNorthObjectList.Count; i++)
				if (((LVGraphicDrawable)mNorthObjectList[i]).DoDraw)
					((LVGraphicDrawable)mNorthObjectList[i]).Draw(e.Graphics);//draw these objects in the given drawing space

			e.Graphics.SetClip(rectClip);
			// reset transform to what it was prior to any changes done here
            e.Graphics.TranslateTransform((float)(-mWestPanel.Size.Width), (float)(0));
		}

		/// <summary>
		/// Process the Draw event to all objects in the West panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		private void OnWestDraw(Object sender, PaintEventArgs e)
		{
			// With OrderingDraw on, an item is drawn on pass j only when its order value is j, so
			// lower values are painted first and higher values land on top. This costs the number
			// of items squared in checks.
			if (orderingDraw)
			{
				for (int j=0; j < mWestDrawOrder.Count; j++)
					for (int i=0; i<mWestObjectList.Count; i++)
						if (((LVGraphicDrawable)mWestObjectList[i]).DoDraw && (int)mWestDrawOrder[i] == j) 
							((LVGraphicDrawable)mWestObjectList[i]).Draw(e.Graphics);
			}else{
				for (int i=0; i<mWestObjectList.Count; i++)
					if (((LVGraphicDrawable)mWestObjectList[i]).DoDraw)
						((LVGraphicDrawable)mWestObjectList[i]).Draw(e.Graphics);
			}
		}

		/// <summary>
		/// Process the Draw event to all objects in the West panel when printing
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		protected void OnWestDrawPrint(Object sender, PaintEventArgs e)
		{
			// save clipping region
			Rectangle rectClip = e.ClipRectangle;
            // The west panel starts below the north panel. Printing ignores OrderingDraw and draws
            // in list order.
            e.Graphics.TranslateTransform((float)(0), (float)mNorthPanel.Size.Height);
			// set clipping region to this panel's
			e.Graphics.SetClip(mWestPanel.DisplayRectangle);
			// draw it using its own One Drawer Order :)
			for (int i=0; i<mWestObjectList.Count; i++)
				if (((LVGraphicDrawable)mWestObjectList[i]).DoDraw)
					((LVGraphicDrawable)mWestObjectList[i]).Draw(e.Graphics);
			// set back clipping region
			e.Graphics.SetClip(rectClip);
			// reset transform to what it was prior to any changes done here
            e.Graphics.TranslateTransform((float)(0), (float)(-mNorthPanel.Size.Height));
		}

		/// <summary>
		/// Process the Draw event to all objects in the South panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		private void OnSouthDraw(Object sender, PaintEventArgs e)
		{
			for (int i=0; i<mSouthObjectList.Count; i++)
				if (((LVGraphicDrawable)mSouthObjectList[i]).DoDraw)
					((LVGraphicDrawable)mSouthObjectList[i]).Draw(e.Graphics);
		}
		/// <summary>
		/// Process the Draw event to all objects in the South panel when printing
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		protected void OnSouthDrawPrint(Object sender, PaintEventArgs e)
		{
			// save clipping region
			Rectangle rectClip = e.ClipRectangle;
			// The south panel starts below the north and main panels, offset by the west width.
			e.Graphics.TranslateTransform((float)(mWestPanel.Size.Width), (float)(mNorthPanel.Size.Height + mMainPanel.Size.Height));
			// set clipping region to this panel's
			e.Graphics.SetClip(mSouthPanel.DisplayRectangle);
			// draw it using its own One Drawer Order :)
			for (int i=0; i<mSouthObjectList.Count; i++)
				if (((LVGraphicDrawable)mSouthObjectList[i]).DoDraw)
					((LVGraphicDrawable)mSouthObjectList[i]).Draw(e.Graphics);
			// set back clipping region
			e.Graphics.SetClip(rectClip);
			// reset transform to what it was prior to any changes done here
			e.Graphics.TranslateTransform((float)(-mWestPanel.Size.Width), (float)(-(mNorthPanel.Size.Height + mMainPanel.Size.Height)));
		}

		/// <summary>
		/// Process the Draw event to all objects in the East panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		private void OnEastDraw(Object sender, PaintEventArgs e)
		{
			for (int i=0; i<mEastObjectList.Count; i++)
				if (((LVGraphicDrawable)mEastObjectList[i]).DoDraw)
					((LVGraphicDrawable)mEastObjectList[i]).Draw(e.Graphics);
		}

		/// <summary>
		/// Process the Draw event to all objects in the East panel when printing
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		protected void OnEastDrawPrint(Object sender, PaintEventArgs e)
		{
			// save clipping region
			Rectangle rectClip = e.ClipRectangle;
			// The east panel sits to the right of the west and main panels.
			e.Graphics.TranslateTransform((float)(mWestPanel.Size.Width + mMainPanel.Size.Width), (float)(mNorthPanel.Size.Height));
			// set clipping region to this panel's
			e.Graphics.SetClip(mEastPanel.DisplayRectangle);
			// draw it using its own One Drawer Order :)
			for (int i=0; i<mEastObjectList.Count; i++)
				if (((LVGraphicDrawable)mEastObjectList[i]).DoDraw)
					((LVGraphicDrawable)mEastObjectList[i]).Draw(e.Graphics);
			// set back clipping region
			e.Graphics.SetClip(rectClip);
			// reset transform to what it was prior to any changes done here
			e.Graphics.TranslateTransform((float)(-(mWestPanel.Size.Width + mMainPanel.Size.Width)), (float)(-mNorthPanel.Size.Height));
		}


		/// <summary>
		/// Process the Draw event to all objects in the Centre panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
        protected virtual void OnMainDraw(Object sender, PaintEventArgs e)
		{
			// Draws the items in list order. After the first drawn item, a pending range change
			// clears the surface and restarts the loop from index 0. The flag is cleared first, so
			// the loop restarts at most once per change.
			for (int i=0; i<mMainObjectList.Count; i++)
				if (((LVGraphicDrawable)mMainObjectList[i]).DoDraw)
				{
					((LVGraphicDrawable)mMainObjectList[i]).Draw(e.Graphics);
					if (bMainPanelNeedRedraw)
					{
						bMainPanelNeedRedraw = false;
						e.Graphics.Clear(mMainPanel.BackColor);
						// Set to -1 so that the loop increment starts again at index 0.
						i = -1;
					}
				}
			// Releases any LockWindowUpdate taken during a range change or refit. Calling it when
			// nothing is locked has no visible effect.
			LockWindowUpdate(IntPtr.Zero);
		}
			

		/// <summary>
		/// Process the Draw event to all objects in the Centre panel when printing.
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The PaintEventArgs instance.</param>
		protected void OnMainDrawPrint(Object sender, PaintEventArgs e)
		{
			// The caller's clip rectangle is kept so it can be restored. It also sizes the
			// temporary bitmap for each item.
			Rectangle rectClip = e.ClipRectangle;
			rectClip.Height = rectClip.Height ; 
			// Moves the origin to the main panel's place in the printed layout, below the north
			// panel and to the right of the west panel.
			e.Graphics.TranslateTransform((float)(mWestPanel.Size.Width), (float)(mNorthPanel.Size.Height));
			// set clipping region to this panel's
			e.Graphics.SetClip(mMainPanel.DisplayRectangle);
			// draw it using its own One Drawer Order :)
			for (int i=0; i<mMainObjectList.Count; i++)
				if (((LVGraphicDrawable)mMainObjectList[i]).DoDraw)
				{
					// Must draw to a temp bitmap first, to help resolve problems with double buffering
					// that double the number of points that are drawn in the heat graph.
					Bitmap tempBmp = new Bitmap(rectClip.Width, rectClip.Height);
					Graphics tempGraphics = Graphics.FromImage(tempBmp);
					((LVGraphicDrawable)mMainObjectList[i]).Draw(tempGraphics);
					RectangleF imageDrawRect = new RectangleF(0, 0, tempBmp.Width, tempBmp.Height);
					e.Graphics.DrawImage(tempBmp, imageDrawRect);
					if (bMainPanelNeedRedraw)
					{
						bMainPanelNeedRedraw = false;
						e.Graphics.Clear(mMainPanel.BackColor);
						i = -1;
					}
				}
			LockWindowUpdate(IntPtr.Zero);
			// set back clipping region
			e.Graphics.SetClip(rectClip);
			// reset transform to what it was prior to any changes done here
			e.Graphics.TranslateTransform(-mEastPanel.Size.Width, -mNorthPanel.Size.Height);
		}

    #region Resize event handling
		/// <summary>
		/// Process the OnResize event to all objects in the North panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The EventArgs instance.</param>
		private void OnNorthResize(object sender, EventArgs e)
		{
			// The visible window starts at minus the panel's X, which is the scrolled distance,
			// and is as wide as the scroll view.
			for (int i=0; i<mNorthObjectList.Count; i++)
			{
				((LVGraphicDrawable)mNorthObjectList[i]).WindowSize = new Size(mNorthPanel.Size.Width-1, mNorthPanel.Size.Height-1);
				((LVGraphicDrawable)mNorthObjectList[i]).VisibleWindowLocation = new Point(-1*mNorthPanel.Location.X,0);
				((LVGraphicDrawable)mNorthObjectList[i]).VisibleWindowSize = new Size(mScrollPanel.Size.Width-1, mNorthPanel.Size.Height-1);
			}
		}
		
		/// <summary>
		/// Process the OnResize event to all objects in the South panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The EventArgs instance.</param>
		private void OnSouthResize(object sender, EventArgs e)
		{
			for (int i=0; i<mSouthObjectList.Count; i++)
			{
				((LVGraphicDrawable)mSouthObjectList[i]).WindowSize = new Size(mSouthPanel.Size.Width-1, mSouthPanel.Size.Height-1);
				((LVGraphicDrawable)mSouthObjectList[i]).VisibleWindowLocation = new Point(-1*mSouthPanel.Location.X,0);
				((LVGraphicDrawable)mSouthObjectList[i]).VisibleWindowSize = new Size(mScrollPanel.Size.Width-1, mSouthPanel.Size.Height-1);
			}
		}

		/// <summary>
		/// Process the OnResize event to all objects in the West panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The EventArgs instance.</param>
		private void OnWestResize(object sender, EventArgs e)
		{
			// Side panels never scroll, so their visible window is the whole panel.
			for (int i=0; i<mWestObjectList.Count; i++)
			{
				((LVGraphicDrawable)mWestObjectList[i]).WindowSize = new Size(mWestPanel.Size.Width-1, mWestPanel.Size.Height-1);
				((LVGraphicDrawable)mWestObjectList[i]).VisibleWindowLocation = new Point(0,0);
				((LVGraphicDrawable)mWestObjectList[i]).VisibleWindowSize = new Size(mWestPanel.Size.Width,  mWestPanel.Size.Height);
			}
		}
		
		/// <summary>
		/// Process the OnResize event to all objects in the East panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The EventArgs instance.</param>
		private void OnEastResize(object sender, EventArgs e)
		{
			for (int i=0; i<mEastObjectList.Count; i++)
			{
				((LVGraphicDrawable)mEastObjectList[i]).WindowSize = new Size(mEastPanel.Size.Width-1, mEastPanel.Size.Height-1);
				((LVGraphicDrawable)mEastObjectList[i]).VisibleWindowLocation = new Point(0,0);
				((LVGraphicDrawable)mEastObjectList[i]).VisibleWindowSize = new Size(mEastPanel.Size.Width, mEastPanel.Size.Height);
			}
		}
		
		/// <summary>
		/// Process the OnResize event to all objects in the Main panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The EventArgs instance.</param>
		private void OnMainResize(object sender, EventArgs e)
		{
			for (int i=0; i<mMainObjectList.Count; i++)
			{
				((LVGraphicDrawable)mMainObjectList[i]).WindowSize = new Size(mMainPanel.Size.Width-1, mMainPanel.Size.Height-1);
				((LVGraphicDrawable)mMainObjectList[i]).VisibleWindowLocation = new Point(-1*mMainPanel.Location.X,0);
				((LVGraphicDrawable)mMainObjectList[i]).VisibleWindowSize = new Size(mScrollPanel.Size.Width-1, mMainPanel.Size.Height-1);
			}
		}

		/// <summary>
		/// Pushes current panel sizes and scroll offsets to every item. The values are the same as
		/// those set by the per-panel resize handlers.
		/// </summary>
		protected void ReAllocateSizes()
		{
			if (mNorthObjectList != null)
			{
				for (int i=0; i<mNorthObjectList.Count; i++)
				{
					((LVGraphicDrawable)mNorthObjectList[i]).WindowSize = new Size(mNorthPanel.Size.Width-1, mNorthPanel.Size.Height-1);
					((LVGraphicDrawable)mNorthObjectList[i]).VisibleWindowLocation = new Point(-1*mNorthPanel.Location.X,0);
					((LVGraphicDrawable)mNorthObjectList[i]).VisibleWindowSize = new Size(mScrollPanel.Size.Width-1, mNorthPanel.Size.Height-1);
				}
			}
			if (mMainObjectList != null)
			{
				for (int i=0; i<mMainObjectList.Count; i++)
				{
					((LVGraphicDrawable)mMainObjectList[i]).WindowSize = new Size(mMainPanel.Size.Width-1, mMainPanel.Size.Height-1);
					((LVGraphicDrawable)mMainObjectList[i]).VisibleWindowLocation = new Point(-1*mMainPanel.Location.X,0);
					((LVGraphicDrawable)mMainObjectList[i]).VisibleWindowSize = new Size(mScrollPanel.Size.Width-1, mMainPanel.Size.Height-1);
				}
			}
			if (mSouthObjectList != null)
			{
				for (int i=0; i<mSouthObjectList.Count; i++)
				{
					((LVGraphicDrawable)mSouthObjectList[i]).WindowSize = new Size(mSouthPanel.Size.Width-1, mSouthPanel.Size.Height-1);
					((LVGraphicDrawable)mSouthObjectList[i]).VisibleWindowLocation = new Point(-1*mSouthPanel.Location.X,0);
					((LVGraphicDrawable)mSouthObjectList[i]).VisibleWindowSize = new Size(mScrollPanel.Size.Width-1, mSouthPanel.Size.Height-1);
				}
			}
			if (mWestObjectList != null)
			{
				for (int i=0; i<mWestObjectList.Count; i++)
				{
					((LVGraphicDrawable)mWestObjectList[i]).WindowSize = new Size(mWestPanel.Size.Width-1, mWestPanel.Size.Height-1);
					((LVGraphicDrawable)mWestObjectList[i]).VisibleWindowLocation = new Point(0,0);
					((LVGraphicDrawable)mWestObjectList[i]).VisibleWindowSize = new Size(mWestPanel.Size.Width, mWestPanel.Size.Height);
				}
			}
			if (mEastObjectList != null)
			{
				for (int i=0; i<mEastObjectList.Count; i++)
				{
					((LVGraphicDrawable)mEastObjectList[i]).WindowSize = new Size(mEastPanel.Size.Width-1, mEastPanel.Size.Height-1);
					((LVGraphicDrawable)mEastObjectList[i]).VisibleWindowLocation = new Point(0,0);
					((LVGraphicDrawable)mEastObjectList[i]).VisibleWindowSize = new Size(mEastPanel.Size.Width, mEastPanel.Size.Height);
				}
			}
		}
    #endregion
    #region Mouse Down event handling
		/// <summary>
		/// Process the OnMouseDown event to all objects in the Central Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnCenterMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any button raises the click event. Only the left button raises the object event,
			// with every main-panel item.
			ArrayList objectList = new ArrayList();
			if (evtCenterPanelClick != null)
				evtCenterPanelClick(sender, e);
			if (evtCenterPanelObjMouseDown != null && e.Button == MouseButtons.Left)
			{
				for (int i=0; i<mMainObjectList.Count; i++)
				{
					if (mMainObjectList[i] is LVGraphicDrawable)
					{
						objectList.Add(mMainObjectList[i]);
					}
				}
				if (objectList.Count > 0)
					evtCenterPanelObjMouseDown(sender, e.X, e.Y, (LVGraphicDrawable[])objectList.ToArray(typeof(LVGraphicDrawable)));
			}
		}
		/// <summary>
		/// Process the OnMouseDown event to all objects in the Leftt Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnLeftMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ArrayList objectList = new ArrayList();
			if (evtLeftPanelClick != null)
				evtLeftPanelClick(sender, e);
			if (evtLeftPanelObjMouseDown != null && e.Button == MouseButtons.Left)
			{
				// The left, right and bottom panels also pass the main-panel items. The
				// coordinates are relative to the panel that was clicked.
				for (int i=0; i<mMainObjectList.Count; i++)
				{
					if (mMainObjectList[i] is LVGraphicDrawable)
						objectList.Add(mMainObjectList[i]);
				}
				if (objectList.Count > 0)
					evtLeftPanelObjMouseDown(sender, e.X, e.Y, (LVGraphicDrawable[])objectList.ToArray(typeof(LVGraphicDrawable)));
			}
		}
		/// <summary>
		/// Process the OnMouseDown event to all objects in the Right Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnRightMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ArrayList objectList = new ArrayList();
			if (evtRightPanelClick != null)
				evtRightPanelClick(sender, e);
			if (evtRightPanelObjMouseDown != null && e.Button == MouseButtons.Left)
			{
				for (int i=0; i<mMainObjectList.Count; i++)
				{
					if (mMainObjectList[i] is LVGraphicDrawable)
						objectList.Add(mMainObjectList[i]);
				}
				if (objectList.Count > 0)
					evtRightPanelObjMouseDown(sender, e.X, e.Y, (LVGraphicDrawable[])objectList.ToArray(typeof(LVGraphicDrawable)));
			}
		}
		/// <summary>
		/// Process the OnMouseDown event to all objects in the Top Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnTopMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evtTopPanelClick != null)
				evtTopPanelClick(sender, e);
		}
		/// <summary>
		/// Process the OnMouseDown event to all objects in the Bottom Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnBottomMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ArrayList objectList = new ArrayList();
			if (evtBottomPanelClick != null)
				evtBottomPanelClick(sender, e);
			if (evtBottomPanelObjMouseDown != null && e.Button == MouseButtons.Left)
			{
				for (int i=0; i<mMainObjectList.Count; i++)
				{
					if (mMainObjectList[i] is LVGraphicDrawable)
						objectList.Add(mMainObjectList[i]);
				}
				if (objectList.Count > 0)
					evtBottomPanelObjMouseDown(sender, e.X, e.Y, (LVGraphicDrawable[])objectList.ToArray(typeof(LVGraphicDrawable)));
			}
		}
    #endregion
    #region mouse move event handling
		/// <summary>
		/// Process the OnMouseMove event to all objects in the Central Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnCenterMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Moves are relayed only while the left button is held.
			if (evtCenterPanelObjMove != null  && e.Button == MouseButtons.Left)
				evtCenterPanelObjMove(sender, e.X, e.Y);
		}
		/// <summary>
		/// Process the OnMouseMove event to all objects in the Bottom Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnBottomMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) 
		{
			if (evtBottomPanelObjMove != null  && e.Button == MouseButtons.Left)
				evtBottomPanelObjMove(sender, e.X, e.Y);
		}
		/// <summary>
		/// Process the OnMouseMove event to all objects in the Right Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnRightMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evtRightPanelObjMove != null  && e.Button == MouseButtons.Left)
				evtRightPanelObjMove(sender, e.X, e.Y);
		}
		/// <summary>
		/// Process the OnMouseMove event to all objects in the Left Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnLeftMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evtLeftPanelObjMove != null  && e.Button == MouseButtons.Left)
				evtLeftPanelObjMove(sender, e.X, e.Y);
		}
    #endregion
    #region mouse up event handling
		/// <summary>
		/// Process the OnMouseUp event to all objects in the Central Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnCenterMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Mouse-up is relayed only for the left button, and without coordinates.
			if (evtCenterPanelObjMouseUp != null  && e.Button == MouseButtons.Left)
				evtCenterPanelObjMouseUp();
		}
		/// <summary>
		/// Process the OnMouseUp event to all objects in the Bottom Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnBottomMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evtBottomPanelObjMouseUp != null  && e.Button == MouseButtons.Left)
				evtBottomPanelObjMouseUp();
		}
		/// <summary>
		/// Process the OnMouseUp event to all objects in the Right Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnRightMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evtRightPanelObjMouseUp != null  && e.Button == MouseButtons.Left)
				evtRightPanelObjMouseUp();
		}
		/// <summary>
		/// Process the OnMouseUp event to all objects in the Left Panel
		/// </summary>
		/// <param name="sender">The object requesting the action.</param>
		/// <param name="e">The MouseEventArgs instance.</param>
		private void OnLeftMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evtLeftPanelObjMouseUp != null  && e.Button == MouseButtons.Left)
				evtLeftPanelObjMouseUp();
		}
		[ComVisible(true)]
		public void OnTranslate(object paramSender, System.EventArgs paramEvent)
		{
		}
		#endregion


		/// <summary>
		/// Widens the horizontal axis range when a plotted point falls outside it, then widens the
		/// main, north and south panels to match. Only a horizontal event (Orientation 0) changes
		/// anything, and only while the panel is scrollable. The scroll-position restore and the
		/// ScrollChanged event still run for other orientations.
		/// </summary>
		private void Panel_OutOfBoundPoint(object sender, EventArgs e)
		{
			float bound;
			float maxAxisData;
			bool ScrollBeginningPos = false;

			int windowValueSize = 0; //VisibleWindowSize
			int numberOfDivisions = 0;

			// Position passed to SetScrollPosition to pin the view to the far end of the data.
			int SCROLL_CONTROL_MAX = 100;

			if (mScrollablePanel)
			{
				// Find if it is an horizontal or vertical scrolling action
				if ((int)((OutOfBoundAxisEventArgs)e).Orientation == 0)
				{
					// Validates if the actual scroll is in the first or last position
					if (GetScrollPosition() > 99)
					{
						ScrollBeginningPos = true;
					}

					//Adjust Pixel size of the Main Panel
					if (((OutOfBoundAxisEventArgs)e).Point >= ((OutOfBoundAxisEventArgs)e).Bound)
					{
						// Stops the main panel from repainting while the range and width change.
						// OnMainDraw releases the lock with IntPtr.Zero after its next paint.
						LockWindowUpdate(mMainPanel.Handle);
						// Tells OnMainDraw to clear the surface and redraw every item once, so
						// nothing is left drawn against the old range.
						bMainPanelNeedRedraw = true;
						for (int i=0; i<mNorthObjectList.Count; i++)
						{
							if (mNorthObjectList[i] is LVGraphicAxis)
							{
								// Gets the max value because a coordinate in pixels can span over multiple decimal values
								bound = ((LVGraphicAxis)mNorthObjectList[i]).GetAxisDataFromImgData(((OutOfBoundAxisEventArgs)e).Point) + 0.1f;
								maxAxisData = ((LVGraphicAxis)mNorthObjectList[i]).Max;
								// Max grows in whole Spacing steps so the ticks stay aligned. For
								// example, Max 10, Spacing 2 and a point at 13.5 give a bound of
								// 13.6, so Max goes 12 then 14. A Spacing of zero or less never
								// ends this loop.
								while (maxAxisData <= bound)
								{
									maxAxisData += ((LVGraphicAxis)mNorthObjectList[i]).Spacing;
								}
								((LVGraphicAxis)mNorthObjectList[i]).Max = maxAxisData;
								// Panel width in pixels is the visible width times the value
								// range, divided by ScalePanel. The cast to int happens before the
								// integer division. For example, a width of 199, a range of 0..14
								// and ScalePanel 10 give (int)(199*14)=2786, and 2786/10 = 278.
								// ScalePanel must not be zero.
								windowValueSize = (int)(((LVGraphicAxis)mNorthObjectList[i]).VisibleWindowSize.Width *
														(((LVGraphicAxis)mNorthObjectList[i]).Max-
														 ((LVGraphicAxis)mNorthObjectList[i]).Min)) / ScalePanel;
                                
								// Values used to ReAllocate the other directional objects
								numberOfDivisions = (int)Math.Round((((LVGraphicAxis)mNorthObjectList[i]).Max - 
									                             ((LVGraphicAxis)mNorthObjectList[i]).Min) / ((LVGraphicAxis)mNorthObjectList[i]).Spacing);
							}
						}	
						// When both the north and south panels hold axes, the south values are
						// computed last, so they decide the width and the division count.
						for (int i=0; i<mSouthObjectList.Count; i++)
						{
							if (mSouthObjectList[i] is LVGraphicAxis)
							{
								bound = ((LVGraphicAxis)mSouthObjectList[i]).GetAxisDataFromImgData(((OutOfBoundAxisEventArgs)e).Point) + 0.1f;
								maxAxisData = ((LVGraphicAxis)mSouthObjectList[i]).Max;
								while (maxAxisData <= bound)
								{
									maxAxisData += ((LVGraphicAxis)mSouthObjectList[i]).Spacing;
								}
								((LVGraphicAxis)mSouthObjectList[i]).Max = maxAxisData;
								windowValueSize = (int)(((LVGraphicAxis)mSouthObjectList[i]).VisibleWindowSize.Width *
														(((LVGraphicAxis)mSouthObjectList[i]).Max-
														 ((LVGraphicAxis)mSouthObjectList[i]).Min)) / ScalePanel;
								
								numberOfDivisions = (int)Math.Round((((LVGraphicAxis)mSouthObjectList[i]).Max - 
									                             ((LVGraphicAxis)mSouthObjectList[i]).Min) / ((LVGraphicAxis)mSouthObjectList[i]).Spacing);
							}
						}
						// Grids in the main panel follow the new tick count. Log-abscissa grids
						// are left unchanged.
						for (int i=0; i<mMainObjectList.Count; i++)
						{
							if (mMainObjectList[i] is LVGraphicGrid)
							{
								((LVGraphicGrid)mMainObjectList[i]).VerticalDivisionNb = numberOfDivisions;
							} 
							else if (mMainObjectList[i] is LVGraphicAbLogGrid)
							{
							}
							else if (mMainObjectList[i] is LVGraphicOrLogGrid)
							{
								((LVGraphicOrLogGrid)mMainObjectList[i]).VerticalDivisionNb = numberOfDivisions;
							}
						}
						// A value of zero means no axis was found, so the current sizes are kept.
						// Changing the sizes raises SizeChanged, which pushes the new window sizes
						// to every item.
						if (windowValueSize != 0)
						{
							mMainPanel.Size = new Size(windowValueSize, mMainPanel.Size.Height);
							mNorthPanel.Size = new Size(windowValueSize, mNorthPanel.Size.Height);
							mSouthPanel.Size = new Size(windowValueSize, mSouthPanel.Size.Height);
						}
					}
					else if (((OutOfBoundAxisEventArgs)e).Point <= ((OutOfBoundAxisEventArgs)e).Bound)
					{
						LockWindowUpdate(mMainPanel.Handle);
						bMainPanelNeedRedraw = true;
						for (int i=0; i<mNorthObjectList.Count; i++)
						{
							if (mNorthObjectList[i] is LVGraphicAxis)
							{
								// Gets the min value because a coordinate in pixels can span over multiple decimal values
								bound = ((LVGraphicAxis)mNorthObjectList[i]).GetAxisDataFromImgData(((OutOfBoundAxisEventArgs)e).Point) - 0.1f;
								maxAxisData = ((LVGraphicAxis)mNorthObjectList[i]).Min;
								// For example, Min 0, Spacing 2 and a point at -3 give a bound of
								// -3.1, so Min goes -2 then -4.
								while (maxAxisData >= bound)
								{
									maxAxisData -= ((LVGraphicAxis)mNorthObjectList[i]).Spacing;
								}
								((LVGraphicAxis)mNorthObjectList[i]).Min = maxAxisData;
								windowValueSize = (int)(((LVGraphicAxis)mNorthObjectList[i]).VisibleWindowSize.Width *
														(((LVGraphicAxis)mNorthObjectList[i]).Max-
														 ((LVGraphicAxis)mNorthObjectList[i]).Min)) / ScalePanel;
								numberOfDivisions = (int)Math.Round((((LVGraphicAxis)mNorthObjectList[i]).Max - 
									                            ((LVGraphicAxis)mNorthObjectList[i]).Min) / ((LVGraphicAxis)mNorthObjectList[i]).Spacing);
							}
						}
						for (int i=0; i<mSouthObjectList.Count; i++)
						{
							if (mSouthObjectList[i] is LVGraphicAxis)
							{
								bound = ((LVGraphicAxis)mSouthObjectList[i]).GetAxisDataFromImgData(((OutOfBoundAxisEventArgs)e).Point) - 0.1f;
								maxAxisData = ((LVGraphicAxis)mSouthObjectList[i]).Min;
								while (maxAxisData >= bound)
								{
									maxAxisData -= ((LVGraphicAxis)mSouthObjectList[i]).Spacing;
								}
								((LVGraphicAxis)mSouthObjectList[i]).Min = maxAxisData;
								windowValueSize = (int)(((LVGraphicAxis)mSouthObjectList[i]).VisibleWindowSize.Width *
														(((LVGraphicAxis)mSouthObjectList[i]).Max-
														 ((LVGraphicAxis)mSouthObjectList[i]).Min)) / ScalePanel;
								numberOfDivisions = (int)Math.Round((((LVGraphicAxis)mSouthObjectList[i]).Max - 
													 ((LVGraphicAxis)mSouthObjectList[i]).Min) / ((LVGraphicAxis)mSouthObjectList[i]).Spacing);
							}
						}
						for (int i=0; i<mMainObjectList.Count; i++)
						{
							if (mMainObjectList[i] is LVGraphicGrid)
							{
								((LVGraphicGrid)mMainObjectList[i]).VerticalDivisionNb = numberOfDivisions;
							} 
							else if (mMainObjectList[i] is LVGraphicAbLogGrid)
							{
							}
							else if (mMainObjectList[i] is LVGraphicOrLogGrid)
							{
								((LVGraphicOrLogGrid)mMainObjectList[i]).VerticalDivisionNb = numberOfDivisions;
							}
						}
						if (windowValueSize != 0)
						{
							mMainPanel.Size = new Size(windowValueSize, mMainPanel.Size.Height);
							mNorthPanel.Size = new Size(windowValueSize, mNorthPanel.Size.Height);
							mSouthPanel.Size = new Size(windowValueSize, mSouthPanel.Size.Height);
						}
					}
				}

				// Set the first or last position for the scroll panel
				if (ScrollBeginningPos == true) 
				{
					SetScrollPosition(SCROLL_CONTROL_MAX);
				}

				// Signal that the scroll changed
				if (evtScrollChanged != null)
				{
					evtScrollChanged(this, new EventArgs());
				}

			}
		}

		/// <summary>
		/// Recomputes the scrollable width from the current axis ranges and ScalePanel. It runs on
		/// every size change and whenever ScalePanel is set. It does nothing while the control has
		/// no area or is not scrollable.
		/// </summary>
		[ComVisible(true)]
		public void ReFitPanel()
		{
			int windowValueSize = 0;
			bool ScrollBeginningPos = false;

			int SCROLL_CONTROL_MAX = 100;

			if (this.Width > 0 && this.Height > 0 && mScrollablePanel)
			{
				// Validates if the actual scroll is in the first or last position
				if (GetScrollPosition() > 99)
				{
					ScrollBeginningPos = true;
				}

				// The last axis found, with south after north, decides the width. The formula is
				// the same as in Panel_OutOfBoundPoint.
				for (int i=0; i<mNorthObjectList.Count; i++)
				{
					if (mNorthObjectList[i] is LVGraphicAxis)
					{
						windowValueSize =  (int)(((LVGraphicAxis)mNorthObjectList[i]).VisibleWindowSize.Width *
												 (((LVGraphicAxis)mNorthObjectList[i]).Max-
												  ((LVGraphicAxis)mNorthObjectList[i]).Min)) / ScalePanel;
					}
				}
				for (int i=0; i<mSouthObjectList.Count; i++)
				{
					if (mSouthObjectList[i] is LVGraphicAxis)
					{
						windowValueSize =  (int)(((LVGraphicAxis)mSouthObjectList[i]).VisibleWindowSize.Width *
												 (((LVGraphicAxis)mSouthObjectList[i]).Max-
												  ((LVGraphicAxis)mSouthObjectList[i]).Min)) / ScalePanel;
					}
				}
				// Locks main-panel painting across the resize, scroll and refresh, then releases
				// it at the end of this method.
				LockWindowUpdate(mMainPanel.Handle);
				if (windowValueSize != 0) 
				{
					mMainPanel.Size = new Size(windowValueSize, mMainPanel.Size.Height);
					mNorthPanel.Size = new Size(windowValueSize, mNorthPanel.Size.Height);
					mSouthPanel.Size = new Size(windowValueSize, mSouthPanel.Size.Height);
				}
				// A main panel exactly one pixel narrower than the scroll panel fits without
				// scrolling, so the view is reset to the start.
				if (mMainPanel.Size.Width + 1 == mScrollPanel.Size.Width)
				{
					SetScrollPosition(0);
				}
				else if (ScrollBeginningPos == true)
				{
					SetScrollPosition((float)SCROLL_CONTROL_MAX);
				}

				// Signal that the scroll changed
				if (evtScrollChanged != null)
				{
					evtScrollChanged(this, new EventArgs());
				}
   
				this.Refresh();
				LockWindowUpdate(IntPtr.Zero);
			}
		}
		/// <summary>
		/// Every size change refits the scrollable width. Print(Graphics, Point, Size) resizes the
		/// control, so it triggers this too.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// AdjustPanels (through OnResize) and this refit both run on a resize. The refit then
			// replaces the main width that AdjustPanels set.
			ReFitPanel();
		}
	}
		#endregion
}
