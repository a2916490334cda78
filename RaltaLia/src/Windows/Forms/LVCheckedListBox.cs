using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	#region LVCheckedListBox Class
	/// <summary>
	/// Summary description for LVCheckedListBox.
	/// </summary>
	[ToolboxBitmap(typeof(LVCheckedListBox), "Resources.LVCheckedListBox.bmp")]
	internal class LVCheckedListBox
		: System.Windows.Forms.CheckedListBox
	{
		#region Constructors

		public LVCheckedListBox():base()
		{}

		/// <summary>
		/// Construit un control de type CheckedListBox qui peut etre Translate.
		/// </summary>
		public LVCheckedListBox(LVTranslatableContent[] paramLVTranslatableContent)
		{
			// Parents are set before the items are added, so every nested content already points
			// to this list.
			this.SetParents(paramLVTranslatableContent);
			this.Items.AddRange(paramLVTranslatableContent);
		}
		#endregion
	
		#region Overrided Methods
		protected override void Dispose(bool disposing)
		{
			// Items of type LVTranslatableContent are owned by the list and disposed with it.
			// Other item types are left alone.
			for (int i=0; i< Items.Count; i++)
			{
				if((Items[i] is LVTranslatableContent)==true)	
					((LVTranslatableContent)Items[i]).Dispose();
			}	
			base.Dispose(disposing);
		}
		#endregion
	
		#region Private Methods
		/// <summary>
		/// Permet de rajouter les references vers l'objet propritaire du LVLanguagePropertyProvider aux objets qui ont ete construit avant 
		/// que la collection Translatable ne soit construite.
		/// </summary>
		protected void SetParents(LVTranslatableContent[] aContents)
		{
			for(int i=0; i<aContents.Length; i++)
			{
				aContents[i].Parent = this;
				if(aContents[i].TranslatableContent != null && aContents[i].TranslatableContent.Length != 0)
					SetParents(aContents[i].TranslatableContent);
			}
		}
		#endregion
	}
	#endregion
}
