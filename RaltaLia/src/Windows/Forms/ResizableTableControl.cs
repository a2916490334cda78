/*
 * Lays out one list of values as a grid of numeric text boxes whose column count follows the
 * parent's width. StoreData keeps the list as the only entry of the inherited data collection.
 * RecalculateColumns derives Columns and Rows from the parent width and the item count before the
 * base InitTable runs. InitFirstColumn and InitData then place a row-label column and one text box
 * per item. ResizeTable rebuilds the grid when the parent has shrunk or grown by a cell. Edits
 * flow back into the stored list through the Validating handler, which reads each item's index
 * from its text box name.
 */
#region Imports

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Management;
using System.Xml.XPath;

#endregion

#region Namespace

namespace RaltaLia.Windows.Forms
{
    [ComVisibleAttribute(true)]
    internal class ResizableTableControl : TableControl, ITranslatable
    {
        #region Private members

        /// <summary>
        /// Designer container, disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// When true, data boxes are read-only and painted with DataBackColor, otherwise they are
        /// editable and painted white.
        /// </summary>
        private bool dataReadOnly;
        /// <summary>
        /// Chooses the number base for the row labels and is passed as an int to each
        /// LVNumericTextBox.
        /// </summary>
        private BaseMode displayBaseMode;

        #endregion Private members

        #region Public Enums

        [ComVisibleAttribute(true)]
        public enum BaseMode
        {
            [ComVisibleAttribute(true)]
            Base10 = 10,
            [ComVisibleAttribute(true)]
            Base16 = 16
        }

        #endregion Public Enums

        #region Constructor

        /// <summary>
        /// Defaults are no header, read-only data, hexadecimal display and centred cell text.
        /// </summary>
        public ResizableTableControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            this.HeaderDisplay = false;
            this.dataReadOnly = true;
            this.DisplayBaseMode = BaseMode.Base16;
            this.DataAlignment = HorizontalAlignment.Center;
        }

        #endregion Constructor

        #region Properties

        [ComVisibleAttribute(true)]
        public bool DataReadOnly
        {
            [ComVisibleAttribute(true)]
            get { return dataReadOnly; }
            [ComVisibleAttribute(true)]
            set { dataReadOnly = value; }
        }

        [ComVisibleAttribute(true)]
        public BaseMode DisplayBaseMode
        {
            [ComVisibleAttribute(true)]
            get { return displayBaseMode; }
            [ComVisibleAttribute(true)]
            set { displayBaseMode = value; }
        }

        /// <summary>
        /// An empty list is ignored, so the previously stored data stays. Otherwise the caller's
        /// ArrayList object itself becomes data[0], not a copy, so edits written back by the
        /// Validating handler change that same list.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void StoreData(ArrayList newData)
        {
            if (newData.Count == 0)
                return;

            data.Clear();
            data.Add(newData);
        }

