/*
 * Its single method has the shape of an event handler, so OnTranslate can subscribe directly to
 * any EventHandler event.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms{
    // Interface to translate GUIComponents.
    internal interface ITranslatable{
        [ComVisible(true)]
        void OnTranslate(object paramSender, EventArgs paramEvent);
    }
}
