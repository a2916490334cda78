using System;
using System.Resources;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// A list item (combo box, list box, list view, column header, domain up-down) whose text is
	/// the resource string of its id in the current language. It follows LVLanguage.Translate
	/// itself, so the control that shows it only has to redraw it.
	/// </summary>
	internal class LVTranslatableContent : ITranslatable
	{
		/// <summary>
		/// The resource key; also the text shown until a translation is found.
		/// </summary>
		public string mId;
		/// <summary>
		/// The contents of the other columns of a list view row.
		/// </summary>
		public LVTranslatableContent[] mLVTranslatableContent = new LVTranslatableContent[0];
		protected string mText;
		private Control mParent;
		private int mOwners;

		public LVTranslatableContent(string aId)
		{
			mId = aId;
			mText = aId;
			LVLanguage.Translate += new EventHandler(this.OnTranslate);
		}

		/// <summary>
		/// The control that shows this content; its nearest ITranslatableContainer gives the texts.
		/// </summary>
		public Control Parent
		{
			get { return mParent; }
			set
			{
				mParent = value;
				if (value != null)
					mOwners++;
			}
		}

		public LVTranslatableContent[] TranslatableContent
		{
			get { return mLVTranslatableContent; }
		}

		public virtual void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			ResourceManager lResourceManager = null;
			for (Control c = mParent; c != null && lResourceManager == null; c = c.Parent)
			{
				if (c is ITranslatableContainer)
					lResourceManager = ((ITranslatableContainer)c).GetRessMgr();
			}
			if (lResourceManager == null)
				lResourceManager = ((LVTranslateEventArgs)paramEvent).ResourceManager;
			string lText = lResourceManager == null ? null : lResourceManager.GetString(mId);
			if (lText != null && lText != "")
				mText = lText;
		}

		/// <summary>
		/// Several controls may show the same content (LVEnumComboBoxes shares them); it stops
		/// following the language when the last of them lets it go, and keeps its text.
		/// </summary>
		public void Dispose()
		{
			mOwners--;
			if (mOwners <= 0)
				LVLanguage.Translate -= new EventHandler(this.OnTranslate);
		}

		public override string ToString()
		{
			return mText;
		}
	}
}
