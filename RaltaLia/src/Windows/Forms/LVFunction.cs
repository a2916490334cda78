/*
 * Holds one selectable meter function: a display name, an editable label, a numeric ID and the
 * MeterMode it carries. The two index properties store nothing here and pass straight through to
 * that MeterMode and its current units, and Translate hands translation on to the same object.
 */
namespace RaltaLia.Windows.Forms
{
	internal class LVFunction
	{
		public LVFunction(string n, int i, MeterMode m)
		{
			name=n;
			// Label starts as a copy of the name and can later be replaced, for example by
			// LVMeterFunction.Labels, while Name keeps the original text.
			label=n;
			functionID=i;
			modes=m;
		}

		private string name;		
		[System.Runtime.InteropServices.ComVisible(true)]			
		public string Name
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return name; }
			[System.Runtime.InteropServices.ComVisible(true)]
			set { name = value; }
		}

		private string label;		
		[System.Runtime.InteropServices.ComVisible(true)]			
		public string Label
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return label; }
			[System.Runtime.InteropServices.ComVisible(true)]
			set { label = value; }
		}

		private int functionID;		
		[System.Runtime.InteropServices.ComVisible(true)]			
		public int FunctionID
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return functionID;}
			[System.Runtime.InteropServices.ComVisible(true)]
			set { functionID = value; }
		}
		
		private MeterMode modes;				
		[System.Runtime.InteropServices.ComVisible(true)]			
		public MeterMode Modes
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return modes; }
			[System.Runtime.InteropServices.ComVisible(true)]
			set { modes = value; }
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public int CurrentModeIndex
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return modes.CurrentModeIndex; }
			[System.Runtime.InteropServices.ComVisible(true)]
			set { modes.CurrentModeIndex=value; }
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public int CurrentUnitsIndex
		{
			// Reads through the mode object's CurrentUnits, so the value belongs to whichever
			// units object that mode currently exposes.
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return modes.CurrentUnits.CurrentUnitIndex; }
			[System.Runtime.InteropServices.ComVisible(true)]
			set { modes.CurrentUnits.CurrentUnitIndex=value; }
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public override string ToString()
		{
			// Lists that show this object through ToString display Name, not Label.
			return name;
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public void Translate()
		{
			if(modes!=null)
				modes.Translate();
		}
	}
}
