/*
 * Holds a meter type's name and numeric ID together with an LVMeterFunction, and passes requests
 * for required inputs and the current function on to that object; ToString returns the name, so a
 * list showing these objects shows their names.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms {
	/// <summary>
	/// LVMeterType.
	/// </summary>
	internal class LVMeterType {
		private string name;
		private int typeID;
		/// <summary>
		/// Both forwarding methods below call into this object, so it must be set before either is
		/// used.
		/// </summary>
		private LVMeterFunction functions;

		public LVMeterType(string n, int i, LVMeterFunction f){
			name = n;
			typeID = i;
			functions = f;
		}

		[ComVisible(true)]
		public string Name{
			[ComVisible(true)]
			get{ return name; }
			[ComVisible(true)]
			set{ name = value; }
		}
		[ComVisible(true)]
		public int MeterTypeID{
			[ComVisible(true)]
			get { return typeID; }
			[ComVisible(true)]
			set{ typeID = value; }
		}
		[ComVisible(true)]
		public LVMeterFunction Functions{
			[ComVisible(true)]
			get{ return functions; }
			[ComVisible(true)]
			set{ functions = value; }
		}

		[ComVisible(true)]
		public override string ToString(){
			return name;
		}

		[ComVisible(true)]
		public ArrayList GetRequiredInputs(){
			// Returns whatever list the function object builds.
			return functions.GetRequiredInputs();
		}

		[ComVisible(true)]
		public LVFunction GetCurrentFunction(){
			return functions.GetCurrentFunction();
		}
	}
}
