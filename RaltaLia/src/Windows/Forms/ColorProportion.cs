using System.Drawing;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// One colour band of an LVGaugeControl: its colour and its share of the gauge height in
	/// percent. The shares of a gauge add up to 100.
	/// </summary>
	internal class ColorProportion
	{
		private int mProportion;
		private Color mColor;

		public int Proportion
		{
			get { return mProportion; }
			set { mProportion = value; }
		}

		public Color Color
		{
			get { return mColor; }
			set { mColor = value; }
		}
	}
}