        [ComVisibleAttribute(true)]
        public override int DataMaxLength
        {
            [ComVisibleAttribute(true)]
            get { return dataMaxLength; }
            [ComVisibleAttribute(true)]
            set
            {
                dataMaxLength = value;
                // Cell width grows by 8 per allowed character plus 10, for example a max length of
                // 2 gives 26.
                this.CellWidth = (10 + (8) * this.dataMaxLength);
            }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Requires a parent, since its ClientSize is read. screenSize is the control width plus an
        /// equal margin on both sides. The grid is rebuilt when the parent is narrower than that,
        /// or when it is more than one cell wider and there is more than one row. A single row
        /// therefore never widens. Example: width 300 at X 10 gives 320; a 350 wide host with
        /// CellWidth 26 exceeds 346, so the grid is rebuilt when Rows is above 1.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void ResizeTable()
        {
            int screenSize = this.Size.Width +
                (2 * this.Location.X);
            int hostSize = this.Parent.ClientSize.Width;

            if (hostSize < screenSize || (hostSize > screenSize + this.CellWidth
                    && Rows > 1))
            {
                this.InitTable();
            }
        }

        [ComVisibleAttribute(true)]
        public override void InitTable()
        {
            // Columns and Rows must be recalculated before the base builds the table from them.
            this.RecalculateColumns();
            base.InitTable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Public methods

        #region Private Methods

        /// <summary>
        /// firstColumnTexts is padded with empty strings up to the row count, and labels are
        /// created only when missing. Labels beyond the current row count are hidden, not removed.
        /// Each label shows the index of its row's first item. For example, with 8 columns, row 3
        /// shows 24 in decimal or "18" in hex, where "X2" pads to at least two digits. Rows are
        /// spaced CellHeight - 1 apart so adjacent borders overlap by one pixel.
        /// </summary>
        protected override void InitFirstColumn()
        {
            while (this.rows > this.firstColumnTexts.Count)
            {
                this.firstColumnTexts.Add("");
            }

            while (this.firstColumn.Count < this.rows)
            {
                LVLabel lvLabel = new LVLabel();
                this.firstColumn.Add(lvLabel);
                this.Controls.Add(lvLabel);
            }

            // Fill the table.
            for (int i = 0; i < this.firstColumn.Count; ++i)
            {
                if (i < this.rows)
                {
                    string tempString;
                    if (this.displayBaseMode == BaseMode.Base16)
                    {
                        int tempInt = this.Columns * i;
                        tempString = tempInt.ToString("X2");
                    }
                    else
                    {
                        int tempInt = this.Columns * i;
                        tempString = tempInt.ToString("0");
                    }
                    ((LVLabel)this.firstColumn[i]).BackColor = 
                        this.FirstColumnBackColor;
                    ((LVLabel)this.firstColumn[i]).BorderStyle = 
                        this.CellBorderStyle;
                    ((LVLabel)this.firstColumn[i]).Location =
                        new System.Drawing.Point(0, i *
                         (this.CellHeight - 1));
                    ((LVLabel)this.firstColumn[i]).Name = "rowLabel" + i;
                    ((LVLabel)this.firstColumn[i]).Size = 
                        new System.Drawing.Size(this.CellWidth,
                                                this.CellHeight);
                    ((LVLabel)this.firstColumn[i]).TabIndex = 0;
                    ((LVLabel)this.firstColumn[i]).Text = tempString.ToString();
                    ((LVLabel)this.firstColumn[i]).TextAlign = 
                        this.FirstColumnAlignment;
                    ((LVLabel)this.firstColumn[i]).Visible = true;
                }
                else
                {
                    ((LVLabel)this.firstColumn[i]).Visible = false;
                }
            }
        }

        /// <summary>
        /// Nothing is built when no data is stored. Text boxes are added until there are rows *
        /// columns of them and are never removed. Item i * columns + j goes into the matching box.
        /// dataFilled counts placed items and stops advancing at the last one, and boxes after it
        /// are hidden. Example: 10 items in 4 columns gives 3 rows and 12 boxes; items 0 to 9 are
        /// placed, then boxes 10 and 11 are hidden.
        /// </summary>
        protected override void InitData()
        {
            int dataFilled = 0;
            if (data.Count == 0)
            {
                return;
            }

            while (this.elements.Count < this.rows * this.columns)
            {
                LVNumericTextBox dataTextBox = new LVNumericTextBox();

                this.elements.Add(dataTextBox);
                this.Controls.Add(dataTextBox);
            }

            for (int i = 0; i < this.rows; ++i)
            {
                for (int j = 0; j < this.columns; ++j)
                {
                    if (DataReadOnly)
                    {
                        ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).BackColor = 
                            this.DataBackColor;
                    }
                    else
                    {
                        ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).BackColor = 
                            System.Drawing.Color.White;
                    }

                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).BaseMode = 
                        (int)this.DisplayBaseMode;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).BorderStyle =
                        this.CellBorderStyle;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Location = new
                        System.Drawing.Point(((j+1) * (this.CellWidth - 1)),
                        i * (this.CellHeight - 1));
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).MaxLength =
                        this.DataMaxLength;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Multiline = true;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Name = "dataTextBox" + dataFilled;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).ReadOnly =
                        this.DataReadOnly;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Size =
                        new System.Drawing.Size(this.CellWidth,
                        this.CellHeight);
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).TabIndex =
                        i * this.columns + j;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Text =
                        ((ArrayList)this.data[0])[dataFilled].ToString();
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).TextAlign =
                        this.DataAlignment;
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Validating +=
                        new CancelEventHandler(dataTextBox_Validating);
                    ((LVNumericTextBox)
                        this.elements[i * this.columns + j]).Visible = true;
                    // Leaving at the last item keeps dataFilled on its index, which the hiding
                    // loop below starts just after.
                    if (dataFilled == (((ArrayList)data[0]).Count - 1))
                    {
                        break;
                    }
                    ++dataFilled;
                }
            }

            for (int i = (dataFilled + 1); i < this.elements.Count; ++i)
            {
                ((LVNumericTextBox)this.elements[i]).Visible = false;
            }
        }

        /// <summary>
        /// Sets the designer name and a default size of 160 by 40.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "ResizableTableControl";
            this.Size = new System.Drawing.Size(160, 40);
        }

        /// <summary>
        /// Translation requests are accepted and ignored.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void OnTranslate(object paramSender,EventArgs paramEvent)
        {
        }

        /// <summary>
        /// Does nothing without a parent or stored data. Usable width is the parent width minus
        /// both margins and the row-label column, divided by the cell pitch CellWidth - 1 because
        /// borders overlap. Example: parent 400, X 10 and CellWidth 26 give (400 - 20 - 26) / 25 =
        /// 14 columns. The result is clamped to the item count and to zero.
        /// </summary>
        private void RecalculateColumns()
        {
            if (this.Parent == null || data.Count == 0)
                return;

            int tempCols = (this.Parent.ClientSize.Width -
                   (2 * this.Location.X) - CellWidth) / (CellWidth - 1);
            int dataItems = ((ArrayList)data[0]).Count;

            if(tempCols > dataItems)
                tempCols = dataItems;
            if (tempCols < 0)
                tempCols = 0;

            this.Columns = tempCols;
            int tempRows;
            if (Columns == 0)
            {
                tempRows = 1;
            }
            else
            {
                // Rows are the item count divided by the columns, rounded up; for example 10 items
                // in 4 columns gives 3 rows. Zero columns still yields one row.
                tempRows = dataItems / Columns;
                if (dataItems % Columns != 0)
                    tempRows++;
            }
            this.Rows = tempRows;
        }

        #endregion Private Methods

        #region EventHandlers

        /// <summary>
        /// The item index is parsed from the box name after its 11-character "dataTextBox" prefix.
        /// The box's text is stored as a string at that index only when the index lies within the
        /// stored list.
        /// </summary>
        private void dataTextBox_Validating(object sender, 
                                        System.ComponentModel.CancelEventArgs e)
        {
            if (Convert.ToInt32(((LVNumericTextBox)sender).Name.Substring(11))
                < ((ArrayList)data[0]).Count)
            {
                ((ArrayList)data[0])[Convert.ToInt32(((LVNumericTextBox)sender).
                    Name.Substring(11))] = (object)((LVNumericTextBox)sender).
                    Text;
            }
        }

        #endregion EventHandlers
    }

    #endregion Namespace
}
