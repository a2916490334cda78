/*
 * Draws and drives a rotary knob control: a notched ring that turns with the current angle, an
 * inner disc with a position indicator, optional tick marks, and two arrow buttons with min/max
 * labels under the knob. The position is stored as an angle, currentPos, between minAngle and
 * maxAngle, and Value maps that angle linearly onto minValue..maxValue. Mouse clicks, drags and
 * the wheel change the position through CurrentPos or Value, and so do the arrow buttons; these
 * clamp the angle, may snap it to fine steps, and raise ValueChanged. UpdateKnob then recomputes
 * the ring and tick geometry and requests a repaint. Radius and SetItemSize rescale the geometry
 * through UpdateVariables, and FindMiddle recenters the knob when the size, font or arrow
 * visibility changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// The knob's state is an angle in degrees in which 0 points straight down from knobMiddle; the
    /// non-inverted drawing advances clockwise on screen and Invert mirrors it left to right. With
    /// the defaults 30 to 330, the travel starts 30 degrees past the bottom, passes through the top
    /// and stops 30 degrees short of the bottom on the other side.
    /// </summary>
    internal class LVKnobBtn : UserControl, IScadaItem
    {
        #region protected fields
        /// <summary>
        /// Windows mouse-wheel message number, matched in WndProc.
        /// </summary>
        protected const int WM_MOUSEWHEEL = 522;
        protected Button leftButton;
        protected Button rightButton;
        /// <summary>
        /// Selects how mouse input moves the knob: Direct jumps to the clicked angle, while
        /// Proportional and Step work through drags tracked in dragging.
        /// </summary>
        protected DragType dragType;
        /// <summary>
        /// Angular travel in degrees, in the knob's own convention where 0 is straight down;
        /// currentPos is kept between these two.
        /// </summary>
        protected float minAngle, maxAngle;
        /// <summary>
        /// Value range mapped linearly onto minAngle..maxAngle; minValue keeps its field default of
        /// zero unless it is set.
        /// </summary>
        protected float minValue, maxValue;
        protected bool thickMarkVisible;
        /// <summary>
        /// Spacing in degrees between tick marks, counted from minAngle.
        /// </summary>
        protected float thickMarkDegre;
        /// <summary>
        /// Outer radius including the tick marks; every other ring radius is derived from it.
        /// </summary>
        protected float radius;
        /// <summary>
        /// Value increment used by wheel notches and arrow clicks, and through FineStepAngle by
        /// Step snapping.
        /// </summary>
        protected float fineStep;
        /// <summary>
        /// When true, the drawing is mirrored left to right and the button and wheel directions are
        /// swapped.
        /// </summary>
        protected bool invert;
        protected string minText;
        protected string maxText;
        protected Font textFont;
        /// <summary>
        /// Drawing objects shared by OnPaint and the color setters, both of which lock them while
        /// using them.
        /// </summary>
        protected Pen blackPen;
        protected SolidBrush surroundBrush;
        protected SolidBrush middleBrush;
        protected Pen indicatorPen;
        /// <summary>
        /// Center of the knob in client coordinates; it is recomputed by FindMiddle before each
        /// geometry update and paint.
        /// </summary>
        protected Point knobMiddle;
        /// <summary>
        /// Pointer position and angle from the previous MouseMove; both are updated even when no
        /// drag is active, so a drag's first delta is measured from the last hover position.
        /// </summary>
        protected Point lastMousePos;
        protected bool showArrows;
        /// <summary>
        /// Which drag is in progress, if any; OnMouseDown sets it and OnMouseUp clears it only for
        /// the button that started it.
        /// </summary>
        protected DragMode dragging;
        /// <summary>
        /// currentPos is the knob angle in degrees; stepMoved collects drag movement in Step mode
        /// until it passes half a FineStepAngle.
        /// </summary>
        protected float lastMouseAngle, currentPos, stepMoved;
        #endregion

        #region private fields
        private float textButtonDistance;
        /// <summary>
        /// Scale in percent relative to DEFAULT_ITEM_SIZE, where 100 means original size.
        /// </summary>
        private float itemSize;
        /// <summary>
        /// Radial thickness of the raised notches and of the ring below them.
        /// </summary>
        private float surroundBigLenght, surroundSmallLenght;
        private float surroundBigRadius, surroundSmallRadius, middleRadius;
        private float indicatorLength;
        /// <summary>
        /// Tick mark length and the gap between the notched ring and the ticks.
        /// </summary>
        private float graduationLenght;
        private float graduationDistance;
        /// <summary>
        /// Number of raised notches on the ring; surroundPoints holds four outline points per
        /// notch.
        /// </summary>
        private int notchCount;
        /// <summary>
        /// Degrees by which each notch flank leans, so the flanks are slanted rather than radial.
        /// </summary>
        private float notchOffset;
        /// <summary>
        /// Outline of the notched ring, rebuilt by UpdateKnob from currentPos so the ring turns
        /// with the knob.
        /// </summary>
        private Point[] surroundPoints;
        /// <summary>
        /// Endpoint pairs for each tick mark, outer point first and inner point second.
        /// </summary>
        private Point[] thickPoints;
        /// <summary>
        /// Baseline captured by InitializeSizeAndLocation; SetItemSize scales from these values
        /// rather than from the current ones, so repeated calls do not compound.
        /// </summary>
        private Size initSize = new Size();
        private Point initLocation = new Point();
        #endregion

        #region constants
        /// <summary>
        /// Ratios multiplied by radius in UpdateVariables. With radius 50 they give ring widths of
        /// 5, an indicator width of 3, ticks 6 long with a gap of 5, and buttons 20 by 15.
        /// </summary>
        protected const float SURROUND_LENGTH_RATIO = 0.1f;
        protected const float INDICATOR_WIDTH_RATIO = 0.06f;
        protected const float GRADUATION_LENGTH_RATIO = 0.12f;
        protected const float GRADUATION_DISTANCE_RATIO = 0.1f;
        protected const float BUTTON_WIDTH_RATIO = 0.4f;
        protected const float BUTTON_HEIGHT_RATIO = 0.3f;

        /// <summary>
        /// Reference sizes that apply at itemSize 100.
        /// </summary>
        protected const float DEFAULT_ITEM_SIZE = 100;
        protected const float DEFAULT_KNOB_RADIUS = 50;
        protected const float DEFAULT_FONT_SIZE = 12;
        #endregion

        /// <summary>
        /// Designer container, disposed in Dispose when it is set.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LVKnobBtn()
        {
            // initialize default parameters
            minAngle = 30;
            maxAngle = 330;
            maxValue = DEFAULT_ITEM_SIZE;
            thickMarkVisible = true;
            thickMarkDegre = 15;
            radius = DEFAULT_KNOB_RADIUS;
            fineStep = 5;
            minText = "Min";
            maxText = "Max";
            textFont = new Font("Arial", DEFAULT_FONT_SIZE);
            lastMousePos = new Point(0, 0);
            showArrows = true;
            textButtonDistance = 4;

            itemSize = DEFAULT_ITEM_SIZE;

            float newHeight = 0;
            float textMinHeight = 0;    //hauteur du texte du min
            float textMaxHeight = 0;    //hauteur du texte du max

            // Runs first so the 112 by 152 default size and the event handlers are in place before
            // ClientSize is read for the layout.
            InitializeComponent();

            // Use double buffering to reduce flicker
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            // OnPaint does all painting, with double buffering. With ResizeRedraw off, a resize
            // repaints through OnResize, which recomputes the layout and requests a repaint.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            //create the pen and brushes
            blackPen = new Pen(Color.Black, 1);
            surroundBrush = new SolidBrush(Color.FromArgb(80, 65, 65));
            middleBrush = new SolidBrush(Color.FromArgb(100, 85, 85));
            indicatorPen = new Pen(Color.FromArgb(245, 245, 245), 3);

            //Define default values for attributes not defined by the user
            textButtonDistance = 4;
            // These match what UpdateVariables derives at radius 50: graduation 6 and 5 and ring
            // widths 5, giving surroundBigRadius 39, surroundSmallRadius 34 and middleRadius 29.
            notchOffset = 5;
            graduationLenght = 6;
            graduationDistance = 5;
            surroundBigLenght = 5;
            surroundSmallLenght = 5;
            notchCount = 9;
            // 9 notches times 4 points gives 36 outline points.
            surroundPoints = new Point[notchCount * 4];

            surroundBigRadius = radius - graduationLenght - graduationDistance;
            surroundSmallRadius = surroundBigRadius - surroundBigLenght;
            middleRadius = surroundSmallRadius - surroundSmallLenght;

            // The indicator covers the outer half of the inner disc, running from middleRadius
            // inward.
            indicatorLength = middleRadius / 2;

            if (showArrows)
            {
                newHeight += 15;
                // Reading Handle creates the window handle if needed, so text can be measured with
                // the control's own device context.
                Graphics g = Graphics.FromHwnd(this.Handle);
                textMinHeight = g.MeasureString(minText, this.textFont).Height;    //hauteur du texte du min    
                textMaxHeight = g.MeasureString(maxText, this.textFont).Height;    //hauteur du texte du max
                g.Dispose();

                if (textMinHeight > textMaxHeight) newHeight += textMinHeight;
                else newHeight += textMaxHeight;

                newHeight += this.textButtonDistance;
            }
            newHeight += surroundBigRadius;


            newHeight = (this.ClientSize.Height - newHeight) / 2 + surroundBigRadius / 2;

            this.knobMiddle = new Point(this.ClientSize.Width / 2, (int)newHeight);

            this.currentPos = this.minAngle;

            // The buttons must exist before UpdateKnob, because FindMiddle reads their heights
            // while showArrows is true.
            CreateButtons();

            // Builds the ring and tick geometry for the starting angle minAngle.
            UpdateKnob();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~LVKnobBtn()
        {
            // dispose the graphical objects used by this object
            blackPen.Dispose();
            surroundBrush.Dispose();
            middleBrush.Dispose();
            indicatorPen.Dispose();


        }


        /// <summary>
        /// Raised by the CurrentPos setter with the new Value whenever the stored angle changes;
        /// SetValueNoEvent and the MinAngle and MaxAngle setters write the field directly and do
        /// not raise it.
        /// </summary>
        [method: ComVisible(true)]
        public event KnobButtonChanged ValueChanged;

        /// <summary>
        /// Locks the same brush that OnPaint holds while filling the ring, then repaints with the
        /// new color.
        /// </summary>
        [ComVisible(true)]
        public Color SurroundColor
        {
            [ComVisible(true)]
            set
            {
                lock (surroundBrush)
                {
                    surroundBrush.Color = value;
                }

                this.Refresh();
            }
        }

        [ComVisible(true)]
        public Color MiddleColor
        {
            [ComVisible(true)]
            set
            {
                lock (surroundBrush)
                {
                    middleBrush.Color = value;
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// Also colors the arrow triangles, because DrawButton fills them with this pen's brush.
        /// </summary>
        [ComVisible(true)]
        public Color indicatorColor
        {
            [ComVisible(true)]
            set
            {
                lock (indicatorPen)
                {
                    indicatorPen.Color = value;
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// Changing the mode discards any partial step movement held in stepMoved.
        /// </summary>
        [ComVisible(true)]
        public DragType DragType
        {
            [ComVisible(true)]
            get { return dragType; }
            [ComVisible(true)]
            set { dragType = value; stepMoved = 0; }
        }

        /// <summary>
        /// Only pulls currentPos up to the new bound and raises no ValueChanged; UpdateKnob then
        /// rebuilds the tick marks, which start at minAngle.
        /// </summary>
        [ComVisible(true)]
        public float MinAngle
        {
            [ComVisible(true)]
            get { return minAngle; }
            [ComVisible(true)]
            set
            {
                minAngle = value;
                if (currentPos < minAngle) currentPos = minAngle;
                UpdateKnob();
            }
        }

        /// <summary>
        /// Only pulls currentPos down to the new bound and raises no ValueChanged; the tick count
        /// is recomputed from the new travel.
        /// </summary>
        [ComVisible(true)]
        public float MaxAngle
        {
            [ComVisible(true)]
            get { return maxAngle; }
            [ComVisible(true)]
            set
            {
                maxAngle = value;
                if (currentPos > maxAngle) currentPos = maxAngle;
                UpdateKnob();
            }
        }

        /// <summary>
        /// Changing the value range does not move the knob, so Value is read from the unchanged
        /// angle under the new range.
        /// </summary>
        [ComVisible(true)]
        public float MinValue
        {
            [ComVisible(true)]
            get { return minValue; }
            [ComVisible(true)]
            set
            {
                minValue = value;
            }
        }

        [ComVisible(true)]
        public float MaxValue
        {
            [ComVisible(true)]
            get { return maxValue; }
            [ComVisible(true)]
            set
            {
                maxValue = value;
            }
        }

        /// <summary>
        /// Linear map from angle to value: with angles 30..330 and values 0..100, currentPos 180
        /// gives (180-30)*100/300 = 50.
        /// </summary>
        [ComVisible(true)]
        public float Value
        {
            [ComVisible(true)]
            get
            {
                return (currentPos - minAngle) * (maxValue - minValue) / (maxAngle - minAngle) + minValue;
            }
            // Values outside the range pin the knob to the end angles; otherwise the inverse map
            // applies, so 50 gives 50*300/100+30 = 180. The assignment goes through CurrentPos, so
            // step snapping and ValueChanged apply, and no event fires if the knob is already at
            // that angle.
            [ComVisible(true)]
            set
            {
                if (value <= minValue)
                {
                    this.CurrentPos = minAngle;
                    UpdateKnob();
                    return;
                }
                if (value >= maxValue)
                {
                    this.CurrentPos = maxAngle;
                    UpdateKnob();
                    return;
                }

                this.CurrentPos = (value - minValue) * (maxAngle - minAngle) / (maxValue - minValue) + minAngle;
                UpdateKnob();
            }
        }

        /// <summary>
        /// The number of decimals shrinks as the larger bound grows. Bounds of 0..100 choose N1, so
        /// 50 prints as 50.0 with the current culture's separators; a bound of 1000 or more prints
        /// whole numbers without group separators.
        /// </summary>
        [ComVisible(true)]
        public string FormattedValue
        {
            [ComVisible(true)]
            get
            {
                string format;
                if (Math.Abs(this.MinValue) >= 1000 || Math.Abs(this.MaxValue) >= 1000)
                {
                    format = "###0";
                }
                else if (Math.Abs(this.MinValue) >= 100 || Math.Abs(this.MaxValue) >= 100)
                {
                    format = "N1";
                }
                else if (Math.Abs(this.MinValue) >= 10 || Math.Abs(this.MaxValue) >= 10)
                {
                    format = "N2";
                }
                else
                {
                    format = "N3";
                }

                return this.Value.ToString(format);
            }
        }

        /// <summary>
        /// Uses the same mapping as Value's setter but writes the field directly, so it skips
        /// ValueChanged and Step snapping.
        /// </summary>
        [ComVisible(true)]
        public void SetValueNoEvent(float newValue)
        {
            if (newValue <= minValue)
            {
                currentPos = minAngle;
                UpdateKnob();
                return;
            }
            if (newValue >= maxValue)
            {
                currentPos = maxAngle;
                UpdateKnob();
                return;
            }

            currentPos = (newValue - minValue) * (maxAngle - minAngle) / (maxValue - minValue) + minAngle;
            UpdateKnob();
        }

        [ComVisible(true)]
        public bool ThickMarkVisible
        {
            [ComVisible(true)]
            get { return thickMarkVisible; }
            [ComVisible(true)]
            set
            {
                thickMarkVisible = value;
                UpdateKnob();
            }
        }

        [ComVisible(true)]
        public float ThickMarkDegre
        {
            [ComVisible(true)]
            get { return thickMarkDegre; }
            [ComVisible(true)]
            set
            {
                thickMarkDegre = value;
                UpdateKnob();
            }
        }

        /// <summary>
        /// Rederives every ring radius, the pen width, the button sizes and the text font from the
        /// new radius.
        /// </summary>
        [ComVisible(true)]
        public float Radius
        {
            [ComVisible(true)]
            get { return radius; }
            [ComVisible(true)]
            set
            {
                radius = value;
                UpdateVariables();
            }
        }

        [ComVisible(true)]
        public bool Invert
        {
            [ComVisible(true)]
            get { return invert; }
            [ComVisible(true)]
            set
            {
                invert = value;
                UpdateKnob();
            }
        }

        [ComVisible(true)]
        public float FineStep
        {
            [ComVisible(true)]
            get { return fineStep; }
            [ComVisible(true)]
            set { fineStep = value; }
        }

        /// <summary>
        /// Hidden buttons and labels drop out of FindMiddle's height sum, so the knob is
        /// recentered.
        /// </summary>
        [ComVisible(true)]
        public bool ShowArrows
        {
            [ComVisible(true)]
            get
            {
                return this.showArrows;
            }
            [ComVisible(true)]
            set
            {
                this.showArrows = value;
                this.leftButton.Visible = value;
                this.rightButton.Visible = value;
                CalculMiddle();
            }
        }

        /// <summary>
        /// Text height is part of the vertical layout, so the knob is recentered. A later Radius
        /// change replaces this font, because UpdateVariables rebuilds textFont from itemSize.
        /// </summary>
        [ComVisible(true)]
        public Font TextFont
        {
            [ComVisible(true)]
            get
            {
                return this.textFont;
            }
            [ComVisible(true)]
            set
            {
                this.textFont = value;
                CalculMiddle();
            }
        }

        /// <summary>
        /// Only repaints; the new text's height is measured when FindMiddle next runs during paint.
        /// </summary>
        [ComVisible(true)]
        public string MinText
        {
            [ComVisible(true)]
            get
            {
                return this.minText;
            }
            [ComVisible(true)]
            set
            {
                this.minText = value;
                this.Refresh();
            }
        }

        [ComVisible(true)]
        public string MaxText
        {
            [ComVisible(true)]
            get
            {
                return this.maxText;
            }
            [ComVisible(true)]
            set
            {
                this.maxText = value;
                this.Refresh();
            }

        }

        /// <summary>
        /// Captures the baseline that SetItemSize scales from, so it must run before SetItemSize.
        /// </summary>
        [ComVisible(true)]
        public void InitializeSizeAndLocation()
        {
            this.initSize = this.Size;
            this.initLocation = this.Location;
        }

        /// <summary>
        /// Scales size, position and font from the captured baseline by itemSize/100. For example,
        /// 150 turns a 152-pixel height into 228, the 8.25 font into 12.375 and the radius into 75.
        /// </summary>
        [ComVisible(true)]
        public void SetItemSize(float value)
        {
            itemSize = value;
            this.Height = (int)(initSize.Height * itemSize / DEFAULT_ITEM_SIZE);
            this.Width = (int)(initSize.Width * itemSize / DEFAULT_ITEM_SIZE);
            this.Left = (int)(initLocation.X * itemSize / DEFAULT_ITEM_SIZE);
            this.Top = (int)(initLocation.Y * itemSize / DEFAULT_ITEM_SIZE);
            this.Font = new Font(this.Font.FontFamily, 8.25f * itemSize / DEFAULT_ITEM_SIZE);

            this.Radius = DEFAULT_KNOB_RADIUS * itemSize / DEFAULT_ITEM_SIZE;
        }

        #region protected methods

        /// <summary>
        /// Met à jour les valeurs graphiques qui varie en fonction de radius
        /// </summary>
        protected void UpdateVariables()
        {
            // With radius 50 the lengths are 5, 5, 6 and 5 and the indicator width is 3. The
            // buttons are (int)(20+0.5)=20 by (int)(15+0.5)=15, because adding 0.5 before
            // truncation rounds to the nearest pixel.
            this.surroundBigLenght = radius * SURROUND_LENGTH_RATIO;
            this.surroundSmallLenght = radius * SURROUND_LENGTH_RATIO;
            this.graduationLenght = radius * GRADUATION_LENGTH_RATIO;
            this.graduationDistance = radius * GRADUATION_DISTANCE_RATIO;
            this.indicatorPen.Width = radius * INDICATOR_WIDTH_RATIO;
            this.leftButton.Size = new Size((int)(radius * BUTTON_WIDTH_RATIO + 0.5f), (int)(radius * BUTTON_HEIGHT_RATIO + 0.5f));
            this.rightButton.Size = new Size((int)(radius * BUTTON_WIDTH_RATIO + 0.5f), (int)(radius * BUTTON_HEIGHT_RATIO + 0.5f));
            // The font size follows itemSize, not radius: 12 at itemSize 100, plus 0.5, gives
            // 12.5.
            this.textFont = new Font("Arial", DEFAULT_FONT_SIZE * this.itemSize / DEFAULT_ITEM_SIZE + 0.5f);

            // The radii nest inward: the ticks occupy the outermost graduationLenght plus
            // graduationDistance, then come the notched band, the ring and the inner disc. Radius
            // 50 gives 39, 34 and 29.
            this.surroundBigRadius = radius - graduationLenght - graduationDistance;
            this.surroundSmallRadius = surroundBigRadius - surroundBigLenght;
            this.middleRadius = surroundSmallRadius - surroundSmallLenght;

            this.indicatorLength = middleRadius / 2;

            // Button positions depend on the radii just computed, so this call comes after them.
            this.PositionButtons();

            UpdateKnob();
        }

        /// <summary>
        /// Create up and down buttons and add them to the control.
        /// </summary>
        protected void CreateButtons()
        {
            // Both buttons use the knob's colors and flat style; their Paint handlers draw the
            // arrows, and their clicks step Value by fineStep.
            this.leftButton = new Button();
            this.leftButton.BackColor = Color.FromArgb(80, 65, 65);
            this.leftButton.ForeColor = Color.FromArgb(245, 245, 245);
            this.leftButton.Name = "leftButton";
            this.leftButton.Size = new Size(20, 15);
            this.leftButton.FlatStyle = FlatStyle.Flat;
            this.leftButton.TabIndex = 0;
            this.leftButton.Paint += new PaintEventHandler(this.LeftButtonPaint);
            this.leftButton.Click += new EventHandler(LeftButtonClick);


            this.rightButton = new Button();
            this.rightButton.BackColor = Color.FromArgb(80, 65, 65);
            this.rightButton.ForeColor = Color.FromArgb(245, 245, 245);
            this.rightButton.Name = "rightButton";
            this.rightButton.Size = new Size(20, 15);
            this.rightButton.FlatStyle = FlatStyle.Flat;
            this.rightButton.TabIndex = 1;
            this.rightButton.Paint += new PaintEventHandler(this.RightButtonPaint);
            this.rightButton.Click += new EventHandler(RightButtonClick);
            
            // Places the buttons from the knobMiddle computed in the constructor; FindMiddle moves
            // them again later.
            this.PositionButtons();

            this.Controls.Add(this.leftButton);
            this.Controls.Add(this.rightButton);
        }

        /// <summary>
        /// Place le bouton de gauche et de droite.
        /// </summary>
        protected void PositionButtons()
        {
            // Both buttons sit one full outer radius below the center and half that radius to each
            // side, each centered on its point. With center X 56, an outer radius of 50 and a
            // button width of 20, the left button's X is 56-25-10 = 21.
            this.leftButton.Location = new Point((int)(this.knobMiddle.X - (surroundBigRadius + this.graduationLenght + this.graduationDistance) / 2 - this.leftButton.Width / 2f),
                (int)(this.knobMiddle.Y + (this.surroundBigRadius + this.graduationLenght + this.graduationDistance)));
            this.rightButton.Location = new Point((int)(this.knobMiddle.X + (this.surroundBigRadius + this.graduationLenght + this.graduationDistance) / 2 - this.rightButton.Width / 2f),
                (int)(this.knobMiddle.Y + (this.surroundBigRadius + this.graduationLenght + this.graduationDistance)));
        }

        /// <summary>
        /// The base class handles every message first; after that, only wheel messages addressed to
        /// this control's own window are acted on, not those sent to the child buttons.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            int type = 0;
            base.WndProc(ref msg);

            if (!this.IsDisposed)
            {
                if (msg.HWnd != this.Handle)
                {
                    return;
                }

                switch (msg.Msg)
                {
                    case WM_MOUSEWHEEL: //détection du roulement de la molette
                        // The high word of WParam carries the signed wheel delta in units of 120.
                        // A delta of 120 arrives as 7864320, and 7864320/65536/120 = 1 notch,
                        // worth one fineStep of Value.
                        type = (int)msg.WParam.ToInt64() / 65536 / 120;
                        // Invert reverses the wheel direction to match the mirrored drawing.
                        if (invert) 
                            Value -= type * fineStep;
                        else
                            Value += type * fineStep;
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes all angle-dependent geometry: the center, the notched ring at currentPos and
        /// the tick marks from minAngle. It then requests a repaint through LVThreadSafe.Refresh.
        /// </summary>
        protected void UpdateKnob()
        {
            #region Top marks
            FindMiddle();

            // Splits the circle into 18 slots of 20 degrees for 9 notches: each notch is raised
            // for one slot and followed by a lowered slot.
            float angleBetweenPoints = 360f / (notchCount * 2f);

            int thickMarkCount;
            // One tick per thickMarkDegre across the travel, capped at a full turn. A travel of
            // 30..330 at 15 degrees gives 20 intervals, hence 21 ticks and 42 endpoints.
            if (maxAngle - minAngle > 360)
            {
                thickMarkCount = (int)(360 / thickMarkDegre);
            }
            else
            {
                thickMarkCount = (int)((maxAngle - minAngle) / thickMarkDegre);
            }
            thickPoints = new Point[(thickMarkCount + 1) * 2];

            // The inverted geometry uses sin for X and cos for Y, so angle 0 points down and
            // angles grow toward the right. The other branch adds 90 degrees inside cos and sin,
            // so its angles grow toward the left.
            if (invert)
            {

                // For notch k (i = 4k), the four points trace a low corner at
                // 40k+currentPos-notchOffset, a high corner at 40k+currentPos, a high corner at
                // 40k+20+currentPos and a low corner at 40k+20+currentPos+notchOffset. Adding 0.5
                // before truncation rounds each point to the nearest pixel.
                for (int i = 0; i < surroundPoints.Length; i += 4)
                {
                    surroundPoints[i] = new Point((
                        (int)(0.5f + knobMiddle.X + (float)(surroundSmallRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos - notchOffset))))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundSmallRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos - notchOffset)))));

                    surroundPoints[i + 1] = new Point(
                        (int)(0.5f + knobMiddle.X + (float)(surroundBigRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos)))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundBigRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos)))));

                    surroundPoints[i + 2] = new Point(
                        (int)(0.5f + knobMiddle.X + (float)(surroundBigRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos)))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundBigRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos)))));

                    surroundPoints[i + 3] = new Point(
                        (int)(0.5f + knobMiddle.X + (float)(surroundSmallRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos + notchOffset)))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundSmallRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos + notchOffset)))));
                }

                // Each tick runs from the outer radius inward by graduationLenght and ends
                // graduationDistance outside the notched ring.
                for (int i = 0; i < thickMarkCount + 1; i++)
                {
                    thickPoints[i * 2] = new Point
                        ((int)(knobMiddle.X + (surroundBigRadius + graduationLenght + graduationDistance) * Math.Sin(Math.PI / 180 * (this.thickMarkDegre * i + minAngle))),
                        (int)(knobMiddle.Y + (surroundBigRadius + graduationLenght + graduationDistance) * Math.Cos(Math.PI / 180 * (this.thickMarkDegre * i + minAngle))));

                    thickPoints[i * 2 + 1] = new Point
                        ((int)(knobMiddle.X + (surroundBigRadius + graduationDistance) * Math.Sin(Math.PI / 180 * (this.thickMarkDegre * i + minAngle))),
                        (int)(knobMiddle.Y + (surroundBigRadius + graduationDistance) * Math.Cos(Math.PI / 180 * (this.thickMarkDegre * i + minAngle))));
                }
            }
            else
            {

                // Same outline as the inverted branch, but angle a is drawn at (cos(a+90),
                // sin(a+90)), which is (-sin a, cos a); this mirrors the shape left to right.
                for (int i = 0; i < surroundPoints.Length; i += 4)
                {
                    surroundPoints[i] = new Point((
                        (int)(0.5f + knobMiddle.X + (float)(surroundSmallRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos - notchOffset) + Math.PI / 2)))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundSmallRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos - notchOffset) + Math.PI / 2))));

                    surroundPoints[i + 1] = new Point(
                        (int)(0.5f + knobMiddle.X + (float)(surroundBigRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos) + Math.PI / 2))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundBigRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * i) / 2 + currentPos) + Math.PI / 2))));

                    surroundPoints[i + 2] = new Point(
                        (int)(0.5f + knobMiddle.X + (float)(surroundBigRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos) + Math.PI / 2))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundBigRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos) + Math.PI / 2))));

                    surroundPoints[i + 3] = new Point(
                        (int)(0.5f + knobMiddle.X + (float)(surroundSmallRadius * Math.Cos(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos + notchOffset) + Math.PI / 2))),
                        (int)(0.5f + knobMiddle.Y + (float)(surroundSmallRadius * Math.Sin(Math.PI / 180 * ((angleBetweenPoints * (i / 2 + 1)) + currentPos + notchOffset) + Math.PI / 2))));
                }

                for (int i = 0; i < thickMarkCount + 1; i++)
                {
                    thickPoints[i * 2] = new Point
                        ((int)(0.5f + knobMiddle.X + (surroundBigRadius + graduationLenght + graduationDistance) * Math.Cos(Math.PI / 180 * (this.thickMarkDegre * i + minAngle) + Math.PI / 2)),
                        (int)(0.5f + knobMiddle.Y + (surroundBigRadius + graduationLenght + graduationDistance) * Math.Sin(Math.PI / 180 * (this.thickMarkDegre * i + minAngle) + Math.PI / 2)));

                    thickPoints[i * 2 + 1] = new Point
                        ((int)(0.5f + knobMiddle.X + (surroundBigRadius + graduationDistance) * Math.Cos(Math.PI / 180 * (this.thickMarkDegre * i + minAngle) + Math.PI / 2)),
                        (int)(0.5f + knobMiddle.Y + (surroundBigRadius + graduationDistance) * Math.Sin(Math.PI / 180 * (this.thickMarkDegre * i + minAngle) + Math.PI / 2)));
                }
            }

            #endregion

            LVThreadSafe.Refresh(this);
        }

        /// <summary>
        /// Get and set the current angle position of the Knob.
        /// </summary>
        protected float CurrentPos
        {
            get
            {
                return this.currentPos;
            }
            // Assignments equal to the stored angle are ignored. Otherwise the angle is clamped to
            // minAngle..maxAngle, snapped to the nearest multiple of FineStepAngle in Step mode,
            // and ValueChanged is raised. With a 15-degree step, 37 becomes Math.Round(2.47)=2
            // steps, which is 30; Math.Round rounds exact halves to even.
            set
            {
                if (currentPos != value)
                {
                    this.currentPos = value;

                    if (currentPos > maxAngle) currentPos = maxAngle;
                    if (currentPos < minAngle) currentPos = minAngle;

                    if (dragType == DragType.Step)
                    {
                        int nbStep = (int)Math.Round(currentPos / FineStepAngle);
                        currentPos = nbStep * FineStepAngle;
                    }

                    if (this.ValueChanged != null) ValueChanged(new KnobButtonEventArgs(this.Value));
                }
            }
        }

        /// <summary>
        /// Angle corresponding to one fine step
        /// </summary>
        protected float FineStepAngle
        {
            // Degrees per fineStep of value: 5 * 300 / 100 = 15 with the default ranges.
            get
            {
                return fineStep * (maxAngle - minAngle) / (maxValue - minValue);
            }
        }

        #endregion protected methods

        #region private methods
        /// <summary>
        /// Releases the designer container before the base control is disposed.
        /// </summary>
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

        /// <summary>
        /// calcule les points milieux(gauche, droite, milieu)
        /// </summary>
        protected void CalculMiddle()
        {
            // Recenters the knob and rebuilds its geometry; resize, font changes and arrow
            // visibility changes all come through here.
            FindMiddle();

            UpdateKnob();
        }

        /// <summary>
        /// Find le point du milieu en knobMiddle.X et knobMiddle.Y.
        /// </summary>
        protected void FindMiddle()
        {
            // Stacks the knob on top with the buttons and labels below it, and centers that block
            // vertically. With a client height of 152, buttons 15 high, labels measured at 19 and
            // an outer ring radius of 39, the total is 15+19+4+39 = 77 and the center Y is
            // (152-77)/2+19.5 = 57. X is always the midpoint of the client width.
            float newHeight = 0;

            float textMinHeight = 0;    //hauteur du texte du min
            float textMaxHeight = 0;    //hauteur du texte du max

            if (showArrows)
            {
                if (leftButton.Height < rightButton.Height) newHeight += rightButton.Height;
                else newHeight += leftButton.Height;

                Graphics g = Graphics.FromHwnd(this.Handle);
                
                textMinHeight = g.MeasureString(minText, this.textFont).Height;    //hauteur du texte du min    
                textMaxHeight = g.MeasureString(maxText, this.textFont).Height;    //hauteur du texte du max

                g.Dispose();

                if (textMinHeight > textMaxHeight) newHeight += textMinHeight;
                else newHeight += textMaxHeight;

                newHeight += this.textButtonDistance;
            }

            newHeight += surroundBigRadius;

            newHeight = (this.ClientSize.Height - newHeight) / 2 + surroundBigRadius / 2;

            this.knobMiddle = new Point(this.ClientSize.Width / 2, (int)newHeight);

            // Moves the buttons to follow the new center.
            PositionButtons();
        }

        /// <summary>
        /// Wires the mouse, paint and resize handlers; the default 112 by 152 size is what the
        /// constructor lays out against.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "LVKnobBtn";
            this.Size = new Size(112, 152);
            this.Resize += new EventHandler(this.OnResize);
            this.MouseUp += new MouseEventHandler(this.OnMouseUp);
            this.Paint += new PaintEventHandler(this.OnPaint);
            this.MouseMove += new MouseEventHandler(this.OnMouseMove);
            this.MouseDown += new MouseEventHandler(this.OnMouseDown);
        }

        /// <summary>
        /// Method called when the component is resized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResize(object sender, System.EventArgs e)
        {
            // Resizing moves the center, so the geometry and button positions are rebuilt.
            CalculMiddle();
        }

        /// <summary>
        /// Method called each time the component needs to paint.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Skips drawing in the designer.
            if (this.DesignMode)
            {
                return;
            }

            // Recenters from the current text heights before drawing, which picks up MinText and
            // MaxText changes.
            FindMiddle();

            /////////////////////////////////////////////
            // Draw the different components of the Knob

            lock (surroundBrush)
            {
                // A tension of 0 draws straight segments between the outline points, giving the
                // angular notch shape; the border below uses the same points.
                e.Graphics.FillClosedCurve(surroundBrush, surroundPoints, System.Drawing.Drawing2D.FillMode.Alternate, 0);
            }

            lock (blackPen)
            {
                e.Graphics.DrawClosedCurve(blackPen, surroundPoints, 0, System.Drawing.Drawing2D.FillMode.Alternate);
            }

            lock (middleBrush)
            {
                // Fills the inner disc over the ring's center; adding 0.5 rounds its bounds to
                // whole pixels.
                e.Graphics.FillEllipse(middleBrush, knobMiddle.X - (int)(middleRadius + 0.5f), knobMiddle.Y - (int)(middleRadius + 0.5f),
                    (middleRadius + 0.5f) * 2, (middleRadius + 0.5f) * 2);

            }

            lock (blackPen)
            {
                e.Graphics.DrawEllipse(blackPen, knobMiddle.X - (int)(middleRadius + 0.5f), knobMiddle.Y - (int)(middleRadius + 0.5f), 
                    (middleRadius + 0.5f) * 2, (middleRadius + 0.5f) * 2);

            }

            // Draws the indicator from the disc edge inward by indicatorLength along currentPos,
            // using the same angle convention as UpdateKnob for each Invert setting.
            lock (indicatorPen)
            {
                // Dessine de l'indicateur de position	
                if (invert)
                    e.Graphics.DrawLine(indicatorPen, new Point(knobMiddle.X + (int)(middleRadius * Math.Sin(Math.PI / 180 * currentPos)), knobMiddle.Y + (int)(middleRadius * Math.Cos(Math.PI / 180 * currentPos))),
                        new Point(knobMiddle.X + (int)((middleRadius - indicatorLength) * Math.Sin(Math.PI / 180 * currentPos)), knobMiddle.Y + (int)((middleRadius - indicatorLength) * Math.Cos(Math.PI / 180 * currentPos))));
                else
                    e.Graphics.DrawLine(indicatorPen, new Point(knobMiddle.X + (int)(middleRadius * Math.Cos(Math.PI / 180 * currentPos + Math.PI / 2)), knobMiddle.Y + (int)(middleRadius * Math.Sin(Math.PI / 180 * currentPos + Math.PI / 2))),
                        new Point(knobMiddle.X + (int)((middleRadius - indicatorLength) * Math.Cos(Math.PI / 180 * currentPos + Math.PI / 2)), knobMiddle.Y + (int)((middleRadius - indicatorLength) * Math.Sin(Math.PI / 180 * currentPos + Math.PI / 2))));
            }

            if (invert)
            {
                if (thickMarkVisible)
                {
                    for (int i = 0; i < thickPoints.Length; i += 2)
                    {
                        lock (blackPen)
                        {
                            e.Graphics.DrawLine(blackPen, thickPoints[i], thickPoints[i + 1]);
                        }
                    }
                }

                // Labels go below the buttons. When inverted, minText sits under the right button
                // and maxText under the left, matching the swapped button directions.
                if (showArrows)
                {
                    SizeF stringSize;
                    PointF point;
                    //Draw the minText in the up button
                    stringSize = e.Graphics.MeasureString(minText, textFont);
                    point = new PointF(rightButton.Location.X + rightButton.Width / 2, rightButton.Location.Y + rightButton.Height + textButtonDistance);
                    lock (blackPen)
                    {
                        e.Graphics.DrawString(minText, textFont, blackPen.Brush, point.X - stringSize.Width / 2, point.Y);
                    }

                    //Draw the maxText in the down button
                    stringSize = e.Graphics.MeasureString(maxText, textFont);
                    point = new PointF(leftButton.Location.X + leftButton.Width / 2, leftButton.Location.Y + leftButton.Height + textButtonDistance);
                    lock (blackPen)
                    {
                        e.Graphics.DrawString(maxText, textFont, blackPen.Brush, point.X - stringSize.Width / 2, point.Y);
                    }
                }
            }
            else
            {
                if (thickMarkVisible)
                {
                    for (int i = 0; i < thickPoints.Length; i += 2)
                    {
                        lock (blackPen)
                        {
                            e.Graphics.DrawLine(blackPen, thickPoints[i], thickPoints[i + 1]);
                        }
                    }
                }

                // When not inverted, maxText sits under the right button, which raises Value, and
                // minText under the left one.
                if (showArrows)
                {
                    SizeF stringSize;
                    PointF point;

                    // Draw the maxText in the up button
                    stringSize = e.Graphics.MeasureString(maxText, textFont);
                    point = new PointF(rightButton.Location.X + rightButton.Width / 2, rightButton.Location.Y + rightButton.Height + textButtonDistance);
                    lock (blackPen)
                    {
                        e.Graphics.DrawString(maxText, textFont, blackPen.Brush, point.X - stringSize.Width / 2, point.Y);
                    }

                    // Draw the minText in the down button
                    stringSize = e.Graphics.MeasureString(minText, textFont);
                    point = new PointF(leftButton.Location.X + leftButton.Width / 2, leftButton.Location.Y + leftButton.Height + textButtonDistance);
                    lock (blackPen)
                    {
                        e.Graphics.DrawString(minText, textFont, blackPen.Brush, point.X - stringSize.Width / 2, point.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Method called each time a mouse button is down.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // In Direct mode a left click jumps to the pointer's angle. In the other modes, a left
            // press inside the outer ring starts a radial drag, and a middle press anywhere starts
            // a linear drag.
            if (dragType == DragType.Direct)
            {
                if (e.Button == MouseButtons.Left)
                {
                    float angle;

                    // Converts the pointer to the knob's angle convention, in which straight below
                    // the center is 0. When not inverted, a click straight above gives atan2(-r,
                    // 0) = -90; subtracting 90 gives -180, and adding 360 gives 180.
                    if (invert) angle = (float)(Math.Atan2(e.X - knobMiddle.X, e.Y - knobMiddle.Y) * 180.0 / Math.PI);
                    else angle = (float)(Math.Atan2(e.Y - knobMiddle.Y, e.X - knobMiddle.X) * 180.0 / Math.PI - 90);
                    while (angle < 0)
                        angle += 360;

                    // The CurrentPos setter clamps the angle to the travel, so clicks near the
                    // bottom go to an end: 10 becomes 30, and 350 becomes 330.
                    CurrentPos = angle;
                    this.UpdateKnob();

                    return;
                }

            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Comparing squared distances avoids a square root; the drag starts only
                    // inside the notched ring's outer radius.
                    if ((knobMiddle.X - e.X) * (knobMiddle.X - e.X) + (knobMiddle.Y - e.Y) * (knobMiddle.Y - e.Y) < surroundBigRadius * surroundBigRadius)
                    {
                        this.dragging = DragMode.Radial;
                        return;
                    }
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    this.dragging = DragMode.Linear;
                }
            }
        }

        /// <summary>
        /// Method called each time a mouse button is up.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ends a drag only when the released button is the one that started it.
            if (e.Button == MouseButtons.Left && this.dragging == DragMode.Radial)
            {
                this.dragging = DragMode.None;
            }
            if (e.Button == MouseButtons.Middle && this.dragging == DragMode.Linear)
            {
                this.dragging = DragMode.None;
            }
        }

        /// <summary>
        /// Method called each time the mouse is moved.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Pointer angle in screen convention, measured from the positive X axis and increasing
            // clockwise, brought into 0..360 by adding 360 while it is negative.
            float mouseAngle;
            for (mouseAngle = (float)(Math.Atan2(e.Y - knobMiddle.Y, e.X - knobMiddle.X) * 180.0 / Math.PI); mouseAngle < 0; mouseAngle += 360) ;

            Point mousePos = new Point(e.X, e.Y);

            // Direct mode does not react to moves; only the last pointer position and angle are
            // recorded.
            if (dragType != DragType.Direct)
            {
                if (dragging == DragMode.Radial)
                {
                    if (dragType == DragType.Proportional)
                    {
                        // Of the three candidate deltas d, d+360 and d-360, the one smallest in
                        // magnitude is used, so crossing 0/360 counts as a small move: from 350 to
                        // 5, d is -345, but d+360 = 15 is chosen. When not inverted, the knob
                        // angle grows clockwise like the screen angle, so the delta is added; when
                        // inverted it is subtracted.
                        if (Math.Abs(mouseAngle - lastMouseAngle) <= Math.Abs(mouseAngle + 360 - lastMouseAngle) &&
                            Math.Abs(mouseAngle - lastMouseAngle) <= Math.Abs(mouseAngle - (lastMouseAngle + 360)))
                        {
                            if (invert)
                                CurrentPos -= mouseAngle - lastMouseAngle;
                            else
                                CurrentPos += mouseAngle - lastMouseAngle;
                        }
                        else if (Math.Abs(mouseAngle + 360 - lastMouseAngle) <= Math.Abs(mouseAngle - lastMouseAngle) &&
                            Math.Abs(mouseAngle + 360 - lastMouseAngle) <= Math.Abs(mouseAngle - (lastMouseAngle + 360)))
                        {
                            if (invert)
                                CurrentPos -= mouseAngle + 360 - lastMouseAngle;
                            else
                                CurrentPos += mouseAngle + 360 - lastMouseAngle;
                        }
                        else
                        {
                            if (invert)
                                CurrentPos -= mouseAngle - (lastMouseAngle + 360);
                            else
                                CurrentPos += mouseAngle - (lastMouseAngle + 360);
                        }
                    }
                    else if (dragType == DragType.Step)
                    {
                        // Step mode collects the same wrapped delta in stepMoved instead of
                        // turning the knob directly.
                        if (Math.Abs(mouseAngle - lastMouseAngle) <= Math.Abs(mouseAngle + 360 - lastMouseAngle) &&
                            Math.Abs(mouseAngle - lastMouseAngle) <= Math.Abs(mouseAngle - (lastMouseAngle + 360)))
                        {
                            if (invert)
                                stepMoved -= mouseAngle - lastMouseAngle;
                            else
                                stepMoved += mouseAngle - lastMouseAngle;
                        }
                        else if (Math.Abs(mouseAngle + 360 - lastMouseAngle) <= Math.Abs(mouseAngle - lastMouseAngle) &&
                            Math.Abs(mouseAngle + 360 - lastMouseAngle) <= Math.Abs(mouseAngle - (lastMouseAngle + 360)))
                        {
                            if (invert)
                                stepMoved -= mouseAngle + 360 - lastMouseAngle;
                            else
                                stepMoved += mouseAngle + 360 - lastMouseAngle;
                        }
                        else
                        {
                            if (invert)
                                stepMoved -= mouseAngle - (lastMouseAngle + 360);
                            else
                                stepMoved += mouseAngle - (lastMouseAngle + 360);
                        }

                        int nbStepTurn = 0;
                        // Once the collected movement passes half a step, it is rounded to whole
                        // steps and any remainder is discarded. With 15-degree steps, 8 degrees
                        // gives Math.Round(0.53) = 1 step of 15.
                        if (stepMoved > this.FineStepAngle / 2 || stepMoved < -this.FineStepAngle / 2)
                        {
                            nbStepTurn = (int)Math.Round(stepMoved / this.FineStepAngle);
                            CurrentPos += this.FineStepAngle * nbStepTurn;
                            stepMoved = 0;
                        }
                    }

                    this.UpdateKnob();
                }
                else if (dragging == DragMode.Linear)
                {
                    if (dragType == DragType.Proportional)
                    {
                        // Vertical drags move the knob half a degree per pixel, and moving up
                        // increases the angle; for example, 10 pixels up adds 5 degrees.
                        CurrentPos -= (mousePos.Y - lastMousePos.Y) * 0.5f;
                        this.UpdateKnob();
                    }
                    else if (dragType == DragType.Step)
                    {
                        // Same half-degree-per-pixel rate, collected and released in whole steps
                        // as in the radial case.
                        stepMoved -= (mousePos.Y - lastMousePos.Y) * 0.5f;
                        int nbStepTurn = 0;
                        if (stepMoved > this.FineStepAngle / 2 || stepMoved < -this.FineStepAngle / 2)
                        {
                            nbStepTurn = (int)Math.Round(stepMoved / this.FineStepAngle);
                            CurrentPos += this.FineStepAngle * nbStepTurn;
                            stepMoved = 0;
                        }

                        this.UpdateKnob();
                    }
                }
            }


            // Recorded on every move so the next delta is measured from this point.
            lastMousePos = mousePos;
            lastMouseAngle = mouseAngle;
        }

        /// <summary>
        /// Method called each time the Left button needs to paint.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftButtonPaint(object sender, PaintEventArgs e)
        {
            // The left button's arrow matches what its click does: down when not inverted, up when
            // inverted.
            if (invert) DrawButton(Direction.UP, e);
            else DrawButton(Direction.DOWN, e);
        }

        /// <summary>
        /// Method called each time the Right button needs to paint.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightButtonPaint(object sender, PaintEventArgs e)
        {
            if (invert) DrawButton(Direction.DOWN, e);
            else DrawButton(Direction.UP, e);
        }

        /// <summary>
        /// Draw one Knob button.
        /// </summary>
        /// <param name="direction">UP-DOWN</param>
        /// <param name="e"></param>
        private void DrawButton(Direction direction, PaintEventArgs e)
        {
            // Draws a triangular arrow filled with the indicator color, sized from the clip
            // rectangle. UP has its tip a third of the height from the top and its base a third
            // from the bottom, inset a quarter of the width on each side.
            Point[] points = new Point[3];
            if (direction == Direction.UP)
            {
                points[0] = new Point(e.ClipRectangle.Width / 2, (int)(e.ClipRectangle.Height * 0.3333333f + 0.5f));
                points[1] = new Point((int)(e.ClipRectangle.Width * 0.25f + 0.5f), e.ClipRectangle.Height - (int)(e.ClipRectangle.Height * 0.3333333f + 0.5f));
                points[2] = new Point(e.ClipRectangle.Width - (int)(e.ClipRectangle.Width * 0.25f + 0.5f), e.ClipRectangle.Height - (int)(e.ClipRectangle.Height * 0.3333333f + 0.5f));
            }
            else
            {
                // DOWN puts the tip a third of the height from the bottom and the base corners at
                // 0.3 of the width and 0.4 of the height, using the button ratio constants.
                points[0] = new Point(e.ClipRectangle.Width / 2, e.ClipRectangle.Height - (int)(e.ClipRectangle.Height * 0.3333333f + 0.5f));
                points[1] = new Point((int)(e.ClipRectangle.Width * BUTTON_HEIGHT_RATIO + 0.5f), (int)(e.ClipRectangle.Height * BUTTON_WIDTH_RATIO + 0.5f));
                points[2] = new Point(e.ClipRectangle.Width - (int)(e.ClipRectangle.Width * BUTTON_HEIGHT_RATIO + 0.5f), (int)(e.ClipRectangle.Height * BUTTON_WIDTH_RATIO + 0.5f));
            }

            e.Graphics.FillPolygon(this.indicatorPen.Brush, points, System.Drawing.Drawing2D.FillMode.Winding);
        }

        /// <summary>
        /// Method called each time the Left button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftButtonClick(object sender, EventArgs e)
        {
            // Each click moves Value by one fineStep through Value's setter, which clamps at the
            // ends and may raise ValueChanged. When not inverted, the left button lowers the
            // value.
            if (invert) Value += fineStep;
            else Value -= fineStep;
        }

        /// <summary>
        /// Method called each time the Right button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightButtonClick(object sender, EventArgs e)
        {
            // Mirror of the left button: when not inverted it raises Value.
            if (invert) Value -= fineStep;
            else Value += fineStep;
        }
        #endregion private methods
    }
}
