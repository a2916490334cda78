/*
 * Provides a drop-down editor for integer properties of a PropertyBag in a property grid.
 * EditValue finds the property spec whose name matches the edited descriptor, reads its Bottom and
 * Up bounds, and shows an LVIntEditorControl seeded with the current value. Each change in the
 * control is written straight back to the property, so the grid updates while the drop-down is
 * open.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;

namespace RaltaLia
{
	/// <summary>
	/// Drop-down editor for integer properties bounded by their property spec.
	/// </summary>
	internal class LVIntEditor : System.Drawing.Design.UITypeEditor
	{
		private ITypeDescriptorContext mContext;
		private int mIndex;

		public LVIntEditor()
		{
		}

		[ComVisible(true)]
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		[ComVisible(true)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = ((IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)));

			if (editorService == null)
				return null;

			// Kept so the ValueChanged handler, which gets no context argument, can write back to
			// the same property.
			mContext = context;
		

			/***********************************************/
			/** To determinate borns concerning the value **/
			/** what we want to change                    **/

			int i = 0;
			// If no spec name matches, both bounds stay 0 and mIndex keeps its earlier value.
			int max = 0;
			int min = 0;

			bool isTrouved = false;
			while(!isTrouved && i < ((PropertyBag)context.Instance).Properties.Count)
			{
				if(context.PropertyDescriptor.Name == ((PropertyBag)context.Instance).Properties[i].Name)
				{
					isTrouved = true;
					min = (int)((PropertyBag)context.Instance).Properties[i].Bottom;
					max = (int)((PropertyBag)context.Instance).Properties[i].Up;
					PropertyBag.PropertySpecDescriptor.ItemOfCurrentEditor = ((PropertyBag)context.Instance).Properties[i];
					mIndex = i;
				}
				i++;
			}

			/***********************************************/

		
			LVIntEditorControl mEditorControl = new LVIntEditorControl(Convert.ToInt32(context.PropertyDescriptor.GetValue(context.PropertyDescriptor).ToString()), min, max, 5, 1);
			
			mEditorControl.ValueChanged += new EventHandler(mEditorControl_ValueChanged);

			editorService.DropDownControl(mEditorControl);
		
			// DropDownControl blocks until the drop-down closes, so this returns the control's
			// final value.
			return Convert.ToInt32(mEditorControl.Value);
		}

		private void mEditorControl_ValueChanged(object sender, EventArgs e)
		{
			mContext.PropertyDescriptor.SetValue(mContext.PropertyDescriptor, ((LVIntEditorControl)sender).Value);
			PropertyBag.PropertySpecDescriptor.ItemOfCurrentEditor = ((PropertyBag)mContext.Instance).Properties[mIndex];		
		}
	}
}
