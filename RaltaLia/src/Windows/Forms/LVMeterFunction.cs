/*
 * Base class for a set of meter functions: it keeps an ordered list of LVFunction entries and an
 * index marking the current one, with -1 meaning none. Entries are reached by list position or by
 * FunctionID, which are separate keys, and several members convert between them. Subclasses supply
 * inputs, cloning, calculation and label translation through the virtual members. The base
 * versions of these return an empty list, the same instance or zero, or do nothing.
 */
using System;
using System.Collections;

namespace RaltaLia.Windows.Forms
{
	internal abstract class LVMeterFunction
	{
		public LVMeterFunction()
		{
			currentFunctionIndex=-1;
			functions=new ArrayList();
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public string [] Functions
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				string [] result=new string[functions.Count];

				for(int i=0; i<result.Length; i++)
					result[i]=((LVFunction)functions[i]).Name;

				return result;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public string [] Labels
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				string [] result=new string[functions.Count];

				for(int i=0; i<result.Length; i++)
					result[i]=((LVFunction)functions[i]).Label;

				return result;
			}

			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				// An array shorter than the list is rejected whole and no label changes; entries
				// past the list length are ignored.
				if(value.Length<functions.Count)
					return;

				for(int i=0; i<functions.Count; i++)
					((LVFunction)functions[i]).Label=value[i];
			}
		}
		
		protected int currentFunctionIndex;
		private ArrayList functions;

		[System.Runtime.InteropServices.ComVisible(true)]			
		public LVFunction GetFunctionFromID(int functionID)
		{
			for(int i=0; i<functions.Count; i++)
			{
				// With repeated IDs the first matching entry in list order is returned; no match
				// gives null.
				if(((LVFunction)functions[i]).FunctionID==functionID)
					return (LVFunction)functions[i];
			}

			return null;
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public LVFunction GetFunctionFromIndex(int functionIndex)
		{
			if(functionIndex<0 || functionIndex>=functions.Count)
				return null;

			return (LVFunction)functions[functionIndex];
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual LVFunction GetCurrentFunction()
		{
			return GetFunctionFromIndex(currentFunctionIndex);
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public void SetFunction(LVFunction function, int functionID)
		{
			for(int i=0; i<functions.Count; i++)
			{
				if(((LVFunction)functions[i]).FunctionID==functionID)
				{
					// The replacement keeps the old position, so currentFunctionIndex still points
					// at the same slot; an unknown ID changes nothing.
					functions[i]=function;
					return;
				}
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public string CurrentFunction
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				LVFunction current=GetFunctionFromIndex(currentFunctionIndex);
				// The entry found by index is looked up again by its ID, so if an earlier entry
				// shares that ID, the earlier entry's name is returned.
				LVFunction function=current!=null ? GetFunctionFromID(current.FunctionID) : null;

				if(function!=null)
					return function.Name;
				else
					return "";
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public int CurrentFunctionIndex
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get { return currentFunctionIndex; }
			[System.Runtime.InteropServices.ComVisible(true)]
			set 
			{
				// No range check: an out-of-range index makes GetCurrentFunction return null,
				// CurrentFunction return an empty string and CurrentFunctionID return -1.
				currentFunctionIndex=value;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public int CurrentFunctionID
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				if(currentFunctionIndex>=0 && currentFunctionIndex<functions.Count)
					return ((LVFunction)functions[currentFunctionIndex]).FunctionID;
				else
					return -1;
			}

			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				// The loop does not stop at a match, so with repeated IDs the last matching
				// position wins; an unknown ID leaves the index as it was.
				for(int i=0; i<functions.Count; i++)
				{
					if(((LVFunction)functions[i]).FunctionID==value)
						currentFunctionIndex=i;
				}
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public void AddFunction(string n, int i,  MeterMode m)
		{
			functions.Add(new LVFunction(n, i, m));
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public void AddFunction(string n,  MeterMode m)
		{
			// The ID is the list count before adding: with three entries the new one gets ID 3.
			// After RemoveFunction this count can equal an ID already in use.
			int functionID=functions.Count;
			functions.Add(new LVFunction(n, functionID, m));
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public void AddFunction(LVFunction function)
		{
			functions.Add(function);
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public void RemoveFunction(int functionID)
		{
			// Removal does not adjust currentFunctionIndex, so removing an entry before the
			// current one leaves the index pointing at the entry that followed it.
			LVFunction function=GetFunctionFromID(functionID);
			
			if(function!=null)
				functions.Remove(function);
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual ArrayList GetRequiredInputs()
		{
			return new ArrayList();
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual LVMeterFunction Clone()
		{
			return this;
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual LVMeterFunction Clone(int units)
		{
			return this;
		}
	
		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual void Translate()
		{
			// Translate the labels for the functions
			for(int i=0; i<functions.Count; i++)
			{
				LVFunction function=(LVFunction)functions[i];
				function.Translate();
			}
			// Translate the name and description of the meter function
			TranslateLabel();
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual double CalculateCurrentFunction(int meterIndex, object inputData)
		{
			return 0;
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public virtual void TranslateLabel()
		{
		}
	}
}
