/*
 * Formats an integer as two hex digits and as the four-bit binary text of its high and low
 * nibbles.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia
{
	internal class LVHexBinDisplay
	{
		private int dataValue;

		public LVHexBinDisplay(int data){
			this.dataValue = data;
		}

		[ComVisible(true)]
		public string GetHexValue(){
			return String.Format("{0:X2}", this.dataValue);
		}

		[ComVisible(true)]
		public string GetHighBin(){
			// The binary digits are parsed back as a decimal number so the 0000 format can pad
			// them; 165 gives 10, then "1010", 1010 and "1010".
			int temp = Convert.ToInt32(Convert.ToString(this.dataValue / 16, 2), 10);
			return String.Format("{0:0000}", temp);
		}

		[ComVisible(true)]
		public string GetLowBin(){
			int temp = Convert.ToInt32(Convert.ToString(this.dataValue  - this.dataValue / 16 * 16, 2), 10);
			return String.Format("{0:0000}", temp);
		}

	}
}
