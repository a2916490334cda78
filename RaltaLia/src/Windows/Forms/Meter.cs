using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Provides a custom meter that can display analog and digital values.
    /// </summary>
    partial class Meter : UserControl
	{   
        /// <summary>
        /// Provides data for the <see cref="Meter.MeterSettingChanged" /> event.
        /// </summary>
        /// <seealso cref="MeterEventArgs" />
        [ComVisibleAttribute(true)]
        public delegate void MeterSettingChangedHandler(object sender, MeterEventArgs e);

        /// <summary>
        /// Provides data for the <see cref="Meter.MeterRightClick" /> event.
        /// </summary>
        [ComVisibleAttribute(true)]
        public delegate void MeterRightClickHandler(object sender, MouseEventArgs e);

        /// <summary>
        /// Raised whenever the Meter control's appearence or settings change.
        /// </summary>
        /// <seealso cref="Meter" />
        public event MeterSettingChangedHandler MeterSettingChanged;

        /// <summary>
        /// Raised whenever the Meter control is right-clicked.
        /// </summary>
        /// <seealso cref="Meter" />
        public event MeterRightClickHandler MeterRightClick;
        
        #region Controls Initial value

        /// <summary>
        /// TagCheckBox intial left location.
        /// </summary>
        int tagCheckBoxInitLeft;
        /// <summary>
        /// TagCheckBox intial top location.
        /// </summary>
        int tagCheckBoxInitTop;
        /// <summary>
        /// TagCheckBox intial width.
        /// </summary>
        int tagCheckBoxInitWidth = 43;
        /// <summary>
        /// TagCheckBox intial height.
        /// </summary>
        int tagCheckBoxInitHeight = 22;


        /// <summary>
        /// FctButton intial Left location.
        /// </summary>
        int fctButtonInitLeft = 35;
        /// <summary>
        /// FctButton intial top location.
        /// </summary>
        int fctButtonInitTop;
        /// <summary>
        /// FctButton intial width.
        /// </summary>
        int fctButtonInitWidth = 80;
        /// <summary>
        /// FctButton intial height.
        /// </summary>
        int fctButtonInitHeight = 22;


        /// <summary>
        /// descTextBox intial location.
        /// </summary>
        int descTextBoxInitLeft = 41;
        /// <summary>
        /// descTextBox intial location.
        /// </summary>
        int descTextBoxInitTop = 1;
        /// <summary>
        /// descTextBox intial width.
        /// </summary>
        int descTextBoxInitWidth = 70;
        /// <summary>
        /// descTextBox intial height.
        /// </summary>
        int descTextBoxInitHeight = 20;


        /// <summary>
        /// AnalogMeterPanel intial top left location.
        /// </summary>
        int analogMeterPanelInitLeft;
        /// <summary>
        /// AnalogMeterPanel intial top location.
        /// </summary>
        int analogMeterPanelInitTop = 24;
        /// <summary>
        /// AnalogMeterPanel intial width.
        /// </summary>
        int analogMeterPanelInitWidth = 115;
        /// <summary>
        /// AnalogMeterPanel intial height.
        /// </summary>
        int analogMeterPanelInitHeight = 54;


        /// <summary>
        /// DigitalDisplayLabel intial left location.
        /// </summary>
        int digitalDisplayLabelInitLeft;
        /// <summary>
        /// DigitalDisplayLabel intial location.
        /// </summary>
        int digitalDisplayLabelInitTop = 35;
        /// <summary>
        /// DigitalDisplayLabel intial width.
        /// </summary>
        int digitalDisplayLabelInitWidth = 115;
        /// <summary>
        /// DigitalDisplayLabel intial height.
        /// </summary>
        int digitalDisplayLabelInitHeight = 40;


        /// <summary>
        /// AnalogDisplayLabel intial left location.
        /// </summary>
        int analogDisplayLabelInitLeft = 27;
        /// <summary>
        /// AnalogDisplayLabel intial top location.
        /// </summary>
        int analogDisplayLabelInitTop = 67;
        /// <summary>
        /// AnalogDisplayLabel intial width.
        /// </summary>
        int analogDisplayLabelInitWidth = 60;
        /// <summary>
        /// AnalogDisplayLabel intial height.
        /// </summary>
        int analogDisplayLabelInitHeight = 19;


        /// <summary>
        /// ModeButton intial location.
        /// </summary>
        int modeButtonInitLeft;
        /// <summary>
        /// ModeButton intial location.
        /// </summary>
        int modeButtonInitTop = 89;
        /// <summary>
        /// ModeButton intial width.
        /// </summary>
        int modeButtonInitWidth = 45;
        /// <summary>
        /// ModeButton intial height.
        /// </summary>
        int modeButtonInitHeight = 22;


        /// <summary>
        /// UnitsButton intial left location.
        /// </summary>
        int unitsButtonInitLeft = 45;
        /// <summary>
        /// UnitsButton intial location.
        /// </summary>
        int unitsButtonInitTop = 89;
        /// <summary>
        /// UnitsButton intial width.
        /// </summary>
        int unitsButtonInitWidth = 70;
        /// <summary>
        /// UnitsButton intial height.
        /// </summary>
        int unitsButtonInitHeight = 22;
        #endregion

        #region Declare

        /// <summary>
        /// Fixed Initial width.
        /// </summary>
        const float wInit = 115f;
        /// <summary>
        /// Fixed Initial height.
        /// </summary>
        const float hInit = 115f;


        /// <summary>
        /// AnalogRange Members
        /// </summary>
        /// <see cref="AnalogRange"/>
        [ComVisibleAttribute(true)]
        public enum Range
        {
            [ComVisibleAttribute(true)]
            Zero_100,
            [ComVisibleAttribute(true)]
            Minus100_100
        };

        /// <summary>
        /// Initial Analog Meter range.
        /// </summary>
        /// <seealso cref="Range"/>
        /// <seealso cref="AnalogRange"/>
        Range analogRange;


        /// <summary>
        /// Initial value of the digital meter.
        /// </summary>
        double val;
        /// <summary>
        /// Initial value of the analog meter.
        /// </summary>
        double analogVal;


        /// <summary>
        /// Initial display field state.
        /// </summary>
        /// <seealso cref="DisplayState"/>
        DisplayState displayState = DisplayState.Normal;


        /// <summary>
        /// Initial unit mode.
        /// </summary>
        /// <seealso cref="Kilo"/>
        bool kilo = false;


        /// <summary>
        /// Initial clipping mode.
        /// </summary>
        /// <see cref="Clipping"/>
        bool clipping = false;
        
        /// <summary>
        /// Mouse drag rectangle.
        /// </summary>
        /// <see cref="OnControlMouseDown(object, MouseEventArgs)"/>
        /// <see cref="OnControlMouseMove(object, MouseEventArgs)"/>
        Rectangle dragBoxFromMouseDown;



        /// <summary>
        /// Set to true if the Meter type is METERING-EMS
        /// </summary>
        /// <see cref="IsMeteringEms"/>
        /// <seealso cref="LVMeterType"/>
        bool isMeteringEms = false;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the Meter is turned on or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if Meter is turned on, <c>false</c> otherwise.
        /// </value>
        bool active = true;
        /// <summary>
        /// Gets or sets the display type of the device (Analog or Digital).
        /// </summary>
        /// <seealso cref="DeviceType"/>
        DeviceType displayType = DeviceType.Digital;
        /// <summary>
        /// Gets or sets the type of the meter.
        /// </summary>
        /// <value>
        /// The type of the meter.
        /// </value>
        LVMeterType meterType;
        /// <summary>
        /// Gets or sets the precision of the meter.
        /// </summary>
        /// <value>
        /// The precision of the meter.
        /// </value>
        string precision = "#0.000";

        /// <summary>
        /// Gets or sets the Maximum value of the Digital meter.
        /// </summary>
        /// <value>
        /// The highest value of the Digital meter.
        /// </value>
        double digitalValMax = 9999d;
        /// <summary>
        /// Gets or sets the Minimum value of the digital meter.
        /// </summary>
        /// <value>
        /// The lowest value of the digital meter.
        /// </value>
        double digitalValMin = -9999d;

        /// <summary>
        /// Gets or sets whether the symbols of a Meter's function is editable.
        /// </summary>
        /// <value>
        /// <c>true</c> if Meter's symbols are editable, <c>false</c> if Meter's symbols
        /// cannot be changed.
        /// </value>
        /// <see cref="Description"/>
        bool isEditable = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Meter"/> class.
        /// </summary>
        public Meter()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the value shown by the analog needle.
        /// </summary>
        [ComVisibleAttribute(true)]
        public double AnalogValue
        {
            get { return analogVal; }
            set
            {
                if (InvokeRequired)
                {
                    // Re-enters this setter on the UI thread through reflection. The property is
                    // found by its name string, so renaming AnalogValue without changing the
                    // string makes GetProperty return null and the call throw.
                    Invoke(new SetAnalogValueThreadSafe(GetType().GetProperty("AnalogValue").SetValue), new object[] { this, value, null });
                    return;
                }
                // While the meter is off, new values are ignored and analogVal keeps its last
                // value.
                if (!Active)
                    return;

                // analogVal keeps the unclamped value; only the needle is held inside
                // ScaleMin..ScaleMax. Example: with ScaleMax 250, a value of 300 puts the needle
                // at 250 while AnalogValue reads back 300.
                analogVal = value;
                // In digital mode the value is stored but the needle is not moved.
                if (DisplayType == DeviceType.Analog)
                {
                    if (analogVal > analogMeterPanel.ScaleMax)
                        analogMeterPanel.Value = analogMeterPanel.ScaleMax;
                    else if (analogVal < analogMeterPanel.ScaleMin)
                        analogMeterPanel.Value = analogMeterPanel.ScaleMin;
                    else
                        analogMeterPanel.Value = analogVal;
                }
                LVThreadSafe.Refresh(this);
            }
        }

        /// <summary>
        /// Gets or sets the measured value of the meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public double Value
        {
            get { return val; }
            set
            {
                if (InvokeRequired)
                {
                    // Same reflection re-entry as AnalogValue. Here any exception from the
                    // marshalled call is caught and dropped, so the calling thread never sees it.
                    try
                    {
                        Invoke(new SetValueThreadSafe(GetType().GetProperty("Value").SetValue), new object[] { this, value, null });
                    }
                    catch
                    {
                    }
                    return;
                }
                // While the meter is off, val, both readouts and the display state stay frozen.
                if (!Active)
                    return;

                val = value;
                // In analog mode val itself is never clamped; only the label text and the needle
                // are pinned to the scale limit, and the state turns Exceeded. Example: ScaleMin
                // -250 and a value of -300 give the label "-250.000" with precision "#0.000",
                // while Value reads back -300.
                if (DisplayType == DeviceType.Analog)
                {
                    if (val > analogMeterPanel.ScaleMax)
                    {
                        DisplayState = DisplayState.Exceeded;
                        LVThreadSafe.SetText(analogDisplayLabel, analogMeterPanel.ScaleMax.ToString(precision));
                        analogMeterPanel.Value = analogMeterPanel.ScaleMax;
                    }
                    else if (val < analogMeterPanel.ScaleMin)
                    {
                        DisplayState = DisplayState.Exceeded;
                        LVThreadSafe.SetText(analogDisplayLabel, analogMeterPanel.ScaleMin.ToString(precision));
                        analogMeterPanel.Value = analogMeterPanel.ScaleMin;
                    }
                    else
                    {
                        // Inside the scale, Clipping mode shows yellow instead of lime.
                        DisplayState = clipping ? DisplayState.Clipping : DisplayState.Normal;
                        LVThreadSafe.SetText(analogDisplayLabel, val.ToString(precision));
                        analogMeterPanel.Value = val;
                    }
                }
                else
                {
                    // In digital mode with clipping on, the range checks are skipped: val is
                    // neither clamped nor flagged Exceeded.
                    if (clipping)
                    {
                        DisplayState = DisplayState.Clipping;
                    }
                    else if (val >= digitalValMax)
                    {
                        // The digital limits are inclusive, so a value equal to digitalValMax
                        // already counts as Exceeded. Unlike the analog branch, val itself is
                        // overwritten. Example: 12000 with the default max 9999 stores 9999 and
                        // shows "9999.000".
                        val = digitalValMax;
                        DisplayState = DisplayState.Exceeded;
                    }
                    else if (val <= digitalValMin)
                    {
                        val = digitalValMin;
                        DisplayState = DisplayState.Exceeded;
                    }
                    else
                    {
                        DisplayState = DisplayState.Normal;
                    }
                    // The analog label and needle are written even while hidden, and the needle
                    // gets val without the scale clamp.
                    LVThreadSafe.SetText(analogDisplayLabel, val.ToString(precision));
                    analogMeterPanel.Value = val;
                }
                // The digital label is written in both modes, with val as stored above.
                LVThreadSafe.SetText(digitalDisplayLabel, val.ToString(precision));
                LVThreadSafe.Refresh(this);
            }
        }

        /// <summary>
        /// Gets or sets the state of the display field.
        /// </summary>
        [ComVisibleAttribute(true)]
        public DisplayState DisplayState
        {
            get { return displayState; }
            set
            {
                // The state is not checked against the value. Callers can force any state, and it
                // holds until the next Value set recomputes it.
                displayState = value;
                UpdateDisplayColors();
                LVThreadSafe.Refresh(this);
            }
        }

        /// <summary>
        /// Gets or sets whether the units are shown with the kilo prefix.
        /// </summary>
        [ComVisibleAttribute(true)]
        public bool Kilo
        {
            get { return kilo; }
            set
            {
                // The prefix only changes the units text; Value is not scaled. Without Modes only
                // the flag is stored, and MeterType applies the prefix later.
                kilo = value;
                if (Modes != null)
                {
                    if (kilo)
                        LVThreadSafe.SetText(unitsButton, "k" + Modes.CurrentUnits.CurrentUnit);
                    else
                        LVThreadSafe.SetText(unitsButton, Modes.CurrentUnits.CurrentUnit);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public string MeterName
        {
            get { return LVThreadSafe.GetText(tagCheckBox); }
            set { LVThreadSafe.SetText(tagCheckBox, value); }
        }

        /// <summary>
        /// Gets or sets the function of the meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public string MeterFunction
        {
            get { return LVThreadSafe.GetText(fctButton); }
            set { LVThreadSafe.SetText(fctButton, value); }
        }

        /// <summary>
        /// Gets or sets the description of the meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public string Description
        {
            get { return LVThreadSafe.GetText(descTextBox); }
            set { LVThreadSafe.SetText(descTextBox, value); }
        }

        /// <summary>
        /// Gets the modes of the current function of the meter type.
        /// </summary>
        [ComVisibleAttribute(true)]
        public MeterMode Modes
        {
            get
            {
                // Null when there is no meter type or it has no current function. Every caller
                // except UpdateMode checks for this first.
                if (meterType != null && meterType.GetCurrentFunction() != null)
                    return meterType.GetCurrentFunction().Modes;
                return null;
            }
        }

        /// <summary>
        /// Gets or sets whether the Meter is turned on or not.
        /// </summary>
        [ComVisibleAttribute(true)]
        public bool Active
        {
            get { return active; }
            set
            {
                // The needle and the tag box's Checked state are written from Active, so after
                // this setter the box always mirrors the on/off state.
                active = value;
                if (active)
                {
                    analogMeterPanel.ShowNeedle = true;
                    tagCheckBox.Checked = true;
                }
                else
                {
                    analogMeterPanel.ShowNeedle = false;
                    tagCheckBox.Checked = false;
                }
                // Turning off paints both labels black on black; turning on restores the colours
                // of the current DisplayState.
                UpdateDisplayColors();
            }
        }

        /// <summary>
        /// Gets or sets the display type of the device (Analog or Digital).
        /// </summary>
        [ComVisibleAttribute(true)]
        public DeviceType DisplayType
        {
            get { return displayType; }
            set
            {
                // Only visibility and enabling change here. Modes.CurrentType, the mode and units
                // text and the readout are refreshed by the click handlers, not by this setter.
                displayType = value;
                if (displayType == DeviceType.Analog)
                {
                    LVThreadSafe.SetVisible(analogDisplayLabel, true);
                    LVThreadSafe.SetEnable(analogDisplayLabel, true);
                    LVThreadSafe.SetVisible(analogMeterPanel, true);
                    LVThreadSafe.SetEnable(analogMeterPanel, true);
                    LVThreadSafe.SetVisible(digitalDisplayLabel, false);
                    LVThreadSafe.SetEnable(digitalDisplayLabel, false);
                    // In the METERING-EMS layout the description sits at top 23 across the full
                    // width, over the analog panel at top 24. It is therefore hidden while the
                    // analog view shows.
                    if (isMeteringEms)
                        LVThreadSafe.SetVisible(descTextBox, false);
                }
                else
                {
                    LVThreadSafe.SetVisible(analogDisplayLabel, false);
                    LVThreadSafe.SetEnable(analogDisplayLabel, false);
                    LVThreadSafe.SetVisible(analogMeterPanel, false);
                    LVThreadSafe.SetEnable(analogMeterPanel, false);
                    LVThreadSafe.SetVisible(digitalDisplayLabel, true);
                    LVThreadSafe.SetEnable(digitalDisplayLabel, true);
                    if (isMeteringEms)
                        LVThreadSafe.SetVisible(descTextBox, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the range of the analog meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public Range AnalogRange
        {
            get { return analogRange; }
            set
            {
                analogRange = value;
                // Zero_100 pins both Min and ScaleMin to 0. Minus100_100 mirrors the current
                // scale. Example: CurrentScale 250 gives ScaleMin -250 and ScaleMax 250.
                if (analogRange == Range.Zero_100)
                {
                    analogMeterPanel.ShowCeterTag = false;
                    analogMeterPanel.Min = 0d;
                    analogMeterPanel.ScaleMin = 0d;
                }
                else
                {
                    analogMeterPanel.ShowCeterTag = true;
                    analogMeterPanel.Min = -100d;
                    // Without Modes, ScaleMin keeps its earlier value when switching to
                    // Minus100_100, and ScaleMax is left unchanged.
                    if (Modes != null)
                        analogMeterPanel.ScaleMin = -Modes.CurrentUnits.CurrentScale;
                }
                if (Modes != null)
                    analogMeterPanel.ScaleMax = Modes.CurrentUnits.CurrentScale;
            }
        }

        /// <summary>
        /// Gets or sets the precision of the meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public string Precision
        {
            get { return precision; }
            // A .NET numeric format string passed to double.ToString. It takes effect on the next
            // Value set. Example: "#0.000" renders 3.14159 as "3.142".
            set { precision = value; }
        }

        /// <summary>
        /// Gets or sets the clipping mode.
        /// </summary>
        [ComVisibleAttribute(true)]
        public bool Clipping
        {
            get { return clipping; }
            // Read only on the next Value set; the current state and colours do not change here.
            set { clipping = value; }
        }

        /// <summary>
        /// Gets or sets the Maximum value of the Digital meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public double DigitalValMax
        {
            get { return digitalValMax; }
            // Used only by the digital branch of Value and only on the next set. The limit is
            // inclusive.
            set { digitalValMax = value; }
        }

        /// <summary>
        /// Gets or sets the Minimum value of the digital meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public double DigitalValMin
        {
            get { return digitalValMin; }
            set { digitalValMin = value; }
        }

        /// <summary>
        /// Gets or sets whether the description of the meter is editable.
        /// </summary>
        [ComVisibleAttribute(true)]
        public bool IsEditable
        {
            get { return isEditable; }
            // Checked on mouse down in the description box and again when the box loses focus.
            set { isEditable = value; }
        }

        /// <summary>
        /// Gets or sets whether the Meter type is METERING-EMS.
        /// </summary>
        [ComVisibleAttribute(true)]
        public bool IsMeteringEms
        {
            get { return isMeteringEms; }
            set
            {
                // The Init fields changed here are the base layout ResizeMeter scales from, so the
                // resize call applies the switch at the current size. fctButton is shown or hidden
                // directly, so this setter must run on the UI thread.
                isMeteringEms = value;
                if (isMeteringEms)
                {
                    tagCheckBoxInitWidth = 35;
                    fctButton.Visible = true;
                    descTextBoxInitLeft = 0;
                    descTextBoxInitTop = 23;
                    descTextBoxInitWidth = 115;
                    digitalDisplayLabelInitTop = 47;
                }
                else
                {
                    tagCheckBoxInitWidth = 43;
                    fctButton.Visible = false;
                    descTextBoxInitLeft = 41;
                    descTextBoxInitTop = 1;
                    descTextBoxInitWidth = 70;
                    digitalDisplayLabelInitTop = 35;
                }
                ResizeMeter(Width, Height);
            }
        }

        /// <summary>
        /// Gets or sets the type of the meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public LVMeterType MeterType
        {
            get { return meterType; }
            set
            {
                meterType = value;
                if (Modes != null)
                {
                    // CurrentType is set first so that the mode, units and scale read below follow
                    // the current display type.
                    Modes.CurrentType = DisplayType;
                    LVThreadSafe.SetText(modeButton, Modes.CurrentMode);
                    // The kilo prefix is added here and in Kilo; the click handlers and UpdateMode
                    // write the units without it.
                    if (kilo)
                        LVThreadSafe.SetText(unitsButton, "k" + Modes.CurrentUnits.CurrentUnit);
                    else
                        LVThreadSafe.SetText(unitsButton, Modes.CurrentUnits.CurrentUnit);
                    analogMeterPanel.ScaleMax = Modes.CurrentUnits.CurrentScale;
                    // In Zero_100 the ScaleMin of 0 set by AnalogRange is kept.
                    if (analogRange == Range.Minus100_100)
                        analogMeterPanel.ScaleMin = -Modes.CurrentUnits.CurrentScale;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Enables or disables the meter's controls; a disabled meter is turned off.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void EnableMeter(bool enable)
        {
            LVThreadSafe.SetEnable(tagCheckBox, enable);
            LVThreadSafe.SetEnable(modeButton, enable);
            LVThreadSafe.SetEnable(unitsButton, enable);
            LVThreadSafe.SetEnable(descTextBox, enable);
            // Disabling also turns the meter off. Enabling does not turn it back on; Active must
            // be set separately.
            if (!enable)
                Active = false;
        }

        /// <summary>
        /// Enables or disables the mode button.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void EnableMode(bool enable)
        {
            LVThreadSafe.SetEnable(modeButton, enable);
        }

        /// <summary>
        /// Updates the mode, units and scale from the current mode.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void UpdateMode()
        {
            // Assumes Modes is not null, as its callers check first. Text is set directly, so call
            // only from the UI thread.
            modeButton.Text = Modes.CurrentMode;
            unitsButton.Text = Modes.CurrentUnits.CurrentUnit;
            analogMeterPanel.ScaleMax = Modes.CurrentUnits.CurrentScale;
            if (analogRange == Range.Minus100_100)
                analogMeterPanel.ScaleMin = -Modes.CurrentUnits.CurrentScale;
        }

        /// <summary>
        /// Shows or hides the symbols of the analog meter.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void ShowSymbols(bool show)
        {
            analogMeterPanel.ShowSymbols = show;
        }
        #endregion

        #region Event Handlers
        private void OnAnalogMeterClick(object sender, EventArgs e)
        {
            // The cast relies on mouse clicks arriving as MouseEventArgs. A right click is only
            // reported and does not toggle the range.
            MouseEventArgs mouseArgs = (MouseEventArgs)e;
            if (mouseArgs.Button == MouseButtons.Right)
            {
                if (MeterRightClick != null)
                    MeterRightClick(sender, mouseArgs);
                return;
            }

            // A left click toggles between the two ranges. Listeners learn which control changed
            // through ButtonType.
            if (AnalogRange == Range.Minus100_100)
                AnalogRange = Range.Zero_100;
            else
                AnalogRange = Range.Minus100_100;

            if (MeterSettingChanged != null)
            {
                MeterEventArgs args = new MeterEventArgs();
                args.ButtonType = ButtonTypeEnum.AnalogDisplay;
                MeterSettingChanged(this, args);
            }
        }

        private void OnAnalogDisplayClick(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = (MouseEventArgs)e;
            if (mouseArgs.Button == MouseButtons.Right)
            {
                if (MeterRightClick != null)
                    MeterRightClick(sender, mouseArgs);
                return;
            }

            // Clicking the visible readout swaps between analog and digital; the hidden one is
            // disabled and gets no clicks.
            DisplayType = DisplayType == DeviceType.Analog ? DeviceType.Digital : DeviceType.Analog;

            if (Modes != null)
            {
                Modes.CurrentType = DisplayType;
                LVThreadSafe.SetText(modeButton, Modes.CurrentMode);
                LVThreadSafe.SetText(unitsButton, Modes.CurrentUnits.CurrentUnit);
            }

            // No ButtonType is set here, so listeners receive the default of MeterEventArgs.
            if (MeterSettingChanged != null)
                MeterSettingChanged(this, new MeterEventArgs());
        }

        private void OnDigitalDisplayClick(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = (MouseEventArgs)e;
            if (mouseArgs.Button == MouseButtons.Right)
            {
                if (MeterRightClick != null)
                    MeterRightClick(sender, mouseArgs);
                return;
            }

            DisplayType = DisplayType == DeviceType.Analog ? DeviceType.Digital : DeviceType.Analog;

            if (Modes != null)
            {
                Modes.CurrentType = DisplayType;
                LVThreadSafe.SetText(modeButton, Modes.CurrentMode);
                LVThreadSafe.SetText(unitsButton, Modes.CurrentUnits.CurrentUnit);
                analogMeterPanel.ScaleMax = Modes.CurrentUnits.CurrentScale;
                if (analogRange == Range.Minus100_100)
                    analogMeterPanel.ScaleMin = -Modes.CurrentUnits.CurrentScale;
                if (Active)
                    Value = Value;
            }

            if (MeterSettingChanged != null)
                MeterSettingChanged(this, new MeterEventArgs());
        }

        private void OnTagClick(object sender, EventArgs e)
        {
            // The setter then writes Checked to match, whatever the check box did on its own
            // click.
            Active = !Active;
            if (MeterSettingChanged != null)
            {
                MeterEventArgs args = new MeterEventArgs();
                args.ButtonType = ButtonTypeEnum.OnOff;
                MeterSettingChanged(this, args);
            }
        }

        private void OnFunctionClick(object sender, EventArgs e)
        {
            if (MeterSettingChanged != null)
            {
                MeterEventArgs args = new MeterEventArgs();
                args.ButtonType = ButtonTypeEnum.Function;
                MeterSettingChanged(this, args);
            }
        }

        private void OnModeClick(object sender, EventArgs e)
        {
            if (Modes == null)
                return;

            // Unless DoubleModeSwitch is -1, the click advances it instead of CurrentModeIndex.
            if (Modes.DoubleModeSwitch != -1)
                Modes.DoubleModeSwitch++;
            else
                Modes.CurrentModeIndex++;

            UpdateMode();

            if (MeterSettingChanged != null)
            {
                MeterEventArgs args = new MeterEventArgs();
                args.ButtonType = ButtonTypeEnum.Mode;
                MeterSettingChanged(this, args);
            }
        }

        private void OnUnitClick(object sender, EventArgs e)
        {
            if (Modes == null || Modes.CurrentUnits == null)
                return;

            // CurrentUnits is read again after the index moves, so the text and scale below come
            // from the new unit.
            Modes.CurrentUnits.CurrentUnitIndex++;
            LVThreadSafe.SetText(unitsButton, Modes.CurrentUnits.CurrentUnit);
            analogMeterPanel.ScaleMax = Modes.CurrentUnits.CurrentScale;
            if (analogRange == Range.Minus100_100)
                analogMeterPanel.ScaleMin = -Modes.CurrentUnits.CurrentScale;
            if (Active)
                Value = Value;

            if (MeterSettingChanged != null)
                MeterSettingChanged(this, new MeterEventArgs());
        }

        private void OnDescMouseDown(object sender, MouseEventArgs e)
        {
            // A click enters edit mode by clearing ReadOnly. Enter or leaving the box sets it
            // back.
            if (isEditable)
                descTextBox.ReadOnly = false;
        }

        private void OnDescFocusLeave(object sender, EventArgs e)
        {
            if (!isEditable)
                return;

            // ReadOnly is restored before focus moves. The text is then committed through
            // Description before listeners are told.
            descTextBox.ReadOnly = true;
            tagCheckBox.Focus();
            Description = descTextBox.Text;

            if (MeterSettingChanged != null)
                MeterSettingChanged(this, new MeterEventArgs());
        }

        private void OnDescKeyDown(object sender, KeyEventArgs e)
        {
            // Return only moves focus away. The commit and the event come from the Leave handler
            // that this focus change raises.
            if (e.KeyCode == Keys.Return)
            {
                descTextBox.ReadOnly = true;
                tagCheckBox.Focus();
            }
        }

        private void OnControlDragDrop(object sender, DragEventArgs e)
        {
            // Children forward drag events to the meter's own handlers, so a drop on any child
            // acts as a drop on the whole meter.
            OnDragDrop(e);
        }

        private void OnControlDragLeave(object sender, EventArgs e)
        {
            OnDragLeave(e);
        }

        private void OnControlDragOver(object sender, DragEventArgs e)
        {
            OnDragOver(e);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // A right-button release on the tag box or units button is reported with the child as
            // sender, not the meter.
            if (e.Button == MouseButtons.Right && MeterRightClick != null)
                MeterRightClick(sender, e);
        }

        private void OnModeMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && MeterRightClick != null)
                MeterRightClick(sender, e);
        }

        private void OnClick(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = (MouseEventArgs)e;
            if (mouseArgs.Button == MouseButtons.Right && MeterRightClick != null)
                MeterRightClick(sender, mouseArgs);
        }

        private void OnControlMouseDown(object sender, MouseEventArgs e)
        {
            Size dragSize = SystemInformation.DragSize;
            // A box of the system drag size centred on the press point, in the child's client
            // coordinates.
            dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
        }

        private void OnControlMouseMove(object sender, MouseEventArgs e)
        {
            // Only a left drag leaving that box counts. It is passed on as the meter's own
            // MouseDown, so outside handlers can start a drag from any child; the coordinates stay
            // relative to the child.
            if (e.Button == MouseButtons.Left
                && dragBoxFromMouseDown != Rectangle.Empty
                && !dragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                OnMouseDown(e);
            }
        }

        private void OnResize(object sender, EventArgs e)
        {
            // Width and Height are compared with the 115 by 115 base layout to give the scale
            // factors.
            float w = Width;
            float h = Height;
            ResizeMeter(w, h);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Scales the location, size and font of every control to the given size.
        /// </summary>
        private void ResizeMeter(float w, float h)
        {
            // Each bound is its Init value times current size over 115, truncated to int. Example:
            // width 230 makes tagCheckBox 43 * 230 / 115 = 86 wide. The Init values, not the
            // designer bounds, are the base, so the designer layout lasts only until the first
            // resize.
            tagCheckBox.Left = (int)(tagCheckBoxInitLeft * w / wInit);
            fctButton.Left = (int)(fctButtonInitLeft * w / wInit);
            descTextBox.Left = (int)(descTextBoxInitLeft * w / wInit);
            analogMeterPanel.Left = (int)(analogMeterPanelInitLeft * w / wInit);
            // The +1 and the -2 and -4 are fixed pixel offsets that are not scaled. Example: at
            // width 115 the digital label sits at left 1 and is 111 wide.
            digitalDisplayLabel.Left = (int)(digitalDisplayLabelInitLeft * w / wInit + 1f);
            analogDisplayLabel.Left = (int)(analogDisplayLabelInitLeft * w / wInit);
            modeButton.Left = (int)(modeButtonInitLeft * w / wInit);
            unitsButton.Left = (int)(unitsButtonInitLeft * w / wInit);

            tagCheckBox.Top = (int)(tagCheckBoxInitTop * h / hInit);
            fctButton.Top = (int)(fctButtonInitTop * h / hInit);
            descTextBox.Top = (int)(descTextBoxInitTop * h / hInit);
            analogMeterPanel.Top = (int)(analogMeterPanelInitTop * h / hInit);
            digitalDisplayLabel.Top = (int)(digitalDisplayLabelInitTop * h / hInit);
            analogDisplayLabel.Top = (int)(analogDisplayLabelInitTop * h / hInit);
            modeButton.Top = (int)(modeButtonInitTop * h / hInit);
            unitsButton.Top = (int)(unitsButtonInitTop * h / hInit);

            tagCheckBox.Width = (int)(tagCheckBoxInitWidth * w / wInit);
            fctButton.Width = (int)(fctButtonInitWidth * w / wInit - 2f);
            descTextBox.Width = (int)(descTextBoxInitWidth * w / wInit);
            analogMeterPanel.Width = (int)(analogMeterPanelInitWidth * w / wInit - 2f);
            digitalDisplayLabel.Width = (int)(digitalDisplayLabelInitWidth * w / wInit - 4f);
            analogDisplayLabel.Width = (int)(analogDisplayLabelInitWidth * w / wInit);
            modeButton.Width = (int)(modeButtonInitWidth * w / wInit);
            unitsButton.Width = (int)(unitsButtonInitWidth * w / wInit - 2f);

            tagCheckBox.Height = (int)(tagCheckBoxInitHeight * h / hInit);
            fctButton.Height = (int)(fctButtonInitHeight * h / hInit);
            descTextBox.Height = (int)(descTextBoxInitHeight * h / hInit);
            analogMeterPanel.Height = (int)(analogMeterPanelInitHeight * h / hInit);
            digitalDisplayLabel.Height = (int)(digitalDisplayLabelInitHeight * h / hInit);
            analogDisplayLabel.Height = (int)(analogDisplayLabelInitHeight * h / hInit);
            modeButton.Height = (int)(modeButtonInitHeight * h / hInit);
            unitsButton.Height = (int)(unitsButtonInitHeight * h / hInit);

            // Fonts are rescaled only at heights of 115 or more. Below that they keep the last
            // size set, so shrinking after enlarging leaves the larger font. Example: height 230
            // gives the digital label 20.25 * 2 = 40.5 pt.
            if (h >= hInit)
            {
                tagCheckBox.Font = new Font(tagCheckBox.Font.FontFamily, 8.25f * h / hInit);
                fctButton.Font = new Font(fctButton.Font.FontFamily, 8.25f * h / hInit);
                descTextBox.Font = new Font(descTextBox.Font.FontFamily, 8.25f * h / hInit);
                analogMeterPanel.Font = new Font(analogMeterPanel.Font.FontFamily, 7f * h / hInit);
                digitalDisplayLabel.Font = new Font(digitalDisplayLabel.Font.FontFamily, 20.25f * h / hInit);
                analogDisplayLabel.Font = new Font(analogDisplayLabel.Font.FontFamily, 12f * h / hInit);
                modeButton.Font = new Font(modeButton.Font.FontFamily, 8.25f * h / hInit);
                unitsButton.Font = new Font(unitsButton.Font.FontFamily, 8.25f * h / hInit);
            }
        }

        /// <summary>
        /// Colors the display labels from the active and display states.
        /// </summary>
        private void UpdateDisplayColors()
        {
            // Black on black hides both readouts while the meter is off.
            if (!active)
            {
                LVThreadSafe.SetForeColor(analogDisplayLabel, Color.Black);
                LVThreadSafe.SetBackColor(analogDisplayLabel, Color.Black);
                LVThreadSafe.SetForeColor(digitalDisplayLabel, Color.Black);
                LVThreadSafe.SetBackColor(digitalDisplayLabel, Color.Black);
                return;
            }

            // Normal is lime, Clipping yellow and every other state red, always on a green
            // background.
            Color foreColor;
            if (displayState == DisplayState.Normal)
                foreColor = Color.Lime;
            else if (displayState == DisplayState.Clipping)
                foreColor = Color.Yellow;
            else
                foreColor = Color.Red;

            LVThreadSafe.SetForeColor(analogDisplayLabel, foreColor);
            LVThreadSafe.SetForeColor(digitalDisplayLabel, foreColor);
            LVThreadSafe.SetBackColor(analogDisplayLabel, Color.Green);
            LVThreadSafe.SetBackColor(digitalDisplayLabel, Color.Green);
        }
        #endregion

        #region DELEGATES
        /// <summary>
        /// Both delegates match the PropertyInfo.SetValue(object, object, object[]) signature. This
        /// lets the setters marshal themselves to the UI thread by calling SetValue on this
        /// instance with a null index.
        /// </summary>
        delegate void SetAnalogValueThreadSafe(object obj, object value, object[] index);
        delegate void SetValueThreadSafe(object obj, object value, object[] index);
        #endregion
    }
}
