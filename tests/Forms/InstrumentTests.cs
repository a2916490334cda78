/*
 * Drives the instrument controls (meter, synchroscope, knob, LED and gauge) the way a user and the
 * window system would, then checks their properties, raised events and rendered pixels. Ui holds
 * the shared steps: Show puts controls on a visible form so handles and layout exist, Raise
 * invokes protected On... handlers by reflection, Find looks children up by name, and Snap paints
 * a control into a bitmap. TestUnits, TestModes and TestFunctions build a one-function voltmeter
 * with AC and DC modes, which the meter test steps through. Each test disposes its form once its
 * checks have passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;
using Xunit;

namespace RaltaLia.Tests.Forms
{
    internal static class Ui
    {
        /// <summary>Shows the controls on a form, as a host window does.</summary>
        public static Form Show(params Control[] controls)
        {
            // The 600 by 450 client area is larger than every control placed on it here, the 480
            // by 380 synchroscope being the biggest.
            Form form = new Form { ClientSize = new Size(600, 450) };
            form.Controls.AddRange(controls);
            form.Show();
            // Show creates the handles, and DoEvents then handles the queued layout and paint
            // messages before the caller reads sizes or pixels.
            Application.DoEvents();
            return form;
        }

        /// <summary>Raises a control's event the way the window system does (OnClick, OnMouseDown...).</summary>
        public static void Raise(Control c, string method, EventArgs e)
        {
            // The lookup searches only Control's own non-public instance methods, so the name must
            // match exactly one of them or the call fails. Invoke still dispatches virtually, so a
            // derived control's override runs with e.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        public static Control Find(Control parent, string name)
        {
            // Searches every descendant and takes the first match; a name with no match throws
            // IndexOutOfRangeException.
            return parent.Controls.Find(name, true)[0];
        }

        public static Bitmap Snap(Control c)
        {
            Bitmap b = new Bitmap(c.Width, c.Height);
            // DrawToBitmap paints the control and its children at their current size. The caller
            // owns the returned bitmap.
            c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
            return b;
        }

        public static MouseEventArgs Mouse(MouseButtons button, int x = 0, int y = 0)
        {
            // One click and no wheel delta; x and y are client coordinates of the control that
            // receives the event.
            return new MouseEventArgs(button, 1, x, y, 0);
        }
    }

    /// <summary>A meter's units: scale:name:A|D[:base].</summary>
    internal class TestUnits : MeterUnits
    {
        public TestUnits(params string[] units)
        {
            foreach (string u in units)
            {
                // For "100:V:A:base" this gives scale "100", name "V", analog, and base set. Any
                // fourth field counts as base whatever it says, and an entry with fewer than three
                // fields throws IndexOutOfRangeException.
                string[] p = u.Split(':');
                AddUnit(p[0], p[1], p[2] == "A" ? DeviceType.Analog : DeviceType.Digital, p.Length > 3);
            }
        }

        /// <summary>
        /// Returns the value unchanged in every direction, so any conversion the meter asks for
        /// keeps the number the test set, which the needle check relies on.
        /// </summary>
        public override double Convert(double val, int unitFrom, int unitTo) { return val; }
    }

    internal class TestModes : MeterMode
    {
        public TestModes() { InitMode(); }

        protected override void InitMode()
        {
            // AC offers an analog base of 100 V, a digital base of 10 V and a second digital unit
            // of 1000 V. The unit steps in the meter test move among these.
            AddMode("AC", new TestUnits("100:V:A:base", "10:V:D:base", "1000:V:D"), true);
            AddMode("DC", new TestUnits("100:A:A:base", ":A:D:base"), false);
        }
    }

    internal class TestFunctions : LVMeterFunction
    {
        public TestFunctions()
        {
            AddFunction("Voltage", new TestModes());
            // Selects Voltage, the only function added.
            CurrentFunctionIndex = 0;
        }
    }

    [Collection("Forms")]
    public class InstrumentTests
    {
        [Fact]
        public void MeterShowsItsValueAndStepsThroughItsMeterType()
        {
            Meter meter = new Meter { Size = new Size(115, 115) };
            Form form = Ui.Show(meter);
            // The meter type is set after the form is shown. The handler added next records only
            // the changes made by the steps below.
            meter.MeterType = new LVMeterType("Voltmeter", 0, new TestFunctions());
            List<ButtonTypeEnum> changes = new List<ButtonTypeEnum>();
            meter.MeterSettingChanged += (s, e) => changes.Add(e.ButtonType);
            Control mode = Ui.Find(meter, "modeButton"), units = Ui.Find(meter, "unitsButton");
            Assert.Equal("AC", mode.Text);
            // The meter starts on AC in digital view, showing AC's digital base unit, 10 V.
            Assert.Equal("10 V", units.Text);

            meter.Value = 12.5;
            // The expected text uses the same pattern and the current culture, so the check holds
            // whatever decimal separator the machine uses.
            Assert.Equal(12.5.ToString("#0.000"), Ui.Find(meter, "digitalDisplayLabel").Text);

            // Digital, then analog (its own base unit and the needle), then digital again.
            Ui.Raise(Ui.Find(meter, "digitalDisplayLabel"), "OnClick", Ui.Mouse(MouseButtons.Left));
            // Switching to analog selects AC's analog base unit, 100 V.
            Assert.Equal("100 V", units.Text);
            meter.ShowSymbols(true);
            meter.Value = 40;
            AnalogMeterPanel needle = (AnalogMeterPanel)Ui.Find(meter, "analogMeterPanel");
            Assert.True(needle.Visible);
            // The needle reads exactly the meter value because TestUnits converts nothing.
            Assert.Equal(40, needle.Value);
            // The bitmap is discarded. The call only makes the analog view with symbols paint
            // once, which must not throw.
            Ui.Snap(meter);
            Ui.Raise(Ui.Find(meter, "analogDisplayLabel"), "OnClick", Ui.Mouse(MouseButtons.Left));
            // Back in digital view, the units return to the digital base, 10 V.
            Assert.Equal("10 V", units.Text);

            Ui.Raise(units, "OnClick", EventArgs.Empty);
            // A units click moves to the next digital unit, 1000 V, passing over the analog 100 V.
            Assert.Equal("1000 V", units.Text);
            Ui.Raise(mode, "OnClick", EventArgs.Empty);
            Assert.Equal("DC", mode.Text);
            // Changing mode resets the units to DC's digital base entry, whose text is A.
            Assert.Equal("A", units.Text);
            Ui.Raise(Ui.Find(meter, "fctButton"), "OnClick", EventArgs.Empty);
            Ui.Raise(Ui.Find(meter, "tagCheckBox"), "OnClick", EventArgs.Empty);
            // After the function button and the tag check box, the meter reports itself inactive.
            Assert.False(meter.Active);
            // There are six recorded events. The two view switches and the units click report
            // None, then Mode, Function and OnOff follow the last three clicks in order.
            Assert.Equal("None,None,None,Mode,Function,OnOff", string.Join(",", changes));
            form.Dispose();
        }

        [Fact]
        public void SynchroscopeDrawsItsDialAndPointer()
        {
            LVSynchroMeter synchro = new LVSynchroMeter { Size = new Size(480, 380) };
            Form form = Ui.Show(synchro);
            // Values 0..360 span the dial from -180 to 180 degrees; 90 points to the right.
            synchro.Value = 90;
            Bitmap b = Ui.Snap(synchro);
            // The centre is half of the control's 480 by 380 size.
            Point centre = new Point(240, 190);
            // Sixty pixels right of centre the pointer is black. The same distance to the left and
            // below shows the dial's 230 grey, so the pointer lies on neither of those rays.
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), b.GetPixel(centre.X + 60, centre.Y));
            Assert.Equal(Color.FromArgb(255, 230, 230, 230), b.GetPixel(centre.X - 60, centre.Y));
            Assert.Equal(Color.FromArgb(255, 230, 230, 230), b.GetPixel(centre.X, centre.Y + 60));
            form.Dispose();
        }

        [Fact]
        public void KnobTurnsByDragWheelAndArrows()
        {
            LVKnobBtn knob = new LVKnobBtn { Size = new Size(120, 140) };
            Form form = Ui.Show(knob);
            List<float> values = new List<float>();
            // Each ValueChanged event adds its value, so the list ends up with one entry per
            // change, in order.
            knob.ValueChanged += e => values.Add(e.Value);
            knob.Value = 50;
            // The knob's private centre point, read by reflection, so the pointer positions below
            // are placed relative to where the knob is drawn.
            Point c = (Point)typeof(LVKnobBtn).GetField("knobMiddle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(knob);

            // Angles 30..330 cover 0..100: a quarter turn with the button held adds 30.
            Ui.Raise(knob, "OnMouseMove", Ui.Mouse(MouseButtons.None, c.X + 20, c.Y));
            // The press is 20 pixels right of centre and the release 20 pixels below it. 90
            // degrees is 0.3 of the 300-degree range, so 50 moves to 80.
            Ui.Raise(knob, "OnMouseDown", Ui.Mouse(MouseButtons.Left, c.X + 20, c.Y));
            Ui.Raise(knob, "OnMouseMove", Ui.Mouse(MouseButtons.Left, c.X, c.Y + 20));
            Ui.Raise(knob, "OnMouseUp", Ui.Mouse(MouseButtons.Left, c.X, c.Y + 20));
            // Compared to three decimal places, as the value comes from angle arithmetic.
            Assert.Equal(80, knob.Value, 3);

            // One wheel notch and the arrow buttons move by the fine step of 5.
            Message wheel = Message.Create(knob.Handle, 0x020A, (IntPtr)(120 << 16), IntPtr.Zero);
            // WndProc is protected, so the message is handed by reflection straight to the knob's
            // own handler: 80 plus 5 gives 85.
            typeof(LVKnobBtn).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(knob, new object[] { wheel });
            Assert.Equal(85, knob.Value, 3);
            Ui.Raise(Ui.Find(knob, "leftButton"), "OnClick", EventArgs.Empty);
            Ui.Raise(Ui.Find(knob, "leftButton"), "OnClick", EventArgs.Empty);
            // Two left-arrow clicks each take off 5: 85, then 80, then 75.
            Assert.Equal(75, knob.Value, 3);
            // The drag reported only its end value, and each later step reported one event. Values
            // are rounded to three places before comparing.
            Assert.Equal(new float[] { 50, 80, 85, 80, 75 }, values.ConvertAll(v => (float)Math.Round(v, 3)));
            form.Dispose();
        }

        [Fact]
        public void LedLightsAndGaugeShowsItsBands()
        {
            // Two LEDs 30 pixels apart; only the first is lit and labelled.
            Led on = new Led { Location = new Point(0, 0) }, off = new Led { Location = new Point(0, 30) };
            LVGaugeControl gauge = new LVGaugeControl { Location = new Point(100, 0), Size = new Size(40, 200) };
            Form form = Ui.Show(on, off, gauge);
            on.LightedLED = true;
            on.TextLED = "Power";
            // With its text, the lit LED is wider than it is tall.
            Assert.True(on.Width > on.Height);
            // Samples each LED at three eighths of its height on both axes. With integer division,
            // a height of 20 gives the point (7, 7).
            Color lit = Ui.Snap(on).GetPixel(on.Height * 3 / 8, on.Height * 3 / 8), dark = Ui.Snap(off).GetPixel(off.Height * 3 / 8, off.Height * 3 / 8);
            // The message shows both colours when the check fails.
            Assert.True(lit.G > 200 && dark.G < 100, lit + " " + dark);

            // Proportions summing to 50 are refused. Assert.Throws needs exactly Exception, not a
            // subclass of it.
            Assert.Throws<Exception>(() => gauge.ColorProportions = new ArrayList { new ColorProportion { Proportion = 50, Color = Color.Red } });
            // 70 and 30 add up to 100, so this list is accepted.
            gauge.ColorProportions = new ArrayList { new ColorProportion { Proportion = 70, Color = Color.Lime }, new ColorProportion { Proportion = 30, Color = Color.Red } };
            gauge.MaxLevel = 10;
            // Level 5 of 10 fills the lower half of the 200-pixel height, up to about y 100.
            gauge.Level = 5;
            // Filled from the bottom up to half: all green, the red band is above the level.
            Bitmap b = Ui.Snap(gauge);
            // y 190 and y 110 lie below the fill line and show pure lime (0, 255, 0). y 60 lies
            // above it and must not.
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), b.GetPixel(20, 190));
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), b.GetPixel(20, 110));
            Assert.NotEqual(Color.FromArgb(255, 0, 255, 0), b.GetPixel(20, 60));
            form.Dispose();
        }
    }
}
