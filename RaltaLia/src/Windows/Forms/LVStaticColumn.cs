/*
 * Lays out a vertical column of LVStaticItem rows in one Panel. mItems holds the items in row
 * order while the panel hosts their controls; row i sits at y = 17 * i with height 16, so a 3-row
 * panel is 51 pixels high, and the panel is one pixel wider than mWidth. The five-argument
 * constructor builds each row by reflection from a type name, while the other constructors and
 * AddRow and AddRows create plain LVStaticItem rows at the same pitch. DeleteRow removes only the
 * list entry.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Summary description for LVStaticColumn.
    /// </summary>
    internal class LVStaticColumn
    {
        #region Class variables
        /// <summary>
        /// Row items in display order; an item's index is the row used to place it.
        /// </summary>
        protected ArrayList mItems;
        protected Panel mPanel;
        protected int mWidth;
        /// <summary>
        /// Starts at 1 and is only stored and returned through WidthPercentage.
        /// </summary>
        protected float mWidthPercent;
        protected Form mParentForm;
        #endregion
        #region Constructors
        /// <summary>
        /// Uses an LVAntiFlickerPanel sized for one row but adds no items, so Count starts at 0.
        /// </summary>
        public LVStaticColumn(Point aLocation)
        {
            mWidth = 50;
            mWidthPercent = 1f;
            mPanel = new LVAntiFlickerPanel();
            mPanel.Location = aLocation;
            mPanel.Size = new Size(mWidth + 1, 17);
            mPanel.Enabled = false;
            mItems = new ArrayList();
        }
        /// <summary>
        /// Rows are anchored to nothing here, while the other constructors anchor them top, left
        /// and right.
        /// </summary>
        public LVStaticColumn(Point aLocation, int aRowCount, Form paramParentForm)
        {
            mWidth = 50;
            mWidthPercent = 1f;
            mPanel = new Panel();
            mPanel.Location = aLocation;
            mPanel.Size = new Size(mWidth + 1, aRowCount * 17);
            mPanel.Enabled = false;
            mItems = new ArrayList(aRowCount);
            mParentForm = paramParentForm;
            for (int i = 0; i < aRowCount; i++)
            {
                int staticItemIndex = mItems.Add(new LVStaticItem(mParentForm));
                ((LVStaticItem)mItems[staticItemIndex]).Location = new Point(0, 17 * i);
                ((LVStaticItem)mItems[staticItemIndex]).Size = new Size(mWidth, 16);
                ((LVStaticItem)mItems[staticItemIndex]).Control.Anchor = AnchorStyles.None;
                mPanel.Controls.Add(((LVStaticItem)mItems[staticItemIndex]).Control);
            }
        }
        public LVStaticColumn(Point aLocation, int aRowCount, int aWidth, Form paramParentForm)
        {
            mWidth = 50;
            mWidthPercent = 1f;
            mPanel = new Panel();
            // aWidth replaces the default of 50 before any size is computed.
            mWidth = aWidth;
            mPanel.Location = aLocation;
            mPanel.Size = new Size(mWidth + 1, aRowCount * 17);
            mPanel.Enabled = false;
            mItems = new ArrayList();
            mParentForm = paramParentForm;
            for (int i = 0; i < aRowCount; i++)
            {
                int staticItemIndex = mItems.Add(new LVStaticItem(mParentForm));
                ((LVStaticItem)mItems[staticItemIndex]).Location = new Point(0, 17 * i);
                ((LVStaticItem)mItems[staticItemIndex]).Size = new Size(mWidth, 16);
                ((LVStaticItem)mItems[staticItemIndex]).Control.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
                mPanel.Controls.Add(((LVStaticItem)mItems[staticItemIndex]).Control);
            }
        }
        public LVStaticColumn(Point aLocation, int aRowCount, int aWidth, Form paramParentForm, string[] aItemTypes)
        {
            mWidth = 50;
            mWidthPercent = 1f;
            Assembly actualAssembly = Assembly.GetExecutingAssembly();
            // Loaded before any lookup, even if every type is found in the executing assembly;
            // Assembly.Load throws if the assembly cannot be found.
            Assembly componentAssembly = Assembly.Load("RaltaLia.Windows.GuiComponents");
            Type[] parameterTypes = new Type[] { typeof(Form) };
            ArrayList typeNameArray = new ArrayList();
            int i;

            // The row count is the larger of aRowCount and the number of type names, and missing
            // names repeat the last one, so aRowCount 4 with names {A, B} gives A, B, B, B. An
            // empty aItemTypes makes aItemTypes[-1] throw once aRowCount is positive.
            if (aRowCount >= aItemTypes.Length)
                i = aRowCount;
            else
                i = aItemTypes.Length;

            for (int o = 0; o < i; o++)
            {
                if (o < aItemTypes.Length)
                    typeNameArray.Add(aItemTypes[o]);
                else
                    typeNameArray.Add(aItemTypes[aItemTypes.Length - 1]);
            }
            // Unlike the other constructors, this one leaves the panel enabled.
            mPanel = new Panel();
            mWidth = aWidth;
            mPanel.Location = aLocation;
            mPanel.Size = new Size(mWidth + 1, i * 17);
            mItems = new ArrayList();
            mParentForm = paramParentForm;
            for (int o = 0; o < i; o++)
            {

                // Each name must be a full type name found in the executing assembly or else in
                // the component assembly, with a constructor taking one Form, and the instance
                // must be an LVStaticItem for the casts below.
                Type type = actualAssembly.GetType((string)typeNameArray[o]);
                if (type == null)
                {// maybe for the linked assemlbies
                    type = componentAssembly.GetType((string)typeNameArray[o]);
                }
                if (parameterTypes != null)
                {
                    
                    ConstructorInfo col = type.GetConstructor(parameterTypes);
                    int staticItemIndex = mItems.Add(col.Invoke(new object[] { mParentForm }));
                    // This type is moved up 2 pixels and made 18 high, so row 1 spans y 15 to 33
                    // instead of 17 to 33.
                    if ((string)typeNameArray[o] == "RaltaLia.Windows.GuiComponents.LVEnumComboBoxItem")
                    {
                        ((LVStaticItem)mItems[staticItemIndex]).Location = new Point(0, 17 * o - 2);
                        ((LVStaticItem)mItems[staticItemIndex]).Size = new Size(mWidth, 18);
                    }
                    else
                    {
                        ((LVStaticItem)mItems[staticItemIndex]).Location = new Point(0, 17 * o);
                        ((LVStaticItem)mItems[staticItemIndex]).Size = new Size(mWidth, 16);
                    }
                    ((LVStaticItem)mItems[staticItemIndex]).Control.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
                    mPanel.Controls.Add(((LVStaticItem)mItems[staticItemIndex]).Control);
                }
            }
        }
        #endregion
        #region Properties
        [ComVisible(true)]
        public LVStaticItem this[int index]
        {
            [ComVisible(true)]
            get
            {
                // An index at or past Count gives null; a negative index still reaches the
                // ArrayList and throws.
                if (mItems.Count > index)
                {
                    return (LVStaticItem)mItems[index];
                }
                return null;
            }
            [ComVisible(true)]
            set
            {
                // Only the list entry is replaced, and an out-of-range index is ignored; the panel
                // keeps hosting the old item's control.
                if (mItems.Count > index)
                {
                    mItems[index] = value;
                }
            }
        }
        [ComVisible(true)]
        public int Count
        {
            [ComVisible(true)]
            get
            {
                return mItems.Count;
            }
        }
        [ComVisible(true)]
        public void AddRow()
        {
            // The new row goes at 17 times its index, so the fourth row sits at y = 51; the
            // panel's size is not changed here.
            int staticItemIndex = mItems.Add(new LVStaticItem(mParentForm));
            ((LVStaticItem)mItems[staticItemIndex]).Location = new Point(0, 17 * staticItemIndex);
            ((LVStaticItem)mItems[staticItemIndex]).Size = new Size(mWidth, 16);
            ((LVStaticItem)mItems[staticItemIndex]).Control.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            mPanel.Controls.Add(((LVStaticItem)mItems[staticItemIndex]).Control);
        }
        [ComVisible(true)]
        public void AddRows(uint aNumber)
        {
            // Each row is appended exactly as AddRow does it.
            for (int i = 0; i < aNumber; i++)
            {
                int staticItemIndex = mItems.Add(new LVStaticItem(mParentForm));
                ((LVStaticItem)mItems[staticItemIndex]).Location = new Point(0, 17 * staticItemIndex);
                ((LVStaticItem)mItems[staticItemIndex]).Size = new Size(mWidth, 16);
                ((LVStaticItem)mItems[staticItemIndex]).Control.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
                mPanel.Controls.Add(((LVStaticItem)mItems[staticItemIndex]).Control);
            }
        }
        [ComVisible(true)]
        public void DeleteRow(int aIndice)
        {
            if (mItems.Count > aIndice && aIndice >= 0)
            {
                // Removes the list entry only: the control stays in the panel and later rows keep
                // their y positions, so list indices and positions no longer line up.
                mItems.RemoveAt(aIndice);
            }
        }
        #endregion
        #region Private members
        internal Point Location
        {
            get
            {
                return mPanel.Location;
            }
            set
            {
                mPanel.Location = value;
            }
        }
        internal int Width
        {
            get
            {
                return mWidth;
            }
            set
            {
                // Only the panel width follows the new value; existing row items keep their width.
                mWidth = value;
                mPanel.Size = new Size(mWidth + 1, mPanel.Size.Height);
            }
        }
        internal int Height
        {
            get
            {
                // Read from the panel, so it reflects the height set at construction.
                return mPanel.Size.Height;
            }
        }
        internal Panel Panel
        {
            get
            {
                return mPanel;
            }
        }
        [ComVisible(true)]
        public Form ParentForm
        {
            [ComVisible(true)]
            get
            {
                return mParentForm;
            }
            [ComVisible(true)]
            set
            {
                mParentForm = value;
            }
        }
        internal float WidthPercentage
        {
            get
            {
                return mWidthPercent;
            }
            set
            {
                mWidthPercent = value;
            }
        }
        #endregion
    }
}
