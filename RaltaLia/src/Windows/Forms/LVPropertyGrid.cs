/*
 * Reads and moves a PropertyGrid's label-column splitter by using reflection to reach its
 * non-public gridView field and that object's MoveSplitterTo method and InternalLabelWidth
 * property.
 */
using System.Reflection;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	internal class LVPropertyGrid : PropertyGrid
	{
		[System.Runtime.InteropServices.ComVisible(true)]			
		public void SetSplitterTo(int value)
		{
			// Any reflection failure is swallowed, so the call then does nothing.
			try
			{
				object grid = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
				grid.GetType().GetMethod("MoveSplitterTo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { value });
			}
			catch
			{
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]			
		public int GetSplitterPos()
		{
			// Unlike SetSplitterTo, this catches nothing, so a missing member surfaces as an
			// exception.
			object grid = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
			return (int)grid.GetType().GetProperty("InternalLabelWidth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid, null);
		}

	}
}
