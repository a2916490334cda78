/*
 * Checks the chart items of the forms library by drawing them to bitmaps and looking for their
 * colours where their own axis conversions place the data. Pixels.Draw renders one item alone at a
 * given window size, and Pixels.Near searches a 5x5 neighbourhood with a colour tolerance, so
 * anti-aliasing and rounding by a pixel or two do not fail a test. Panel builds the shared setup
 * of a linear x axis, a log y axis and a grid in a 440x324 panel; the panel tests add a curve to
 * it and print it. The collection attribute keeps these tests from running in parallel.
 */
using System;
using System.Drawing;
using RaltaLia.Windows.Forms;
using Xunit;

namespace RaltaLia.Tests.Forms
{
    /// <summary>Window tests share the one X display and LVLanguage's static state: run them one at a time.</summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection { }

    internal static class Pixels
    {
        /// <summary>Draws an item alone on a white bitmap of its window size.</summary>
        public static Bitmap Draw(LVGraphicDrawable item, int width, int height)
        {
            Bitmap b = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                // WindowSize is set before Draw, so the item lays itself out at this bitmap's
                // size.
                item.WindowSize = new Size(width, height);
                item.Draw(g);
            }
            return b;
        }

        /// <summary>True when a pixel within two of (x, y) has about the given colour.</summary>
        public static bool Near(Bitmap b, int x, int y, Color c)
        {
            for (int i = x - 2; i <= x + 2; i++)
                for (int j = y - 2; j <= y + 2; j++)
                {
                    // Cells off the bitmap are skipped, so probes near a border do not throw.
                    if (i < 0 || j < 0 || i >= b.Width || j >= b.Height) continue;
                    Color p = b.GetPixel(i, j);
                    // Each channel must be within 59 of the target: (200, 40, 40) counts as red,
                    // and any pixel with all channels below 60 counts as black.
                    if (Math.Abs(p.R - c.R) < 60 && Math.Abs(p.G - c.G) < 60 && Math.Abs(p.B - c.B) < 60) return true;
                }
            return false;
        }
    }

    [Collection("Forms")]
    public class ChartTests
    {
        // 440x324 gives west/east panels of 40, north/south of 24 and a 360x276 main panel.
        private static LVGraphicPanel Panel(out LVGraphicLinAxis x, out LVGraphicLogAxis y)
        {
            // The axes go in the south and west panels; the grid, and any curve a test adds, go in
            // the middle one.
            LVGraphicPanel panel = new LVGraphicPanel();
            panel.Size = new Size(440, 324);
            x = new LVGraphicLinAxis { Orientation = Orientation.South, Min = 0, Max = 100, Spacing = 10 };
            // The log axis's Min and Max are powers of ten, so 0..3 spans 1 to 1000, and values
            // like 100 fall inside it.
            y = new LVGraphicLogAxis { Orientation = Orientation.West, Min = 0, Max = 3, Spacing = 1 };
            panel.AddDrawableToPanel(x, Orientation.South);
            panel.AddDrawableToPanel(y, Orientation.West);
            panel.AddDrawableToPanel(new LVGraphicGrid(), Orientation.Middle);
            return panel;
        }

        [Fact]
        public void PanelPrintsACurveWhereItsValuesSay()
        {
            LVGraphicPanel panel = Panel(out LVGraphicLinAxis x, out LVGraphicLogAxis y);
            LVGraphicCurve curve = new LVGraphicCurve { HorizontalAxis = x, VerticalAxis = y, ItemColor = Color.Red, LineWidth = 3 };
            panel.AddDrawableToPanel(curve, Orientation.Middle);
            curve.AddData(20, 10);
            curve.AddData(80, 1000);

            // Axis pixels are shifted by the west panel's width 40 and the north panel's height 24
            // to reach pixels of the printed panel.
            Bitmap b = panel.Print();
            // On a log axis 10..1000 is a straight line, so 50 on x meets 100 on y.
            Assert.True(Pixels.Near(b, 40 + x.GetImgDataFromAxisData(50), 24 + y.GetImgDataFromAxisData(100), Color.Red));
            // At x 50 the line stands at 100, so there is no red at 20 on y.
            Assert.False(Pixels.Near(b, 40 + x.GetImgDataFromAxisData(50), 24 + y.GetImgDataFromAxisData(20), Color.Red));
            panel.Dispose();
        }

        [Fact]
        public void PointCurveKeepsItsLimitItsRangeAndItsTags()
        {
            // MaxDataNumber caps the stored points at 2, so the third add still leaves two.
            LVGraphicPointCurve curve = new LVGraphicPointCurve { MaxDataNumber = 2 };
            curve.AddData(1, 5, "a");
            curve.AddData(2, -3, "b");
            curve.AddData(3, 4, "c");
            Assert.Equal(2, curve.Data.Count);
            Assert.Equal(5, curve.MaxValue);
            Assert.Equal(-3, curve.MinValue);
            // ClearData resets the range as well: after one point of 2, MaxValue is 2, not the
            // earlier 5.
            curve.ClearData();
            curve.AddData(1, 2);
            Assert.Equal(2, curve.MaxValue);
        }

        [Fact]
        public void EveryAxisKindConvertsAPixelBackToItsValue()
        {
            LVGraphicAxis[] axes =
            {
                new LVGraphicLinAxis { Orientation = Orientation.South }, new LVGraphicLinAxis { Orientation = Orientation.South, Invert = true },
                new LVGraphicLinAxis { Orientation = Orientation.West }, new LVGraphicCenterLinAxis { Orientation = Orientation.North },
                new LVGraphicLogAxis { Orientation = Orientation.South }, new LVGraphicLogAxis { Orientation = Orientation.South, Invert = true },
                new LVGraphicLogAxis { Orientation = Orientation.West },
                new LVGraphicHistogramAxis { Orientation = Orientation.South }, new LVGraphicHistogramAxis { Orientation = Orientation.West },
            };
            foreach (LVGraphicAxis axis in axes)
            {
                // 10 to 110 puts 100 units over 400 pixels on the horizontal axes and over 200 on
                // the west ones. The log axes get 1 to 3, so 500 lies between 10 and 1000.
                axis.WindowSize = new Size(400, 200);
                bool log = axis is LVGraphicLogAxis;
                axis.Min = log ? 1 : 10;
                axis.Max = log ? 3 : 110;
                float value = log ? 500 : 47;
                // A value goes to an int pixel and back. Rounding loses up to half a pixel, that
                // is 0.125 or 0.25 units on the linear axes.
                float back = axis.GetAxisDataFromImgData(axis.GetImgDataFromAxisData(value, false));
                // Within one pixel's worth of the axis (half a unit here, or 1 % of a decade).
                if (log)
                    Assert.True(Math.Abs(Math.Log10(back / value)) < 0.011, axis.GetType().Name + " " + back);
                else
                    Assert.True(Math.Abs(back - value) <= 0.5, axis.GetType().Name + " " + back);
            }

            foreach (bool inverted in new[] { false, true })
            {
                // Angle 60 and radius 7 go to a pixel and back, in both scale directions. The
                // ranges allow 1 degree and 0.2 units.
                LVGraphicPolarAxis polar = new LVGraphicPolarAxis { Min = 2, Max = 12, Spacing = 2, ScaleInverted = inverted };
                polar.WindowSize = new Size(300, 300);
                PointF data = polar.GetAxisDataFromImgData(polar.GetImgDataFromAxisData(60, 7));
                Assert.InRange(data.X, 59, 61);
                Assert.InRange(data.Y, 6.8f, 7.2f);
            }
        }

        [Fact]
        public void AxisTicksAndHeaderKeepToTheValuesWhenTheRangeIsNoMultipleOfTheSpacing()
        {
            // 0 to 110 by 30 over 220 pixels: 2 pixels a unit. Inverted, 30 stands at 220 - 60.
            LVGraphicLinAxis x = new LVGraphicLinAxis { Orientation = Orientation.South, Invert = true, Min = 0, Max = 110, Spacing = 30 };
            // Ticks fall on 0, 30, 60 and 90, not on 110. At 2 pixels a unit, pixel 165 is 27.5,
            // which lies between ticks.
            Bitmap b = Pixels.Draw(x, 220, 20);
            Assert.True(Pixels.Near(b, 160, 2, Color.Black));
            Assert.False(Pixels.Near(b, 165, 2, Color.Black));
            // The header's divider runs half a spacing below the top, across the axis.
            LVGraphicLinAxis y = new LVGraphicLinAxis { Orientation = Orientation.West, Min = 0, Max = 110, Spacing = 30, UseHeader = true, Header = "H" };
            // A height of 220 for 110 units gives 2 pixels a unit, so half the spacing, 15 units,
            // is 30 pixels from the top.
            b = Pixels.Draw(y, 60, 220);
            Assert.True(Pixels.Near(b, 10, 30, Color.Black));
        }

        [Fact]
        public void PolarAxisDrawsItsRingsAndSpokesWhereItsConversionsPutTheValues()
        {
            // 0 to 10 by 2 over 300x300: five rings of 25 pixels around (150, 150); the outer
            // ring is black, the rest and the spokes take the item colour.
            LVGraphicPolarAxis polar = new LVGraphicPolarAxis { Min = 0, Max = 10, Spacing = 2, AngularSubSpacing = 3, ItemColor = Color.Red };
            // The conversion takes angle first, then radius: (20, 10) lies on the black outer
            // ring.
            Bitmap b = Pixels.Draw(polar, 300, 300);
            Point outer = polar.GetImgDataFromAxisData(20, 10);
            Assert.True(Pixels.Near(b, outer.X, outer.Y, Color.Black));
            // Sub-spokes every 15 degrees between the 45-degree spokes.
            foreach (float angle in new[] { 30f, 75f })
            {
                // AngularSubSpacing 3 splits each 45-degree step into three steps of 15 degrees,
                // so 30 and 75 fall on sub-spokes. Radius 7 lies between rings, so the red there
                // comes from the spoke.
                Point sub = polar.GetImgDataFromAxisData(angle, 7);
                Assert.True(Pixels.Near(b, sub.X, sub.Y, Color.Red), angle.ToString());
            }
            // A half circle from 90 to 270 starts at the zero position, as its spokes do.
            polar = new LVGraphicPolarAxis { Min = 0, Max = 10, Spacing = 2, AngularMin = 90, AngularMax = 270 };
            b = Pixels.Draw(polar, 300, 300);
            // Angle 100 lies inside the 90..270 span, so the outer ring passes there; at 300
            // nothing black is drawn.
            Point inside = polar.GetImgDataFromAxisData(100, 10), outside = polar.GetImgDataFromAxisData(300, 10);
            Assert.True(Pixels.Near(b, inside.X, inside.Y, Color.Black));
            Assert.False(Pixels.Near(b, outside.X, outside.Y, Color.Black));
        }

        [Fact]
        public void CursorsMoveToTheirValue()
        {
            LVGraphicLinAxis x = new LVGraphicLinAxis { Orientation = Orientation.South, WindowSize = new Size(300, 200) };
            LVGraphicCursor cursor = new LVGraphicCursor { Axis = x, ItemColor = Color.Blue, DrawTriangles = false };
            // Starts at -1, so the check below proves the event fired.
            float reported = -1;
            cursor.PositionChanged += (s, e) => reported = ((LVGraphicCursor)s).Position;
            // A host puts the cursor on the value under the mouse.
            cursor.Position = x.GetAxisDataFromImgData(150);
            Assert.Equal(55, reported, 1);
            // The cursor is then drawn as a line through x 150, and not at x 100.
            Bitmap b = Pixels.Draw(cursor, 300, 200);
            Assert.True(Pixels.Near(b, 150, 100, Color.Blue));
            Assert.False(Pixels.Near(b, 100, 100, Color.Blue));

            LVGraphicLinAxis y = new LVGraphicLinAxis { Orientation = Orientation.West, WindowSize = new Size(300, 200) };
            LVGraphicLinTriangleCursor triangle = new LVGraphicLinTriangleCursor(40, 10) { MoveabledAxis = x, LockedAxis = y, MoveabledPos = 50, LockedPos = 20 };
            // The pentagon runs from its tip at (50, 20) up to 60 on y, from 40 to 60 on x.
            Assert.True(triangle.IsTargeted(x.GetImgDataFromAxisData(50), y.GetImgDataFromAxisData(40)));
            // (50, 40) lies inside. (58, 22) is beside the tip, where the shape narrows. (50, 70)
            // is above its top at 60.
            Assert.False(triangle.IsTargeted(x.GetImgDataFromAxisData(58), y.GetImgDataFromAxisData(22)));
            Assert.False(triangle.IsTargeted(x.GetImgDataFromAxisData(50), y.GetImgDataFromAxisData(70)));

            LVGraphicPolarAxis polar = new LVGraphicPolarAxis { Min = 0, Max = 10, Spacing = 2, WindowSize = new Size(300, 300) };
            // Angle 90 is the cursor's spoke, so the point at radius 8 on it must be blue.
            b = Pixels.Draw(new LVGraphicPolarCursor { Axis = polar, Angle = 90, ItemColor = Color.Blue }, 300, 300);
            Point top = polar.GetImgDataFromAxisData(90, 8);
            Assert.True(Pixels.Near(b, top.X, top.Y, Color.Blue));
        }

        [Fact]
        public void ScrollablePanelWidensItsAxisForAPointOutOfBound()
        {
            LVGraphicPanel panel = Panel(out LVGraphicLinAxis x, out LVGraphicLogAxis y);
            LVGraphicCurve curve = new LVGraphicCurve { HorizontalAxis = x, VerticalAxis = y, ItemColor = Color.Red };
            panel.AddDrawableToPanel(curve, Orientation.Middle);
            OutOfBoundAxisEventArgs args = null;
            // Only the first out-of-bound event is kept, through ??.
            x.OutOfBoundPoint += (s, e) => args = args ?? (OutOfBoundAxisEventArgs)e;
            int scrolls = 0;
            panel.ScrollChanged += (s, e) => scrolls++;
            // What the panel does when its form loads: the axes learn their visible window.
            panel.AdjustPanels();
            panel.ScrollablePanel = true;
            panel.ScalePanel = 100;
            curve.AddData(0, 10);
            // 130 lies past the axis Max of 100; the event and the widening of the axis are
            // checked after Print.
            curve.AddData(130, 100);

            Bitmap b = panel.Print();
            Assert.Equal(OutOfBoundOrientation.Width, args.Orientation);
            Assert.True(args.Point >= args.Bound);
            // 140 is one spacing of 10 past 130.
            Assert.Equal(140, x.Max);
            Assert.True(scrolls > 0);
            // The view keeps 100 units of the 140 and sits at the end, so 130 is on screen.
            Assert.InRange(panel.GetScrollVisiblePercentage(), 70, 73);
            // 100 of 140 units is 71.4 % visible; position 100 is the end of the scroll range,
            // where 130 is shown.
            Assert.Equal(100, panel.GetScrollPosition(), 0);
            // The print keeps the panel's 440-pixel width even though the axis now holds more
            // data.
            Assert.Equal(440, b.Width);
            panel.Dispose();
        }

        [Fact]
        public void PhasorDiagramDrawsEachPhasorAtItsAngleAndLength()
        {
            // 300x300: radius 300*0.55-63 = 102, one division 25.5 pixels, centre (150,150).
            LVGraphicPhasor phasor = new LVGraphicPhasor(new double[] { 2, 3 }, new double[] { 30, 120 }, new double[] { 1000, 1000 },
                                                         new[] { Color.Red, Color.Blue });
            // Lengths 2 and 3 times 25.5 pixels give 51 and 76.5.
            Bitmap b = Pixels.Draw(phasor, 300, 300);
            foreach (var (angle, length, color) in new[] { (30.0, 51.0, Color.Red), (120.0, 76.5, Color.Blue) })
            {
                double a = angle * Math.PI / 180;
                // Screen y grows downwards, hence 150 minus the sine. A point at 0.7 of the length
                // lies on the phasor, and a point 15 pixels past its tip must not show its colour.
                Assert.True(Pixels.Near(b, 150 + (int)(Math.Cos(a) * length * 0.7), 150 - (int)(Math.Sin(a) * length * 0.7), color), angle.ToString());
                Assert.False(Pixels.Near(b, 150 + (int)(Math.Cos(a) * (length + 15)), 150 - (int)(Math.Sin(a) * (length + 15)), color), angle.ToString());
            }

            // Without colours, or without phasors, the rings are black.
            foreach (LVGraphicPhasor plain in new[] { new LVGraphicPhasor(), new LVGraphicPhasor(new double[] { 1 }, new double[] { 0 }, new double[] { 1000 }) })
            {
                // (222, 78) is 72 * √2 ≈ 101.8 pixels from the centre at 45 degrees, on the outer
                // ring of radius 102.
                b = Pixels.Draw(plain, 300, 300);
                Assert.True(Pixels.Near(b, 150 + 72, 150 - 72, Color.Black));
            }
        }

        [Fact]
        public void PolarCurveHistogramsAndBarGraphDrawTheirData()
        {
            LVGraphicPolarAxis polar = new LVGraphicPolarAxis { Min = 0, Max = 10, Spacing = 2, WindowSize = new Size(300, 300) };
            LVGraphicPolarCurve polarCurve = new LVGraphicPolarCurve { Axis = polar, ItemColor = Color.Red };
            polarCurve.AddData(0, 8);
            polarCurve.AddData(90, 8);
            Bitmap b = Pixels.Draw(polarCurve, 300, 300);
            Point p0 = polar.GetImgDataFromAxisData(0, 8), p90 = polar.GetImgDataFromAxisData(90, 8);
            // The midpoint of the chord between the 0 and 90 degree points is red, so the two
            // points are joined by a straight line and not by an arc.
            Assert.True(Pixels.Near(b, (p0.X + p90.X) / 2, (p0.Y + p90.Y) / 2, Color.Red));

            // Max 100 over 200 pixels gives 2 pixels a unit on x; over a height of 100, 1 pixel a
            // unit on y.
            LVGraphicHistogramAxis x = new LVGraphicHistogramAxis { Orientation = Orientation.South, Max = 100, WindowSize = new Size(200, 100) };
            LVGraphicHistogramAxis y = new LVGraphicHistogramAxis { Orientation = Orientation.West, Max = 100, WindowSize = new Size(200, 100) };
            LVGraphicHistogram[] histograms = { new LVGraphicBarHistogram(), new LVGraphicEqualizer() };
            foreach (LVGraphicHistogram histogram in histograms)
            {
                histogram.HorizontalAxis = x;
                histogram.VerticalAxis = y;
                histogram.ItemColor = Color.Green;
                // Bar 10..30 is centred at x 40 and bar 50..70 at x 120; (120, 30) lies above the
                // second bar's top.
                histogram.AddBar(new LVHistogramBar(10, 30, 80));
                histogram.AddBar(new LVHistogramBar(50, 70, 40));
                b = Pixels.Draw(histogram, 200, 100);
                // Bar tops at 80 (y 20) and 40 (y 60).
                Assert.True(Pixels.Near(b, 40, 20, Color.Green), histogram.GetType().Name);
                Assert.True(Pixels.Near(b, 120, 60, Color.Green), histogram.GetType().Name);
                Assert.False(Pixels.Near(b, 120, 30, Color.Green), histogram.GetType().Name);
            }

            // Five divisions of 30x20 from x 20; 50 on a -50..50 scale is the right end.
            LVBarGraph bars = new LVBarGraph(5, new Size(30, 20)) { MinScaleValue = -50, MaxScaleValue = 50 };
            // Division 1 spans x 50..80, so the red check at (65, 25) falls inside it.
            bars.DivisionColor[1] = Color.Red;
            bars.CursorPosition = 0;
            b = Pixels.Draw(bars, 200, 80);
            // Cursor 0 on -50..50 is x 95, the middle of 20..170, where the cursor shows black at
            // y 10 while (65, 10) stays white.
            Assert.True(Pixels.Near(b, 65, 25, Color.Red));
            // Assert.Equal works on these Colors because GetPixel and FromArgb both give unnamed
            // colours.
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), b.GetPixel(95, 10));
            Assert.Equal(Color.FromArgb(255, 255, 255, 255), b.GetPixel(65, 10));
        }
    }
}
