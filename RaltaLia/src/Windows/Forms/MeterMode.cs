using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;

namespace RaltaLia.Windows.Forms {
	/// <summary>
	/// MeterMode class.
	/// This has a list of modes available for a device type.
	/// </summary>
	internal abstract class MeterMode {
		
		#region MeterMode Fields

		/// <summary>
		/// isBase is protected and only read in AddMode, where it decides whether a base mode also
		/// becomes the current one.
		/// </summary>
		protected bool isBase;
		protected int currentModeIndex;
		protected int baseModeDigitalIndex;
		protected int baseModeAnalogIndex;
		protected int [] doubleModeSwitchArray;
		protected int doubleModeSwitch;

		ArrayList modes;
		DeviceType currentType;
		internal class Mode{
			internal string name;
			MeterUnits units;

			internal Mode(string n, MeterUnits u) {
				name = n;
				units = u;
			}

			internal string Name
			{
				get{ return name; }
				set{ name = value; }
			}
			internal MeterUnits Units
			{
				get{ return units; }
				set{ units = value; }
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public MeterMode() {
			isBase = true;
			// -1 means no mode is selected; the getters below return "" or null for it.
			currentModeIndex = -1;
			baseModeDigitalIndex = -1;
			baseModeAnalogIndex = -1;
			// Two slots, each holding a mode index that DoubleModeSwitch toggles between.
			doubleModeSwitchArray = new int[2];
			doubleModeSwitch	= -1;
			modes = new ArrayList();
			currentType = DeviceType.Digital;
		}

		#endregion

		#region MeterMode Methods

		/// <summary>
		/// Modes available.
		/// </summary>
		[ComVisible(true)]
		public string [] Modes{
			[ComVisible(true)]
			get{
				string [] ret = new string[modes.Count];
				for(int i = 0; i < ret.Length; i++){
					ret[i] = ((Mode)modes[i]).Name;
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets the available units for the specified mode.
		/// </summary>
		/// <param name="mode">The mode name.</param>
		/// <returns>Available units.</returns>
		[ComVisible(true)]
		public string [] Units(string mode){
			for(int i = 0; i < modes.Count; i++){
				if(((Mode)modes[i]).Name == mode){
					return ((Mode)modes[i]).Units.Units;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the mode that is status off in current mode depending
		/// on device type.
		/// </summary>
		[ComVisible(true)]
		public string BaseMode{
			[ComVisible(true)]
			get{
				int baseIndex;
				// The base mode is kept separately for analog and digital, and this picks the one
				// for the current device type.
				if(currentType == DeviceType.Analog){
					baseIndex = baseModeAnalogIndex;
				} else {
					baseIndex = baseModeDigitalIndex;
				}
				if(baseIndex < 0 || baseIndex >= modes.Count){
					return "";
				}
				return ((Mode)modes[baseIndex]).Name;
			}
		}

		/// <summary>
		/// Gets or sets the baseModeIndex depending on
		/// current device type.
		/// </summary>
		[ComVisible(true)]
		public int BaseModeIndex{
			[ComVisible(true)]
			get{ 
				int index;
				if(currentType == DeviceType.Analog){
					index = baseModeAnalogIndex;
				} else {
					index = baseModeDigitalIndex;
				}
				return index;
			}
			[ComVisible(true)]
			set{ 
				int index;

				// The setter clamps rather than wraps. With no modes, Count - 1 stores -1, which
				// BaseMode reads as "no base".
				if(value >= modes.Count) {
					index = modes.Count - 1;
				} else if(value < 0) {
					index = 0;
				} else {
					index = value;
				}
				if(currentType == DeviceType.Analog){
					baseModeAnalogIndex = index;
				} else {
					baseModeDigitalIndex = index;
				}
			}
		}

		/// <summary>
		/// Gets or sets MeterModes DeviceType.
		/// </summary>
		[ComVisible(true)]
		public DeviceType CurrentType{
			[ComVisible(true)]
			get{ return currentType; }
			[ComVisible(true)]
			set{ 
				currentType = value;
				// The device type is pushed into every mode's units so that their unit lists
				// follow the same type.
				for(int i = 0; i < modes.Count; i++){
					((Mode)modes[i]).Units.CurrentType = currentType;
				}
			}
		}

		/// <summary>
		/// Gets the current mode name.
		/// </summary>
		[ComVisible(true)]
		public string CurrentMode{
			[ComVisible(true)]
			get{
				if(currentModeIndex < 0 || currentModeIndex >= modes.Count){
					return "";
				}
				return ((Mode)modes[currentModeIndex]).Name;
			}
		}

		/// <summary>
		/// Gets the units of the current mode.
		/// </summary>
		[ComVisible(true)]
		public MeterUnits CurrentUnits{
			[ComVisible(true)]
			get{
				if(currentModeIndex < 0 || currentModeIndex >= modes.Count){
					return null;
				}
				return ((Mode)modes[currentModeIndex]).Units;
			}
		}

		/// <summary>
		/// Gets the available DeviceUnits for current mode depending on current
		/// device type.
		/// </summary>
		[ComVisible(true)]
		public string [] DeviceUnits{
			[ComVisible(true)]
			get{
				if(modes.Count == 0) return new string[0];
				if(currentModeIndex < 0 || currentModeIndex >= modes.Count){
					return new string[0];
				}
				return ((Mode)modes[currentModeIndex]).Units.DeviceUnits;
			}
		}

		/// <summary>
		/// Gets or sets the current mode by index.
		/// </summary>
		[ComVisible(true)]
		public int CurrentModeIndex{
			[ComVisible(true)]
			get{ return currentModeIndex; }
			[ComVisible(true)]
			set{ 
				// This wraps instead of clamping: one past the end becomes 0 and -1 becomes the
				// last mode, so stepping with ++ and -- cycles. With no modes, a negative value
				// stores -1.
				if(value >= modes.Count) {
					currentModeIndex = 0;
				} else if(value < 0) {
					currentModeIndex = modes.Count - 1;
				} else {
					currentModeIndex = value;
				}
			}
		}

		/// <summary>
		/// Gets the number of modes available.
		/// </summary>
		[ComVisible(true)]
		public int Count{
			[ComVisible(true)]
			get{ 
				return modes.Count;
			}
		}

		/// <summary>
		/// Gets or sets the DoubleModeSwitchArray.
		/// </summary>
		[ComVisible(true)]
		public int [] DoubleModeSwitchArray{
			[ComVisible(true)]
			get{ return doubleModeSwitchArray; }
			[ComVisible(true)]
			set{ doubleModeSwitchArray = value; }
		}

		/// <summary>
		/// Gets or sets the DoubleModeSwitch.
		/// </summary>
		[ComVisible(true)]
		public int DoubleModeSwitch{
			[ComVisible(true)]
			get{ return doubleModeSwitch; }
			[ComVisible(true)]
			set{ doubleModeSwitch = value; 
				// The switch wraps over the array the same way, and the selected array entry then
				// sets the current mode through the wrapping CurrentModeIndex.
				if(doubleModeSwitch >= doubleModeSwitchArray.Length){
					doubleModeSwitch = 0;
				} else if(doubleModeSwitch < 0){
					doubleModeSwitch = doubleModeSwitchArray.Length - 1;
				}
				// set the CurrentModeIndex to the value of switch status in array.
				CurrentModeIndex = doubleModeSwitchArray[doubleModeSwitch];
			}
		}

		/// <summary>
		/// Adds a mode.
		/// </summary>
		/// <param name="n">The mode name.</param>
		/// <param name="u">Supported units for mode.</param>
		/// <param name="b">Flag to set is base.</param>
		[ComVisible(true)]
		public void AddMode(string n, MeterUnits u, bool b)	{
			// The base flag records the index for the current device type only, and a later base
			// mode of that type replaces the earlier one.
			int index = modes.Add(new Mode(n, u));
			if(b){
				if(currentType == DeviceType.Analog){
					baseModeAnalogIndex = index;
				} else {
					baseModeDigitalIndex = index;
				}
				if(isBase){
					currentModeIndex = index;
				}
			}
		}

		/// <summary>
		/// Gets the current mode index.
		/// </summary>
		/// <returns>The current mode index.</returns>
		[ComVisible(true)]
		public virtual int GetCurrentModeInt(){
			return CurrentModeIndex;
		}

		/// <summary>
		/// This method translates the deviceUnit strings.
		/// </summary>
		[ComVisible(true)]
		public virtual void Translate(){
			// The indexes are saved before Clear because InitMode rebuilds the list.
			int currModeIndex = currentModeIndex;
			int doubleMode = doubleModeSwitch;
			Clear();
			InitMode();
			// Restoring through the property wraps the index if the rebuilt list is shorter. The
			// switch is written to the field directly, so the mode is not reselected from the
			// switch array.
			CurrentModeIndex = currModeIndex;
			doubleModeSwitch = doubleMode;
		}

		/// <summary>
		/// This method clones this object.
		/// </summary>
		/// <returns>A cloned object of this object.</returns>
		[ComVisible(true)]
		public MeterMode Clone(){
			// MemberwiseClone is shallow: the clone shares the modes list and the switch array
			// with this object, so Clear or Translate on either affects both.
			return ((MeterMode)(this.MemberwiseClone()));
		}

		/// <summary>
		/// Removes any added modes.
		/// </summary>
		protected void Clear(){
			modes.Clear();
		}

		/// <summary>
		/// Subclasses fill the list here through AddMode; Translate calls it after Clear.
		/// </summary>
		protected abstract void InitMode();

		#endregion
	}
}
