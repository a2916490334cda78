/*
 * Event data holding one ButtonTypeEnum value, kept in a private field and read or written through
 * a COM-visible property with no checks.
 */
#region Imports

using System;
using System.Runtime.InteropServices;

#endregion Imports

namespace RaltaLia.Windows.Forms
{
    internal class MeterEventArgs : EventArgs
    {
        private ButtonTypeEnum buttonType;
        [ComVisible(true)]
        public ButtonTypeEnum ButtonType
        {
            [ComVisible(true)]
            get
            {
                return buttonType;
            }
            [ComVisible(true)]
            set
            {
                buttonType = value;
            }
        }
    }
}
