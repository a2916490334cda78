namespace RaltaLia.Windows.Forms
{
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	/// <summary>
	/// Fournisseur de propriété.
	/// </summary>
	[ProvideProperty("TranslationID", typeof(Component)),ToolboxBitmap(typeof(LVLanguagePropertyProvider), "Resources.LVLanguagePropertyProvider.bmp")]
	internal class LVLanguagePropertyProvider : System.ComponentModel.Component, IExtenderProvider
	{
		#region Constates

		/// <summary>
		/// Empty string is the "no ID" value that the translatable controls test for.
		/// </summary>
		private const string DEFAULT_TEXT = "";
		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur.
		/// </summary>
		/// <param name="paramContainer"></param>
		public LVLanguagePropertyProvider(System.ComponentModel.IContainer paramContainer)
		{
			// Maps a component to its TranslationID; the key is the object itself, so it stays
			// referenced until the provider is dropped.
			mComponentsTable = new Hashtable();
			// Adding to the container lets the designer dispose the provider with the form.
			paramContainer.Add(this);
		}
		#endregion

		#region Attributs
		private Hashtable mComponentsTable;
		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur.
		/// </summary>
		public LVLanguagePropertyProvider()
		{
			mComponentsTable = new Hashtable();

		}

		#endregion

		#region Methodes

		/// <summary>
		/// Methode : Reçoit l'id de traduction.
		/// </summary>
		/// <param name="paramObject">Composant dont on désire extraire l'ID de traduction.</param>
		/// <returns>ID de traduction en chaine de caractères.</returns>
		[Category("Language"), DefaultValue("")]
		[Description("The ID in the resources file.")]
		[ComVisible(true)]
		public string GetTranslationID(object paramObject)
		{
			// Missing keys and null values both give DEFAULT_TEXT, so callers test only for the
			// empty string.
			if (mComponentsTable.ContainsKey(paramObject)
				&& mComponentsTable[paramObject] != null)
			{
				return (string) mComponentsTable[paramObject];
			}
			else
			{
				return DEFAULT_TEXT;
			}
		}

		/// <summary>
		/// Methode : permet d'assigner un ID de traduction.
		/// </summary>
		/// <param name="paramObject">Composant à qui on associe l'ID de traduction.</param>
		/// <param name="paramString">Traduction.</param>
		[ComVisible(true)]
		public void SetTranslationID(object paramObject, string paramString)
		{
			// Overwrites any earlier ID; passing null effectively clears the entry.
			mComponentsTable[paramObject] = paramString;
		}

		#endregion

		#region CanExtend
		/// <summary>
		/// Event d'extension.
		/// </summary>
		/// <param name="paramTarget">Composant auquel s'affiche la propriété TranslationID.</param>
		/// <returns></returns>
		bool IExtenderProvider.CanExtend(object paramTarget)
		{
			// Only these types show TranslationID in the designer; menu, toolbar and status panel
			// items are not Controls, so they are listed separately.
			return (paramTarget is Control ||
				paramTarget is MenuItem ||
				paramTarget is ToolBarButton ||
				paramTarget is StatusBarPanel);
		}
		#endregion
	}
}
