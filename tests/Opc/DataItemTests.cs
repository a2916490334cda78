/*
 * Checks DataItemSlider in three ways. CopyAllTo copies value, limits and units, while CopyValueTo
 * copies only the value. A slider survives binary serialization, and each protected raiser fires
 * its own event with the slider as sender.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using OpcUtil;
using Xunit;

namespace RaltaLia.Tests.Opc
{
    public class DataItemTests
    {
        /// <summary>
        /// Exposes the protected raisers. Null is passed as sender, yet the test expects each
        /// handler to receive the slider itself.
        /// </summary>
        private class Slider : DataItemSlider
        {
            public void RaiseAll()
            {
                OnValueChanged(null, null);
                OnMinChanged(null, null);
                OnMaxChanged(null, null);
                OnUnitsChanged(null, null);
            }
        }

        [Fact]
        public void SliderCopiesAllOrOnlyTheValueAndRaisesItsEvents()
        {
            DataItemGeneric source = new DataItemSlider { Value = 5, Min = 1, Max = 9, Units = "V" };
            DataItemSlider all = new DataItemSlider();
            // Its own limits and units let the assert show that CopyValueTo leaves them as -1, 1
            // and "A".
            DataItemSlider valueOnly = new DataItemSlider { Min = -1, Max = 1, Units = "A" };
            source.CopyAllTo(all);
            source.CopyValueTo(valueOnly);
            Assert.Equal(new object[] { 5.0, 1.0, 9.0, "V" }, new object[] { all.Value, all.Min, all.Max, all.Units });
            Assert.Equal(new object[] { 5.0, -1.0, 1.0, "A" }, new object[] { valueOnly.Value, valueOnly.Min, valueOnly.Max, valueOnly.Units });

            // Items are handed on serialized.
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, source);
            // Rewinds the stream so Deserialize reads from the first byte written.
            stream.Position = 0;
            Assert.Equal("V", ((DataItemSlider)new BinaryFormatter().Deserialize(stream)).Units);

            Slider slider = new Slider();
            List<string> raised = new List<string>();
            slider.ValueChanged += (s, e) => raised.Add(s == slider ? "Value" : "?");
            slider.MinChanged += (s, e) => raised.Add(s == slider ? "Min" : "?");
            slider.MaxChanged += (s, e) => raised.Add(s == slider ? "Max" : "?");
            slider.UnitsChanged += (s, e) => raised.Add(s == slider ? "Units" : "?");
            slider.RaiseAll();
            // The order matches the calls in RaiseAll, and "?" would mark an event with another
            // sender.
            Assert.Equal(new[] { "Value", "Min", "Max", "Units" }, raised);
        }
    }
}
