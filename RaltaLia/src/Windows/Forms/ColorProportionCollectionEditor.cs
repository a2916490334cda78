using System;
using System.ComponentModel.Design;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Designer editor of LVGaugeControl.ColorProportions: the list holds ColorProportion items.
	/// </summary>
	internal class ColorProportionCollectionEditor : CollectionEditor
	{
		public ColorProportionCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(ColorProportion);
		}
	}
}
