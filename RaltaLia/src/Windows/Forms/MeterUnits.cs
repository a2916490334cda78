using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;

namespace RaltaLia.Windows.Forms {
	/// <summary>
	/// MeterUnits class.
	/// This handles all the translations between different device units.
	/// </summary>
	internal abstract class MeterUnits {
		
		#region MeterUnits Fields

		protected int currentUnitIndex;
		protected int baseUnitDigitalIndex;
		protected int baseUnitAnalogIndex;

		/// <summary>
		/// The list holds units of both device types; the public indexes below count only units of
		/// the current type.
		/// </summary>
		ArrayList units;

		DeviceType currentType;
		internal class Unit {
			string scale;
			string name;
			DeviceType type;

			internal Unit(string s, string n, DeviceType t) {
				scale = s;
				name = n;
				type = t;
			}

			internal string Name{
				get{ return name; }
				set{ name = value; }
			}
			internal string Scale{
				get{ return scale; }
				set{ scale = value; }
			}
			internal string FullName{
				get{ 
					// Examples: scale "1000" and name "V" give "1000 V"; an empty scale gives "V";
					// an empty name gives the scale alone.
					if(scale != "" && name != ""){
						return scale + " " + name;
					} else if(scale == "" && name != ""){
						return name;
					}
					return scale; }
			}
			internal DeviceType DeviceType{
				get{ return type; }
				set{ type = value; }
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public MeterUnits() {
			currentUnitIndex = -1;
			baseUnitDigitalIndex = -1;
			baseUnitAnalogIndex = -1;
			units = new ArrayList();
			currentType = DeviceType.Digital;
		}

		#endregion

		#region MeterUnits Methods

		/// <summary>
		/// Gets the units the device supports.
		/// </summary>
		[ComVisible(true)]
		public string [] Units{
			[ComVisible(true)]
			get{
				string [] ret = new string[units.Count];
				for(int i = 0; i < ret.Length; i++){
					ret[i] = ((Unit)units[i]).FullName;
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets the unit that is status OFF currently.
		/// </summary>
		[ComVisible(true)]
		public string BaseUnit{
			[ComVisible(true)]
			get{
				int baseIndex;
				if(currentType == DeviceType.Analog){
					baseIndex = baseUnitAnalogIndex;
				} else {
					baseIndex = baseUnitDigitalIndex;
				}
				if(baseIndex < 0 || baseIndex >= units.Count){
					return "";
				}
				return ((Unit)units[baseIndex]).FullName;
			}
		}

		/// <summary>
		/// Gets or sets the index of the unit that is status off depending
		/// on the device type.
		/// </summary>
		[ComVisible(true)]
		public int BaseUnitIndex{
			[ComVisible(true)]
			get{ 
				int index;
				if(currentType == DeviceType.Analog){
					index = baseUnitAnalogIndex;
				} else {
					index = baseUnitDigitalIndex;
				}
				return index;
			}
			[ComVisible(true)]
			set{ 
				int index;

				if(value >= units.Count) {
					index = units.Count - 1;
				} else if(value < 0) {
					index = 0;
				} else {
					index = value;
				}
				if(currentType == DeviceType.Analog){
					baseUnitAnalogIndex = index;
				} else {
					baseUnitDigitalIndex = index;
				}
			}
		}

		/// <summary>
		/// Gets the current unit in full text (scale and name).
		/// </summary>
		[ComVisible(true)]
		public string CurrentUnit{
			[ComVisible(true)]
			get{
				if(currentUnitIndex < 0 || currentUnitIndex >= units.Count){
					return "";
				}
				return ((Unit)units[currentUnitIndex]).FullName;
			}
		}

		/// <summary>
		/// Gets the scale of the current unit.
		/// </summary>
		[ComVisible(true)]
		public double CurrentScale{
			[ComVisible(true)]
			get{
				if(currentUnitIndex < 0 || currentUnitIndex >= units.Count || ((Unit)units[currentUnitIndex]).Scale == ""){
					return 0.0;
				}
				// The invariant culture makes a scale such as "0.001" parse the same way under any
				// system locale; an empty scale returns 0.0 instead of parsing.
				return double.Parse(((Unit)units[currentUnitIndex]).Scale, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Gets the current single unit name (no scale included).
		/// </summary>
		[ComVisible(true)]
		public string CurrentSingleUnit{
			[ComVisible(true)]
			get{
				if(currentUnitIndex < 0 || currentUnitIndex >= units.Count){
					return "";
				}
				return ((Unit)units[currentUnitIndex]).Name;
			}
		}

		
		/// <summary>
		/// Gets the supported device units for the current type.
		/// </summary>
		[ComVisible(true)]
		public string[] DeviceUnits{
			[ComVisible(true)]
			get{
				ArrayList list = new ArrayList();
				for(int i = 0; i < units.Count; i++){
					// The result is filtered by device type, so its positions match the
					// CurrentUnitIndex getter, not the raw list.
					if(((Unit)units[i]).DeviceType == CurrentType){
						list.Add(((Unit)units[i]).FullName);
						
					}
				}
				return ((string [])list.ToArray(typeof(string))); 
			}
		}

		/// <summary>
		/// Gets or sets the CurrentUnitIndex.
		/// </summary>
		[ComVisible(true)]
		public int CurrentUnitIndex{
			[ComVisible(true)]
			get{
				// The getter turns the raw index into a position among units of the current type.
				// For example, with [analog A, digital D1, digital D2], raw index 2 and type
				// Digital, it returns 1.
				if(currentUnitIndex < 0 || currentUnitIndex >= units.Count){
					return currentUnitIndex;
				}
				int index = 0;
				for(int i = 0; i < units.Count; i++){
					if(((Unit)units[i]).DeviceType == currentType){
						if(((Unit)units[i]) == ((Unit)units[currentUnitIndex])){
							return index;
						}
						index++;
					}
				}
				return currentUnitIndex;
			}
			[ComVisible(true)]
			set{  
				// The value is a position among units of the current type, and it wraps against
				// the count of units of that type first.
				int indexSet = value;
				int indCount = 0;
				int typeCount = 0;
				for(int i = 0; i < units.Count; i++){
					if(((Unit)units[i]).DeviceType == currentType) typeCount++;
				}

				bool match = false;
				if(indexSet >= typeCount) {
					indexSet = 0;
				} else if(indexSet < 0) {
					indexSet = typeCount - 1;
				}
				for(int i = 0; i < units.Count; i++){
					if(((Unit)units[i]).DeviceType == currentType){
						indCount++;
						if(indCount == (indexSet + 1)){
							currentUnitIndex = i;
							match = true;
							break;
						}
					}
				}
				// if no match then get the first unit of currentlyType
				if(!match){
					for(int i = 0; i < units.Count; i++){
						if(((Unit)units[i]).DeviceType == currentType){
							// found it so set, exit cause this is the first of this type
							currentUnitIndex = i;
							break;
						}
					}
				}
				// just in case nothing matched for some reason.
				if(currentUnitIndex >= units.Count || currentUnitIndex < 0) currentUnitIndex = 0;
			}
		}

		/// <summary>
		/// Gets or sets CurrentType.
		/// </summary>
		[ComVisible(true)]
		public DeviceType CurrentType{
			[ComVisible(true)]
			get{ return currentType; }
			[ComVisible(true)]
			set{ 
				currentType = value;
				// check currentUnitIndex as well
				if(CurrentUnitIndex >= 0 && CurrentUnitIndex < units.Count){
					// The loop steps through the units until one with a type bit in common with
					// the current type is found, and stops once the index comes back to where it
					// started.
					int count = currentUnitIndex; // to stop infinite loop.
					// DeviceType is tested bitwise here, unlike the equality checks elsewhere in
					// this class.
					while((((Unit)units[currentUnitIndex]).DeviceType & currentType) == 0){
						currentUnitIndex = (currentUnitIndex + 1) % units.Count;
						if(count == currentUnitIndex){
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds a unit definition.
		/// </summary>
		/// <param name="s">The unit scale.</param>
		/// <param name="n">The unit name.</param>
		/// <param name="t">The device type.</param>
		/// <param name="b">Whether device is at base status.</param>
		[ComVisible(true)]
		public void AddUnit(string s, string n, DeviceType t, bool b){
			bool match = false;
			int index = units.Add(new Unit(s, n, t));
			if(b){
				// Only the first base unit of each type is kept, and it becomes current only if
				// its type is the current type.
				if(t == DeviceType.Analog && baseUnitAnalogIndex == -1){
					baseUnitAnalogIndex = index;
					match = true;
				} else if(t == DeviceType.Digital && baseUnitDigitalIndex == -1){
					baseUnitDigitalIndex = index;
					match = true;
				}
				if(t == currentType){
					if (match)
						currentUnitIndex = index;
				}
			}
		}

		/// <summary>
		/// Converts between units available.
		/// </summary>
		/// <param name="val">Value to convert</param>
		/// <param name="unitFrom">Unit value converting from</param>
		/// <param name="unitTo">Unit value converting to</param>
		/// <returns>Converted value</returns>
		[ComVisible(true)]
		public abstract double Convert(double val, int unitFrom, int unitTo);

		#endregion
	}
}
