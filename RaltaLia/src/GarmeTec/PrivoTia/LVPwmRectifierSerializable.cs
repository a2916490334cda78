/*
 * Stores thirteen numeric settings and five window-layout values (location, size, state, dock
 * portion, splitter) in private fields. Each field has a plain get/set property with no validation
 * or side effect. The class is marked serializable so the whole set can be written and read as one
 * object, and Equals compares two instances property by property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Instruments;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Formatter-based serialization writes every field here, including the window-layout ones,
    /// whatever their access level.
    /// </summary>
    [Serializable]
    internal class LVPwmRectifierSerializable : IEmsSerializable
    {
        private int pwmRectifierType;
        private float activeCurrentCommand;
        private float reactiveCurrentCommand;
        private int phaseAjuster;
        private float activeCurrentKp;
        private float activeCurrentKi;
        private float reactiveCurrentKp;
        private float reactiveCurrentKi;
        private float dcBusVoltage;
        private float controllerKp;
        private float controllerKi;
        private float dutyCycle;
        private int startStop;

        private Point windowLocation;
        /// <summary>
        /// New instances start with an 805 by 619 window size; every other field starts at its
        /// type's default, so windowState starts at FormWindowState.Normal.
        /// </summary>
        private Size windowSize = new Size(805, 619);
        private FormWindowState windowState;

        private double dockRightPortion;

        private int splitter;


        /// <summary>
        /// Leaves every field at the defaults above; nothing is read or checked here.
        /// </summary>
        public LVPwmRectifierSerializable()
        {
        }

        /// <summary>
        /// This overloads rather than overrides object.Equals, so it is chosen only when the
        /// argument's static type is this class. A null compare throws NullReferenceException on
        /// the first property read, and float and double values are compared exactly.
        /// </summary>
        public bool Equals(LVPwmRectifierSerializable compare)
        {
            // WindowState is the only property not compared, so two instances that differ only in
            // it are treated as equal.
            if (this.PwmRectifierType != compare.PwmRectifierType
                || this.ActiveCurrentCommand != compare.ActiveCurrentCommand
                || this.ReactiveCurrentCommand != compare.ReactiveCurrentCommand
                || this.PhaseAjuster != compare.PhaseAjuster
                || this.ActiveCurrentKp != compare.ActiveCurrentKp
                || this.ActiveCurrentKi != compare.ActiveCurrentKi
                || this.ReactiveCurrentKp != compare.ReactiveCurrentKp
                || this.ReactiveCurrentKi != compare.ReactiveCurrentKi
                || this.DCBusVoltage != compare.DCBusVoltage
                || this.ControllerKp != compare.ControllerKp
                || this.ControllerKi != compare.ControllerKi
                || this.DutyCycle != compare.DutyCycle
                || this.StartStop != compare.StartStop
                || this.WindowLocation != compare.WindowLocation
                || this.WindowSize != compare.WindowSize
                || this.DockRightPortion != compare.DockRightPortion
                || this.Splitter != compare.Splitter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// PwmRectifierType, PhaseAjuster and StartStop are plain ints with no range check;
        /// whatever is set is stored, serialized and compared as is.
        /// </summary>
        public int PwmRectifierType
        {
            get
            {
                return this.pwmRectifierType;
            }
            set
            {
                this.pwmRectifierType = value;
            }
        }

        public float ActiveCurrentCommand
        {
            get
            {
                return this.activeCurrentCommand;
            }
            set
            {
                this.activeCurrentCommand = value;
            }
        }

        public float ReactiveCurrentCommand
        {
            get
            {
                return this.reactiveCurrentCommand;
            }
            set
            {
                this.reactiveCurrentCommand = value;
            }
        }

        public int PhaseAjuster
        {
            get
            {
                return this.phaseAjuster;
            }
            set
            {
                this.phaseAjuster = value;
            }
        }

        public float ActiveCurrentKp
        {
            get
            {
                return this.activeCurrentKp;
            }
            set
            {
                this.activeCurrentKp = value;
            }
        }

        public float ActiveCurrentKi
        {
            get
            {
                return this.activeCurrentKi;
            }
            set
            {
                this.activeCurrentKi = value;
            }
        }

        public float ReactiveCurrentKp
        {
            get
            {
                return this.reactiveCurrentKp;
            }
            set
            {
                this.reactiveCurrentKp = value;
            }
        }

        public float ReactiveCurrentKi
        {
            get
            {
                return this.reactiveCurrentKi;
            }
            set
            {
                this.reactiveCurrentKi = value;
            }
        }

        public float DCBusVoltage
        {
            get
            {
                return this.dcBusVoltage;
            }
            set
            {
                this.dcBusVoltage = value;
            }
        }

        public float ControllerKp
        {
            get
            {
                return this.controllerKp;
            }
            set
            {
                this.controllerKp = value;
            }
        }

        public float ControllerKi
        {
            get
            {
                return this.controllerKi;
            }
            set
            {
                this.controllerKi = value;
            }
        }

        public float DutyCycle
        {
            get
            {
                return this.dutyCycle;
            }
            set
            {
                this.dutyCycle = value;
            }
        }

        public int StartStop
        {
            get
            {
                return this.startStop;
            }
            set
            {
                startStop = value;
            }
        }

        public Point WindowLocation
        {
            get
            {
                return windowLocation;
            }
            set
            {
                windowLocation = value;
            }
        }

        public Size WindowSize
        {
            get
            {
                return windowSize;
            }
            set
            {
                windowSize = value;
            }
        }

        public FormWindowState WindowState
        {
            get
            {
                return windowState;
            }
            set
            {
                windowState = value;
            }
        }

        public double DockRightPortion
        {
            get
            {
                return dockRightPortion;
            }
            set
            {
                dockRightPortion = value;
            }
        }

        public int Splitter
        {
            get
            {
                return splitter;
            }
            set
            {
                splitter = value;
            }
        }
    }
}
