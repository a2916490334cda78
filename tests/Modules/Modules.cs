/*
 * Supplies modules for the tests. ModuleForm builds a two-item menu whose items get string ids,
 * records the id of the last clicked item in Clicked and gives owner-drawn items a fixed size.
 * ModuleA puts one ModuleForm in mControls, records a call to Initialize and leaves every
 * instrument hook empty. ModuleB is ModuleA under another type.
 */
using System;
using System.Windows.Forms;
using RaltaLia.Instruments;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;

// The tests' modules, in an assembly of their own: its translations give them their names, as a
// program's module gets its name.
namespace RaltaLia.Tests.Gui
{
    internal class ModuleForm : LVModuleForm
    {
        public string Clicked;

        public ModuleForm()
        {
            LVModuleMenu menu = new LVModuleMenu();
            menu.IdProvider = new LVIdPropertyProvider();
            MenuItem settings = new MenuItem("Settings");
            // The logo item has no text and is owner-drawn, and OnMenuItemMesure below sets each
            // measured item to 80 by 20.
            MenuItem logo = new MenuItem("") { OwnerDraw = true };
            menu.MenuItems.AddRange(new[] { settings, logo });
            // Tests compare these ids, not the menu texts, with Clicked, which is copied from the
            // Id of the click's event arguments.
            menu.IdProvider.SetId(settings, "Settings");
            menu.IdProvider.SetId(logo, "LogoZallevia");
            menu.EnableItemEvents();
            Menu = menu;
            FormBorderStyle = FormBorderStyle.Sizable;
            Initialize();
        }

        public void Watch(string process)
        {
            SetProcessToWatch(process);
            StartWatchDog();
        }

        protected override void OnMenuItemClick(object sender, EventArgs e)
        {
            // Casting fails with InvalidCastException if the base class passes any other argument
            // type.
            Clicked = ((LVModuleMenuEventArgs)e).Id;
        }

        protected override void OnMenuItemMesure(object sender, EventArgs e)
        {
            ((MeasureItemEventArgs)e).ItemWidth = 80;
            ((MeasureItemEventArgs)e).ItemHeight = 20;
        }
    }

    internal class ModuleA : LVModule, IInitializable
    {
        public bool Initialized;
        public ModuleA() { mControls.Add(new ModuleForm()); }
        public void Initialize() { Initialized = true; }
        protected override void InitializeAcq() { }
        public override void StartInstrument(Type instrument) { }
        protected override void OnInstrumentClosing(LVInstrumentEventArgs e) { }
        protected override void OnInstrumentLoaded(LVInstrumentEventArgs e) { }
        protected override void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri) { }
    }

    internal class ModuleB : ModuleA { }

    /// <summary>Marks the namespace under which LVLanguage finds the modules' names (Strings.resx).</summary>
    internal class NAMESPACE { }
}
