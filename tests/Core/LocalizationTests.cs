/*
 * Covers LVLanguage's process-wide state. SetLanguage changes the thread's UI culture and raises
 * the static Translate event, passing the provider table. GetText and the description getters read
 * strings from assembly resources. Because the table, the event and the culture outlive a test,
 * the first test restores all three in finally.
 */
using System;
using System.Collections;
using System.Threading;
using RaltaLia.Localization;
using RaltaLia.Settings;
using Xunit;

namespace RaltaLia.Tests.Core
{
    public class LocalizationTests
    {
        [Fact]
        public void SetLanguageSwitchesCultureAndRaisesTranslate()
        {
            LVTranslateEventArgs args = null;
            EventHandler handler = (o, e) => args = (LVTranslateEventArgs)e;
            // A GUI provider registers its objects in this table; without any there is nothing to translate.
            LVLanguage.LanguagePropertyProviderHashtable["label"] = new Hashtable();
            LVLanguage.Translate += handler;
            try
            {
                LVLanguage.SetLanguage("fr-FR");
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal(49, LVLanguage.GetByteLanguage());
                // The event hands over the same table object, not a copy.
                Assert.Same(LVLanguage.LanguagePropertyProviderHashtable, args.LanguagePropertyProviderHashtable);
            }
            finally
            {
                LVLanguage.Translate -= handler;
                LVLanguage.LanguagePropertyProviderHashtable.Remove("label");
                // Sets the language back to English on this thread, which SetLanguage changed.
                LVLanguage.SetLanguage("en");
            }
        }

        [Fact]
        public void GetTextReadsTheAssemblyStrings()
        {
            Assert.Equal("RaltaLia", LVLanguage.GetAssemblyNamespace(typeof(LVSetting).Assembly));
            // The resource text comes back as stored, with its {0} placeholder left unformatted.
            Assert.Equal("The file \"{0}\" cannot be found.", LVLanguage.GetText("LKEY_16", typeof(LVSetting).Assembly));
            Assert.Equal("Started", LVDescGetter.GetTranslateDesc(StartStopStatus.Started));
            Assert.Equal("Add", RaltaLia.Settings.Resources.Translation.Strings.CollecitonEditorAddButton);
        }
    }
}
