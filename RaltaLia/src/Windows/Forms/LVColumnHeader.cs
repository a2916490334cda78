/*
 * Column header whose text follows an LVTranslatableContent. Each LVLanguage.Translate event
 * copies the content's ToString into Text, and Dispose unsubscribes and disposes the content it
 * was given.
 */
using System;
using System.Windows.Forms;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVColumnHeader Class
	/// <summary>
	/// Summary description for LVColumnHeader.
	/// </summary>
	internal class LVColumnHeader
		:System.Windows.Forms.ColumnHeader, ITranslatable
	{
		#region Members
		private LVTranslatableContent mLVTranslatableContent;
		#endregion 
		
		#region Constructors
		public LVColumnHeader(LVTranslatableContent paramLVTranslatableContent)
			:base()
		{
			mLVTranslatableContent = paramLVTranslatableContent;
			// The content must not be null, since it is dereferenced at once.
			mLVTranslatableContent.Parent = null;
			LVLanguage.Translate +=new EventHandler(this.OnTranslate);
		}
		#endregion
	
		#region Public Properties
		[ComVisible(true)]
		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			// Text is set only on translation events, so it stays at its default until the first
			// one.
			this.Text = mLVTranslatableContent.ToString();
		}
		#endregion
		
		#region Overrided Methods
		protected override void Dispose(bool disposing)
		{
			LVLanguage.Translate -= new EventHandler(OnTranslate);
			mLVTranslatableContent.Dispose();
			base.Dispose (disposing);
		}
		#endregion
	}
	#endregion
}
