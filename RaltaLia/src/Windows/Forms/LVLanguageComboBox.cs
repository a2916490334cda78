namespace RaltaLia.Windows.Forms
{
	using RaltaLia.Localization;
	using System.Globalization;
	using System.IO;
	using System;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ComboBox étendue pour l'internationnalisation.
	/// </summary>
	internal class LVLanguageComboBox : ComboBox
	{
		#region LVLanguageComboBox

		/// <summary>
		/// Constructeur
		/// </summary>
		public LVLanguageComboBox() : base()
		{
			// DropDownList keeps the user from typing text, so every item stays one that the
			// Generate methods added.
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Method that generates the languages available in the comboBox.
		/// </summary>
		/// <param name="aStartUpPath">Path to the directory which contains the executable</param>
		/// <param name="aDefaultLanguage">Default language of the Executable</param>
		[ComVisible(true)]
		public void GenerateLanguage(string aStartUpPath, string aDefaultLanguage)
		{
			// Only neutral cultures, such as "fr", are offered; a culture appears only when a
			// folder with its name exists next to the executable.
			CultureInfo[] ci;
			//we obtain the neutral language known.
			ci = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
			//we clear the list
			this.Items.Clear();


			for(int cptr=0;cptr<ci.Length;cptr++)
			{
				//We verify if we find the directory cultureInfo.Name
				if(Directory.Exists(aStartUpPath+ "\\" + ci[cptr].Name))
				{
					// The invariant culture has an empty name and would match the start-up folder
					// itself, so it is skipped.
					if(ci[cptr].Name != "")
					{
						//we create a LVCultureInfo from a cultureInfo
						LVCultureInfo lvci = new LVCultureInfo(ci[cptr]);
                        //we add this culture to the list
						this.Items.Add(lvci);
					}
				}
			}

			//we select index 0
			if (this.Items.Count > 0)
			{
				SelectIndex(0);
			}

			//Idem for the default Language
			for(int cptr=0;cptr<this.Items.Count;cptr++)
			{
				// Later matches overwrite earlier ones, so the last item whose two-letter code
				// occurs in aDefaultLanguage stays selected. An empty list selects nothing.
				if (aDefaultLanguage.Contains(((LVCultureInfo)Items[cptr]).CultureInfo.TwoLetterISOLanguageName))
				{
					//we select index cptr
					SelectIndex(cptr);
				}
			}

		}

		/// <summary>
		/// Method that generates the language available in the combobox
		/// </summary>
		/// <param name="aStartUpPath">Path to the directory which contains the executable</param>
		/// <param name="aDefaultLanguage">Default Language of the Executable</param>
		/// <param name="cultureList">List of all culture we want to see available</param>
		[ComVisible(true)]
		public void GenerateLanguageFromList(string aStartUpPath, string aDefaultLanguage, CultureInfo[] cultureList)
		{		
			//we clear the current list
			this.Items.Clear();

			//we look for each culture given
			for(int cptr=0;cptr<cultureList.Length;cptr++)
			{
				//We verify if we find the directory cultureInfo.Name
				if(Directory.Exists(aStartUpPath+ "\\" + cultureList[cptr].Name ))
				{
						//we create a LVCultureInfo from a cultureInfo
						LVCultureInfo lvci = new LVCultureInfo(cultureList[cptr]);
						//we add this culture to the list
						this.Items.Add(lvci);
				}
			}

			//we select index 0
			if (this.Items.Count > 0)
			{
				SelectIndex(0);
			}

			//Idem for the default Language
			for(int cptr=0;cptr<Items.Count;cptr++)
			{
				// Same rule as above: a substring match, with the last match winning.
				if (aDefaultLanguage.Contains(((LVCultureInfo)Items[cptr]).CultureInfo.TwoLetterISOLanguageName))
				{
					//we select index cptr
					SelectIndex(cptr);
				}
			}

		}

		/// <summary>
		/// Method that generates the language available in the combobox with texts different from Name
		/// </summary>
		/// <param name="aStartUpPath">Path to the directory which contains the executable</param>
		/// <param name="aDefaultLanguage">Default Language of the Executable</param>
		/// <param name="cultureList">List of all culture we want to see available</param>
		/// <param name="correspondingText">Text which corresponds to each culture</param>
		[ComVisible(true)]
		public void GenerateLanguageFromList(string aStartUpPath, string aDefaultLanguage, CultureInfo[] cultureList, string[] correspondingText)
		{		
			//we clear the current list
			this.Items.Clear();
			//ArrayList to store the LVCultureInfos
			System.Collections.ArrayList lvcularray = new System.Collections.ArrayList() ;
			//we look for each culture given
			for(int cptr=0;cptr<cultureList.Length;cptr++)
			{
				//to solve the problem with mexico  and canadian culture info . we take only spanish and french
				string culturename = cultureList[cptr].Name;
				// Regional cultures are looked up in the neutral folder, so "es-MX" uses the "es"
				// folder and "fr-CA" the "fr" folder.
				if (cultureList[cptr].Name == "es-MX")
				{
					culturename = "es";
				}
				if (cultureList[cptr].Name == "fr-CA")
				{
					culturename = "fr";
				}
				//We verify if we find the directory cultureInfo.Name
				if(Directory.Exists(aStartUpPath+ "\\" + culturename ))
				{
					//we create a LVCultureInfo from a cultureInfo
					LVCultureInfo lvci = new LVCultureInfo(cultureList[cptr]);
					//we add the culture to the combobox, shown with its corresponding text
					this.Items.Add(new TextCultureInfo(cultureList[cptr], correspondingText[cptr]));
					//we add this culture to the list
					lvcularray.Add(lvci);
				}
			}

			//we select index 0
			if (this.Items.Count > 0)
			{
				SelectIndex(0);
			}

			//Idem for the default Language
			for(int cptr=0;cptr<Items.Count;cptr++)
			{
				//if we've found it
				if (aDefaultLanguage.ToLower() == ((LVCultureInfo)lvcularray[cptr]).CultureInfo.ToString().ToLower())
				{
					//we select index cptr
					SelectIndex(cptr);
				}
			}

		}


		/// <summary>
		/// Method that set the language in the combobox
		/// </summary>
		/// <param name="aLanguage">Language we want to set.</param>
		[ComVisible(true)]
		public void SetLanguage(string aLanguage)
		{
			for(int cptr=0; cptr<this.Items.Count; cptr++)
			{
				if (( (LVCultureInfo) this.Items[cptr]).CultureInfo.Name == aLanguage)
				{
					//we select index cptr
					SelectIndex(cptr);
				}
			}
		}

		/// <summary>
		/// Lets SelectIndex be marshalled to the control's own thread through Invoke.
		/// </summary>
		protected delegate void SelectIndexHandler(int index);

		/// <summary>
		/// Method that selects an index in the combobox, in the thread of the control.
		/// </summary>
		/// <param name="index">Index to select.</param>
		protected void SelectIndex(int index)
		{
			// Invoke blocks until the UI thread has set the index, so callers see the selection
			// once the call returns.
			if(this.InvokeRequired)
			{
				this.Invoke(new SelectIndexHandler(this.SelectIndex), new object[] {index});
			}
			else
			{
				this.SelectedIndex = index;
			}

		}
		/// <summary>
		/// Method that set the language in the combobox by selecting the culture
		/// </summary>
		/// <param name="aCulture">Culture associated to the language we want to set.</param>
		[ComVisible(true)]
		public void SetLanguage(CultureInfo aCulture)
		{
			// Compared by exact Name, so "fr" does not match "fr-CA".
			for(int cptr=0; cptr<this.Items.Count; cptr++)
			{
				if (((LVCultureInfo)this.Items[cptr]).CultureInfo.Name == aCulture.Name)
				{
					//we select index cptr
					SelectIndex(cptr);
				}
			}

		}

		/// <summary>
		/// A culture shown in the list with a given text instead of its native name.
		/// </summary>
		private class TextCultureInfo : LVCultureInfo
		{
			private string mText;

			public TextCultureInfo(CultureInfo aCultureInfo, string aText) : base(aCultureInfo)
			{
				mText = aText;
			}

			public override string ToString()
			{
				return mText;
			}
		}

		#endregion
	
		#region Properties

		/// <summary>
		/// Property which give the selected LVCultureInfo.
		/// </summary>
		[ComVisible(true)]
		public LVCultureInfo SelectedCultureInfo
		{
			// The result is null when nothing is selected.
			[ComVisible(true)]
			get {return (LVCultureInfo)this.SelectedItem;}
		}

		/// <summary>
		/// return the culture info of the selected item.
		/// </summary>
		[ComVisible(true)]
		public CultureInfo SelectedCulture
		{
			// Throws NullReferenceException when nothing is selected.
			[ComVisible(true)]
			get {return this.SelectedCultureInfo.CultureInfo;}
		}

        #endregion        
    }
}
