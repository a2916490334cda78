/*
 * Checks that the setting classes survive binary serialization and that their Equals sees every
 * property but WindowState. It also checks that LVSavedStateEventArgs carries its setting, type
 * and index through serialization, and that translatable enum values have labels. RoundTrip
 * serializes and deserializes through a memory stream to make the copies.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Instruments;
using RaltaLia.Settings;
using Xunit;

namespace RaltaLia.Tests.PrivoTia
{
    public class SettingsTests
    {
        internal static object RoundTrip(object o)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, o);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// A value of the property's type that differs for each k.
        /// </summary>
        static object Value(Type type, int k)
        {
            if (type == typeof(int)) return k;
            if (type == typeof(float)) return k + 0.5f;
            if (type == typeof(double)) return k + 0.25;
            if (type == typeof(Point)) return new Point(k, k + 1);
            if (type == typeof(Size)) return new Size(k + 100, k + 200);
            Array values = Enum.GetValues(type);
            return values.GetValue(k % values.Length);
        }

        [Theory]
        [InlineData(typeof(LVChopperCtrlSerializable))]
        [InlineData(typeof(LVDfigSerializable))]
        [InlineData(typeof(LVGeneratorCtrlSerializable))]
        [InlineData(typeof(LVPwmRectifierSerializable))]
        [InlineData(typeof(LV8540CtrlSerializable))]
        [InlineData(typeof(LVHarmonicEmsSerializable))]
        [InlineData(typeof(LVDigitalOutputSerializable))]
        public void InstrumentSettingRoundTripsAndComparesEqual(Type type)
        {
            IEmsSerializable saved = (IEmsSerializable)Activator.CreateInstance(type);
            PropertyInfo[] properties = type.GetProperties();
            for (int k = 0; k < properties.Length; k++)
                properties[k].SetValue(saved, Value(properties[k].PropertyType, k + 1));
            // The typed Equals(T) is preferred, with Equals(object) as the fallback.
            MethodInfo equals = type.GetMethod("Equals", new[] { type }) ?? type.GetMethod("Equals", new[] { typeof(object) });

            Assert.True((bool)equals.Invoke(saved, new[] { RoundTrip(saved) }));
            // Every property but WindowState counts in Equals.
            for (int k = 0; k < properties.Length; k++)
            {
                // A fresh copy is made on each pass, so only property k differs from saved.
                object other = RoundTrip(saved);
                // k + 2 differs from the k + 1 set above for numbers, points and sizes.
                properties[k].SetValue(other, Value(properties[k].PropertyType, k + 2));
                // Equality must hold only when the changed property is WindowState.
                Assert.Equal(properties[k].Name == "WindowState", (bool)equals.Invoke(saved, new[] { other }));
            }
        }

        [Fact]
        public void SavedStateEventArgsCarriesTheSettingAcrossDomains()
        {
            LVDfigSerializable state = new LVDfigSerializable();
            state.Splitter = 42;
            // Index 2 is passed so the round trip can be seen to keep it.
            LVSavedStateEventArgs args = (LVSavedStateEventArgs)RoundTrip(new LVSavedStateEventArgs(state, typeof(LVDfigSerializable), 2));
            Assert.True(state.Equals((LVDfigSerializable)args.SavedState));
            Assert.Equal(typeof(LVDfigSerializable), args.InstrumentType);
            Assert.Equal(2, args.Index);
        }

        [Fact]
        public void EnumValuesShowTheirTranslatedLabels()
        {
            foreach (Type type in typeof(LVEmsGlobal).Assembly.GetTypes())
            {
                if (!type.IsEnum)
                    continue;
                // Every public value of every enum in the assembly that has TranslationAttribute
                // must translate to non-empty text.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.IsDefined(typeof(TranslationAttribute), false))
                        Assert.False(string.IsNullOrEmpty(EnumLocalization.GetTranslatedText(field.GetValue(null))), type + "." + field.Name);
            }
            // The key of I1 is LKEY_455, which is also its Description.
            Assert.Equal("I1", LVDescGetter.GetTranslateDesc(LVEmsScope.Input.I1));
            Assert.Equal("Brake", LVDescGetter.GetTranslateDesc(LVEms8960.LoadType.Brake));
            // The placeholders {ShortName} and {LongName} are replaced with the short and long
            // names of LVEms8960.
            Assert.Equal("Dynamometer: Dynamometer/Power Supply", LVEms8960.ParseString8960("{ShortName}: {LongName}"));
        }
    }
}
