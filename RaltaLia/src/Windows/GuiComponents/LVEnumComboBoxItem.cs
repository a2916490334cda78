using System.Windows.Forms;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// A grid cell holding an LVEnumComboBoxes; LVStaticColumn makes it by its type name.
	/// </summary>
	internal class LVEnumComboBoxItem : LVStaticItem
	{
		public LVEnumComboBoxItem(Form paramParentForm)
		{
			mControl = new LVEnumComboBoxes();
			mParentForm = paramParentForm;
		}
	}
}
