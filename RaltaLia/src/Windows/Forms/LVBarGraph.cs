using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Class defining a basic bar graph
    /// </summary>
    internal class LVBarGraph : LVGraphicDrawable
    {
        /// <summary>
        /// Variable indicating the number of divisions of the graph
        /// </summary>
        private int nbDivisions;

        /// <summary>
        /// Variable indicating the square size of each division
        /// </summary>
        private Size sizeDivisions;

        /// <summary>
        /// Variable containing the color of each division
        /// </summary>
        private Color[] divisionColor;

        /// <summary>
        /// Variable containing the font used for this graphic
        /// </summary>
        private Font font;

        /// <summary>
        /// Variable containing the maximum value of this scale
        /// </summary>
        private float maxScaleValue;

        /// <summary>
        /// Variable containing the minimum value of this scale
        /// </summary>
        private float minScaleValue;

        /// <summary>
        /// Variable containing the value to show with the cursor
        /// </summary>
        private float cursorPosition;

        /// <summary>
        /// Variable containing the number of decimal digits to show
        /// </summary>
        private string precision;

        /// <summary>
        /// Variable containing the units of the displayed values
        /// </summary>
        private string units;
        
        #region Auxiliary control variables

        /// <summary>
        /// Variable indicating the horizontal offset (in pixels) between the divisions and the end of the control
        /// </summary>
        private int offsetWidth;
        
        /// <summary>
        /// Variable indicating the vertical offset (in pixels) between the divisions and the end of the control
        /// </summary>
        private int offsetHeight;

        #endregion

        #region Constructor and getters/setters

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nbDivision"></param>
        /// <param name="sizeDivision"></param>
        public LVBarGraph(int nbDivision, Size sizeDivision)
        {
            font = new Font("Arial", 7.5f);
            maxScaleValue = 100.0f;
            cursorPosition = 75.0f;
            // "N0" is the .NET numeric format with no decimal digits, and it is passed straight to
            // float.ToString.
            precision = "N0";
            units = "";
            // Only half of each offset is applied before the divisions, so the other half stays as
            // a margin after them.
            offsetWidth = 40;
            offsetHeight = 30;

            nbDivisions = nbDivision;
            sizeDivisions = sizeDivision;

            // The colour array is sized to the division count, because Draw reads one colour per
            // division by index. A negative count throws here.
            divisionColor = new Color[nbDivisions];
            for (int i = 0; i < divisionColor.Length; i++)
            {
                divisionColor[i] = Color.LightGreen;
            }
        }

        /// <summary>
        /// Getter for the divisions color variable
        /// </summary>
        [ComVisible(true)]
        public Color[] DivisionColor
        {
            // This returns the live array, not a copy, so callers recolour a division by writing
            // an element.
            [ComVisible(true)]
            get { return divisionColor; }
        }

        /// <summary>
        /// Getter and setter for the cursor position
        /// </summary>
        [ComVisible(true)]
        public float CursorPosition
        {
            [ComVisible(true)]
            get { return cursorPosition; }
            // The setter only clamps against the maximum. A value below minScaleValue is stored as
            // given.
            [ComVisible(true)]
            set { if (value > maxScaleValue)cursorPosition = maxScaleValue; else cursorPosition = value; }
        }

        /// <summary>
        /// Getter for the maximum range (in value) of the scale of the bar graph
        /// </summary>
        [ComVisible(true)]
        public float MaxScaleValue
        {
            [ComVisible(true)]
            get { return maxScaleValue; }
            [ComVisible(true)]
            set
            {
                maxScaleValue = value;
                // This pulls the cursor back inside the scale when the maximum drops below it.
                if (cursorPosition > maxScaleValue)cursorPosition = maxScaleValue;
            }
        }

        /// <summary>
        /// Setter for the text font
        /// </summary>
        [ComVisible(true)]
        public Font Font
        {
            [ComVisible(true)]
            set { font = value; }
        }

        /// <summary>
        /// Getter for the number of decimal digits
        /// </summary>
        [ComVisible(true)]
        public string Precision
        {
            [ComVisible(true)]
            get { return precision; }
            [ComVisible(true)]
            set { precision = value; }
        }

        /// <summary>
        /// Getter for the units to display in the text displays
        /// </summary>
        [ComVisible(true)]
        public string Units
        {
            [ComVisible(true)]
            get { return units; }
            [ComVisible(true)]
            set { units = value; }
        }

        [ComVisible(true)]
        public float MinScaleValue
        {
            [ComVisible(true)]
            get { return minScaleValue; }
            [ComVisible(true)]
            set
            {
                minScaleValue = value;
                // This pulls the cursor back inside the scale when the minimum rises above it.
                if (cursorPosition < minScaleValue) cursorPosition = minScaleValue;
            }
        }

        #endregion



        /// <summary>
        /// Method called to draw the graphic bar graph
        /// </summary>
        /// <param name="g"></param>
        [ComVisible(true)]
        public override void Draw(Graphics g)
        {
            // The base drawing runs first so the bar graph is painted over it.
            base.Draw(g);
            // varialbe used to display the divisions of the graph
            Rectangle[] rectArray = new Rectangle[nbDivisions];

            // One black pen serves both the division outlines and the cursor line.
            Pen pen = new Pen(Color.Black);

            int i;
            SolidBrush brush = null;

            // Display of each drawable
            for (i = 0; i < nbDivisions; i++)
            {
                // Each division gets a fresh brush filled with its own colour.
                brush = new SolidBrush(divisionColor[i]);

                // Division i starts half of offsetWidth from the window's left edge, then i
                // division widths further along. With offsetWidth 40 and width 30, division 2
                // starts at X + 80.
                rectArray[i] = new Rectangle(
                    new Point(VisibleWindowLocation.X + sizeDivisions.Width * i + offsetWidth / 2,
                        VisibleWindowLocation.Y + offsetHeight / 2), sizeDivisions);
                g.FillRectangle(brush, rectArray[i]);


            }

            // Rectangle drawing
            g.DrawRectangles(pen, rectArray);

            // cursor drawing
            // Cursor horizontal position
            float posX = (offsetWidth / 2) + (cursorPosition - minScaleValue) * sizeDivisions.Width * nbDivisions / (maxScaleValue - minScaleValue);

            // Display of the cursor
            g.DrawLine(pen, new PointF(VisibleWindowLocation.X + posX, VisibleWindowLocation.Y + offsetHeight * 0.25f),
                new PointF(VisibleWindowLocation.X + posX, VisibleWindowLocation.Y + offsetHeight * 0.75f + sizeDivisions.Height));

            // The labels use a separate black brush.
            brush = new SolidBrush(Color.Black);
            SizeF textSize;
            float tempValue;
            PointF tempTextPoint;
            string tempStringValue;

            // This uses <= so there is one label per division boundary, which gives nbDivisions +
            // 1 labels including both ends of the scale.
            for (i = 0; i <= nbDivisions; i++)
            {
                // Each label is a linear step from min to max. For example, with min 0, max 100
                // and 4 divisions, the labels read 0, 25, 50, 75 and 100.
                tempValue = minScaleValue +  ((maxScaleValue - minScaleValue) * i) / nbDivisions;
                tempStringValue = tempValue.ToString(precision) + units;
                // The text width is estimated rather than measured, as characters times point size
                // divided by 3. For example, "75%" at 7.5 pt gives 3 * 7.5 / 3 = 7.5 px.
                textSize = new SizeF(tempStringValue.Length * font.SizeInPoints / 3,
                            sizeDivisions.Height);


                // Subtracting the estimated width puts the right edge of the text at boundary i.
                // The text sits below the divisions with a gap of one font size.
                tempTextPoint = new PointF(VisibleWindowLocation.X + (offsetWidth / 2) + i * sizeDivisions.Width - textSize.Width,
                    VisibleWindowLocation.Y + offsetHeight / 2 + sizeDivisions.Height + font.SizeInPoints);

                g.DrawString(tempStringValue, font, brush, tempTextPoint);
            }

        }
    }
}
