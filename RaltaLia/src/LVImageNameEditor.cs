using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using RaltaLia;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia
{
	/// <summary>
	/// File name editor used to select an image file.
	/// </summary>
    internal class LVImageNameEditor: FileNameEditor
	{
		public LVImageNameEditor()
		{
	
		}

		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the 
		/// GetEditStyle method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="provider">A service provider object through which editing services may be obtained.</param>
		/// <param name="value">An object representing the type of value this editor is editing.</param>
		/// <returns>The new value of the edited object. If the value of the object hasn't changed, 
		///	this method returns the same object it was passed.</returns>
		[ComVisible(true)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Multiselect = false;
			dialog.Filter = LVLanguage.GetText("LKEY_12", Assembly.GetExecutingAssembly());
			dialog.CheckFileExists = true;
			// The dialog result is ignored; a cancel leaves FileName empty, so the value is
			// returned unchanged.
			dialog.ShowDialog();

			if (dialog.FileName == "")
				return value;
			else
				return dialog.FileName;
		}
	}
}
