/*
 * Checks the settings library: XML persistence of Setting objects and LVSettings, validaters with
 * their messages, text converters that tolerate stray characters, and mouse-wheel stepping. Study,
 * Item, GridSettings and Context are the small fixtures these tests feed to the library. Study's
 * two float properties differ only in the fourth Validation argument, and the wheel test shows
 * Gain wrapping where Offset stops at its bound.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using RaltaLia.Settings;
using Xunit;

namespace RaltaLia.Tests.Core
{
    internal class Item : ExpandableSetting
    {
        public int Size { get; set; }
    }

    internal class Study : Setting
    {
        /// <summary>
        /// Bounds 0 to 10. The wheel step is 1, or 0.1 when MouseWheel's fine flag is true. The
        /// true argument makes Gain wrap: 9.5 + 1 goes to 0.
        /// </summary>
        [Validation(typeof(float), 0f, 10f, "0.0", true), Step(1f, 0.1f)]
        public float Gain { get; set; }
        /// <summary>
        /// With false, Offset stops at 10 instead of wrapping.
        /// </summary>
        [Validation(typeof(float), 0f, 10f, "0.0", false), Step(1f, 0.1f)]
        public float Offset { get; set; }
        public YesNo Enabled { get; set; }
        public string Title { get; set; }
        public int Count { get; set; }
        public long Total { get; set; }
        /// <summary>
        /// Get-only and initialised, so loading fills this collection rather than replacing it.
        /// </summary>
        public SettingCollection<Item> Items { get; } = new SettingCollection<Item>();
    }

    /// <summary>
    /// Cast to int, these are the ids 0 and 1 of the two settings in LVSettingsSavedToXmlLoadBack.
    /// </summary>
    internal enum Key { Gain, Mode }

    internal class GridSettings : LVCommonSettings
    {
        public static readonly LVSettingCategory Category = new LVSettingCategory("Grid");

        public GridSettings()
        {
            // Setting id 1, starting at 9, bounded to 0–10 by its domain validater. Its converter
            // is named by assembly-qualified type name and resolved at run time, so a renamed
            // converter fails only then.
            mSettings.Add(new LVSetting(9, 1, "Gain", "Cat", "", typeof(int), new[] { Category }, null, new IValidater[] { new LVDomainValidater(0, 10) }, "RaltaLia.IncIntTypeConverter, RaltaLia"));
        }
    }

    /// <summary>The context a property grid hands a converter: the edited property.</summary>
    internal class Context : ITypeDescriptorContext
    {
        /// <summary>
        /// Only PropertyDescriptor is supplied. The converters in ConvertersCleanTypedText read the
        /// edited property's bounds through it, and the other members return null or do nothing.
        /// </summary>
        public Context(PropertyDescriptor pd) { PropertyDescriptor = pd; }
        public PropertyDescriptor PropertyDescriptor { get; }
        public IContainer Container => null;
        public object Instance => null;
        public void OnComponentChanged() { }
        public bool OnComponentChanging() => true;
        public object GetService(Type serviceType) => null;
    }

    public class SettingsTests
    {
        /// <summary>
        /// A fresh GUID name keeps each run's files apart.
        /// </summary>
        private static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        [Fact]
        public void SettingSavedAsXmlLoadsBackAndDamagedFileGivesNull()
        {
            string path = TempFile();
            // "a & b" must survive XML escaping, and 1L << 40 is beyond the int range.
            Study s = new Study { Gain = 2.5f, Enabled = YesNo.Yes, Title = "a & b", Total = 1L << 40 };
            s.Items.Add(new Item { Size = 3 });
            s.Items.Add(new Item { Size = 7 });
            Setting.SaveXml(path, s);

            Study r = (Study)Setting.LoadXml(path, typeof(Study));
            Assert.Equal(2.5f, r.Gain);
            Assert.Equal(YesNo.Yes, r.Enabled);
            Assert.Equal("a & b", r.Title);
            Assert.Equal(1L << 40, r.Total);
            Assert.Equal(new[] { 3, 7 }, new[] { r.Items[0].Size, r.Items[1].Size });
            // The collection can also be indexed by the string "1".
            Assert.NotNull(r.Items["1"]);

            // A truncated document makes LoadXml return null instead of throwing, as a missing
            // file does below.
            File.WriteAllText(path, "<Study><Gain>2.5</Ga");
            Assert.Null(Setting.LoadXml(path, typeof(Study)));
            Assert.Null(Setting.LoadXml(path + ".missing", typeof(Study)));
            File.Delete(path);
        }

        [Fact]
        public void LVSettingsSavedToXmlLoadBack()
        {
            string path = TempFile();
            LVSettings saved = new LVSettings();
            saved.Add(new LVSetting(1.5f, (int)Key.Gain, typeof(float)) { Tag = typeof(Key) });
            saved.Add(new LVSetting(OnOff.On, (int)Key.Mode, typeof(OnOff)) { Tag = typeof(Key) });
            new LVXmlSettingsPersistor(path).Save(saved);

            LVSettings loaded = new LVSettings();
            // The loaded values replace these defaults only if the ids and types match those
            // saved.
            loaded.Add(new LVSetting(0f, (int)Key.Gain, typeof(float)) { Tag = typeof(Key) });
            loaded.Add(new LVSetting(OnOff.Off, (int)Key.Mode, typeof(OnOff)) { Tag = typeof(Key) });
            new LVXmlSettingsPersistor(path).Load(loaded);
            Assert.Equal(1.5f, loaded[(int)Key.Gain].Value);
            Assert.Equal(OnOff.On, loaded[(int)Key.Mode].Value);
            File.Delete(path);

            // The category and name indexer replaces the setting it finds.
            LVSetting mode = loaded[(int)Key.Mode];
            LVSetting other = new LVSetting(OnOff.Off, (int)Key.Mode, typeof(OnOff));
            // Assigning through the category and name indexer swaps the stored instance, as the
            // Same check shows.
            loaded[mode.Category, mode.Name] = other;
            Assert.Same(other, loaded[(int)Key.Mode]);
        }

        [Fact]
        public void ValidatersRefuseBadValuesWithTheirTranslatedMessage()
        {
            LVSetting bits = new LVSetting("101", 1, typeof(string), new IValidater[] { new BinaryNumberValidator() });
            LVValidaterException ex = Assert.Throws<LVValidaterException>(() => bits.Value = "102");
            Assert.Equal("Only the digits 0 and 1 are allowed.", ex.Message);
            // A refused assignment leaves the previous value in place.
            Assert.Equal("101", bits.Value);

            // Yes may be chosen only while the Mode setting is On.
            LVSettings settings = new LVSettings();
            settings.Add(new LVSetting(OnOff.Off, 2, "Mode", "", "", typeof(OnOff), null, null, null));
            // The rule lets setting 2 permit Yes only when its value is among the listed ones: On.
            ListDictionary rule = new ListDictionary { { 2, new ArrayList { OnOff.On } } };
            LVSetting dependent = new LVSetting(YesNo.No, 1, typeof(YesNo), new IValidater[] { new LVSettingValidater(YesNo.Yes, settings, rule) });
            ex = Assert.Throws<LVValidaterException>(() => dependent.Value = YesNo.Yes);
            Assert.Equal("Yes cannot be chosen while !_Mode is Off.", ex.Message);
            // Once Mode is On, the same assignment passes.
            settings[2].Value = OnOff.On;
            dependent.Value = YesNo.Yes;

            Assert.True(new LVPowerValidater(6).Validate(8));
            Assert.False(new LVPowerValidater(8).Validate(6));
        }

        [Fact]
        public void ConvertersCleanTypedText()
        {
            // "1a2.7" becomes 12: the letter is dropped and nothing after the point is kept.
            Assert.Equal(12, new LVIntTypeConverter().ConvertFrom(null, null, "1a2.7"));
            // The comma is read as the decimal separator and the trailing letter is dropped.
            Assert.Equal(-1.5f, new LVFloatTypeConverter().ConvertFrom(null, null, "-1,5x"));

            Study s = new Study();
            // 12.5 is clamped to Gain's upper bound of 10.
            Assert.Equal(10f, new FloatTypeConverter().ConvertFrom(new Context(s.GetModifier("Gain")), null, "12,5"));
            Assert.Equal(123, new IntTypeConverter().ConvertFrom(new Context(s.GetModifier("Count")), null, "1 2a3"));
            Assert.Equal(-123L, new LongTypeConverter().ConvertFrom(new Context(s.GetModifier("Total")), null, "-1 2a3"));
            // Hex text comes back upper-cased.
            Assert.Equal("1A2B", new HexStringConverter().Validate("1a2b", (SettingModifier)s.GetModifier("Title")));
        }

        [Fact]
        public void WheelStepsInsideBoundsAndWrapsWhereLoopStepSays()
        {
            Study s = new Study { Gain = 9.5f, Offset = 9.5f };
            FloatTypeConverter converter = new FloatTypeConverter();
            converter.MouseWheel(1, 0, 0, false, (SettingModifier)s.GetModifier("Gain"));
            Assert.Equal(0f, s.Gain);
            converter.MouseWheel(1, 0, 0, false, (SettingModifier)s.GetModifier("Offset"));
            Assert.Equal(10f, s.Offset);
            // −2 fine steps of 0.1 take Offset from 10 to 9.8.
            converter.MouseWheel(-2, 0, 0, true, (SettingModifier)s.GetModifier("Offset"));
            Assert.Equal(9.8f, s.Offset);

            // The settings grid, filled as LVSettingsPanel.ActivateSection does; the setting is
            // bounded by its domain validater.
            GridSettings settings = new GridSettings();
            PropertyBag bag = new PropertyBag();
            bag.GetValue += settings.GetValue;
            bag.SetValue += settings.SetValue;
            // Only the settings of GridSettings.Category become grid properties.
            foreach (LVSetting setting in settings[GridSettings.Category])
                bag.Properties.Add(setting.PropertySpec);
            LVSetting gain = settings[1];
            PropertyDescriptor pd = bag.GetProperties()[0];
            ((IPropertyEventReceiver)pd.Converter).MouseWheel(1, 0, 0, pd, bag.Properties[0], false);
            // 9 + 1 reaches the domain bound of 10. The next step wraps to 0.
            Assert.Equal(10, gain.Value);
            ((IPropertyEventReceiver)pd.Converter).MouseWheel(1, 0, 0, pd, bag.Properties[0], false);
            Assert.Equal(0, gain.Value);
        }
    }
}
