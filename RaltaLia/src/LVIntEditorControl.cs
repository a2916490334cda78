using System;
using System.Windows.Forms;

namespace RaltaLia
{
	/// <summary>
	/// Drop-down slider of LVIntEditor: picks an int between min and max, moving by largeStep on
	/// a page and by smallStep on an arrow key.
	/// </summary>
	internal class LVIntEditorControl : UserControl
	{
		private TrackBar mTrackBar;

		public event EventHandler ValueChanged;

		public LVIntEditorControl(int value, int min, int max, int largeStep, int smallStep)
		{
			mTrackBar = new TrackBar();
			mTrackBar.Minimum = min;
			mTrackBar.Maximum = max;
			mTrackBar.Value = Math.Max(min, Math.Min(max, value));
			mTrackBar.LargeChange = largeStep;
			mTrackBar.SmallChange = smallStep;
			mTrackBar.Dock = DockStyle.Fill;
			mTrackBar.ValueChanged += new EventHandler(OnValueChanged);
			Controls.Add(mTrackBar);
			Height = mTrackBar.PreferredSize.Height;
		}

		public int Value
		{
			get { return mTrackBar.Value; }
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}
	}
}
