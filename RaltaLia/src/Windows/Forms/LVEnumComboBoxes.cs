using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// A wrapper for LVComboBox that allow to initialize items in these ComboBox
	/// with LVEnumComboBoxes.EnumType's members through the TranslationDictionary
	/// of the Translator.
	/// </summary>
	[ToolboxBitmap(typeof(LVEnumComboBoxes), "Resources.LVEnumComboBoxes.bmp")]
	internal class LVEnumComboBoxes : LVAntiFlickerPanel, ITranslatable
	{
        #region Protected Fields
 
        /// <summary>
        /// Set by the EnumType setter; while it is null or not an enum, every combo box is created
        /// empty.
        /// </summary>
        protected Type mEnumType;
		protected ArrayList mComboBoxes;
		/// <summary>
		/// Built by InitializeControl from Enum.GetValues. The value indexes used by AddItem,
		/// DeleteItem and GetEnumIndex are positions in this array.
		/// </summary>
		protected Array mEnumArray;
        /// <summary>
        /// Holds one entry per combo box, in the same order as mComboBoxes. Each entry is the enum
        /// index last selected in that box, or -1 when nothing has been selected yet.
        /// </summary>
        protected ArrayList mSelectedItemsIndex;
        protected bool mSort;
        /// <summary>
        /// True while SelectedIndexChanged changes the items of the other boxes.
        /// </summary>
        protected bool mUpdatingItems;
        #endregion

        #region Constructors

        /// <summary>
		/// The Constructor
		/// </summary>
		public LVEnumComboBoxes()
		{
            // Starts with a single combo box and with selections hidden from the other boxes. Both
            // are set before InitializeControl runs, because it reads them.
            mComboBoxNumber = 1;
            mAutoExcludeSelection = true;
			// Create private data members
			mComboBoxes = new ArrayList();
            mSelectedItemsIndex = new ArrayList();

			InitializeComponent();

			// Initialize the control
			InitializeControl();
		}
        #endregion

        #region Protected Fields


		protected int mComboBoxNumber;
        protected bool mAutoExcludeSelection;
        #endregion

        #region Public Properties

        /// <summary>
		/// Get/Set the number of combo boxes in the control
		/// </summary>
		[ComVisible(true)]
		public int ComboBoxNumber
		{
            [ComVisible(true)]
            get
			{
				return mComboBoxNumber;
			}

            [ComVisible(true)]
            set
			{
				// Destruct the previous control
				DestructControl();

				// Set the number of combo boxes
				mComboBoxNumber = value;

				// Initialize the control
				InitializeControl();
			}
		}

        [ComVisible(true)]
        public bool Sort
        {
            [ComVisible(true)]
            get
            {
                return mSort;
            }

            [ComVisible(true)]
            set
            {
                // Applies the new value to the boxes that already exist. InitializeControl reads
                // mSort when it builds later boxes.
                for (int i = 0; i < mComboBoxes.Count; i++)
                {
                    ((LVComboBox)mComboBoxes[i]).Sorted = value;
                }
                mSort = value;
            }
        }

        [ComVisible(true)]
        public bool AutoExcludeSelection
        {
            [ComVisible(true)]
            get
            {
                return mAutoExcludeSelection;
            }

            [ComVisible(true)]
            set
            {
                mAutoExcludeSelection = value;
            }
        }

        /// <summary>
		/// The Enum type of the items
		/// </summary>
        [Browsable(false)]
		[ComVisible(true)]
		public Type EnumType
		{
            [ComVisible(true)]
            get
			{
				return mEnumType;
			}

            [ComVisible(true)]
            set
			{
				// Destruct the previous control
				DestructControl();

				// Set the enum type
				mEnumType = value;

				// Initialize the control
				InitializeControl();
			}
		}

        #endregion

        #region Public Methods

        /// <summary>
		/// Get the combo box with specified index
		/// </summary>
		/// <param name="aComboBoxIndex">The index of the combo box</param>
		/// <returns>The combo box, if index is invalid, null is returned</returns>
		[ComVisible(true)]
		public LVComboBox GetComboBox(int aComboBoxIndex)
		{
			// An out-of-range index returns null instead of throwing.
			if (aComboBoxIndex >= 0 && aComboBoxIndex < mComboBoxes.Count)
			{
				return (LVComboBox) mComboBoxes[aComboBoxIndex];
			}

			return null;
		}

		/// <summary>
		/// Get the selected enum object for combo box with specified index
		/// </summary>
		/// <param name="aComboBoxIndex">The index of the combo box</param>
		/// <returns>The selected enum object, null if no item is selected or the-
		/// -combo box index is invalid</returns>
		[ComVisible(true)]
		public object GetSelectedObject(int aComboBoxIndex)
		{
			if (aComboBoxIndex >= 0 && aComboBoxIndex < mComboBoxes.Count)
			{
				if (((LVComboBox) mComboBoxes[aComboBoxIndex]).SelectedItem != null)
				{
					return ((LVTransEnumContent) ((LVComboBox)mComboBoxes[aComboBoxIndex]).SelectedItem).Object;
				}
			}

			return null;
		}

		/// <summary>
		/// Set the selected enum object for combo box with specified index
		/// </summary>
		/// <param name="aComboBoxIndex">The index of the combo box</param>
		/// <param name="aValue">The value of the enum</param>
		[ComVisible(true)]
		public void SetSelectedObject(int aComboBoxIndex, object aValue)
		{
			if (aComboBoxIndex >= 0 && aComboBoxIndex < mComboBoxes.Count)
			{
				for (int i = 0; i < ((LVComboBox) mComboBoxes[aComboBoxIndex]).Items.Count; i++)
				{
					// Values are compared through an int cast, so an enum with a different
					// underlying type, or an aValue that is not a boxed int-based enum, throws
					// InvalidCastException. When no item matches, the selection is left unchanged.
					if ((int)((LVTransEnumContent) ((LVComboBox)mComboBoxes[aComboBoxIndex]).Items[i]).Object == (int)aValue)
					{
						((LVComboBox) mComboBoxes[aComboBoxIndex]).SelectedIndex = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Anonymous event handler.  The event will be triggered when selected element in
		/// combo box changed.
		/// </summary>
		[method: ComVisible(true)]
		public event EventHandler ComboBoxChanged;

        #endregion

        #region Initialization and destruction methods

        /// <summary>
		/// Initialize the combo box
		/// </summary>
		[ComVisible(true)]
		public void InitializeControl()
		{
			// Stays null when no valid enum type is set, and that null makes the loop below build
			// empty combo boxes.
			LVTransEnumContent[] lTransContentArray = null;

			// Destruct the previous control
			DestructControl();
            
			// A non-enum Type is ignored without error. mEnumArray then keeps its previous
			// contents, or stays null if it was never set.
			if (mEnumType != null && mEnumType.IsEnum)
			{
				// Get the Enum Array
				mEnumArray = Enum.GetValues(mEnumType);

				// Create the array
				lTransContentArray = new LVTransEnumContent[mEnumArray.Length];

				for (int i= 0; i < lTransContentArray.Length; i++)
				{
					// Create the TransContent and store it in the array
					lTransContentArray[i] = new LVTransEnumContent(mEnumArray.GetValue(i));
				}
			}
			
			// Every box gets the same shared array of content objects. When one box disposes an
			// item in DeleteItem, that item is the same object the other boxes still hold.
			for (int i=0; i < mComboBoxNumber; i++)
			{
				// Create a new combo box
				LVComboBox newComboBox;

				if (lTransContentArray == null)
				{
					newComboBox = new LVComboBox();
				}
				else
				{
					newComboBox = new LVComboBox(lTransContentArray);
				}

				newComboBox.Text = "";

				newComboBox.Name = "ComboBox";
				// Boxes are stacked 24 pixels apart with a 1-pixel margin. For example, box index
				// 2 sits at y = 49. The width leaves a 1-pixel border on each side, and the anchor
				// keeps it stretched when the panel is resized.
				newComboBox.Location = new Point(1, 24 * i + 1);
				newComboBox.Size = new Size(this.Width - 2, 21);
				newComboBox.Anchor =  AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                newComboBox.Sorted = mSort; 
				newComboBox.TabIndex = i + 1;
				// Using DropDownList means the user can only pick from the list. Every
				// SelectedItem is then an LVTransEnumContent, and SelectedIndexChanged relies on
				// that cast.
				newComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				newComboBox.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);

                newComboBox.ActivateOnTranslate();

				// Show the combo box
				this.Controls.Add(newComboBox);
				mComboBoxes.Add(newComboBox);
				// This keeps mSelectedItemsIndex the same length and order as mComboBoxes. -1
				// marks "nothing selected yet", and AddItem ignores that value.
				mSelectedItemsIndex.Add(-1);
			}
		}

		/// <summary>
		/// Delete the item with value aValueIndex in all comboboxes excepte the senderIndex-th combo box
		/// </summary>
		/// <param name="aSenderIndex">The index of sender combo box</param>
		/// <param name="aValueIndex">The index of enum value</param>
		[ComVisible(true)]
		public void DeleteItem(int aSenderIndex, int aValueIndex)
		{
			// Check the value index
			if (aValueIndex >= 0 && aValueIndex < mEnumArray.Length)
			{
				// Delete the appropriate item in others combo boxes
				for (int i = 0; i < mComboBoxes.Count; i++)
				{
					// The sender box keeps its own copy, so the value stays selected there.
					if (i != aSenderIndex)
					{
						for (int j = 0; j < ((LVComboBox) mComboBoxes[i]).Items.Count; j++)
						{
							// When a match is removed at index j, j still advances. The next item
							// then moves into slot j and is skipped, so only non-adjacent
							// duplicates are all removed.
							if ((int)((LVTransEnumContent) ((LVComboBox)mComboBoxes[i]).Items[j]).Object == (int)mEnumArray.GetValue(aValueIndex))
							{
								((LVTransEnumContent) ((LVComboBox)mComboBoxes[i]).Items[j]).Dispose();
								((LVComboBox)mComboBoxes[i]).Items.RemoveAt(j);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Add an item (item's index is aValueIndex) to the items of combo box
		/// except the senderIndex-th combo box
		/// </summary>
		/// <param name="aSenderIndex">The index of sender combo box</param>
		/// <param name="aValueIndex">The index of value to add in all combo boxes except the senderIndex-th one</param>
		[ComVisible(true)]
		public void AddItem(int aSenderIndex, int aValueIndex)
		{
			// An out-of-range index, such as the -1 "nothing selected" marker, adds nothing. The
			// single new content object is shared by all the target boxes.
			if (aValueIndex >= 0 && aValueIndex < mEnumArray.Length)
			{
				// Create the array
				LVTransEnumContent[] lTransContentArray = new LVTransEnumContent[1];
				lTransContentArray[0] = new LVTransEnumContent(mEnumArray.GetValue(aValueIndex));

				for (int i = 0; i < mComboBoxes.Count; i++)
				{
					if (i != aSenderIndex)
					{
						((LVComboBox) mComboBoxes[i]).AddItems(lTransContentArray);
					}
				}
			}
		}

		/// <summary>
		/// Destruct the control
		/// </summary>
		[ComVisible(true)]
		public void DestructControl()
		{
			// The boxes are disposed before Controls.Clear detaches them.
			for (int i = 0; i < mComboBoxes.Count; i++)
			{
				((LVComboBox) mComboBoxes[i]).Dispose();
			}

			this.Controls.Clear();
			// Both lists are cleared together so their indexes stay aligned for the next
			// InitializeControl.
			mSelectedItemsIndex.Clear();
			mComboBoxes.Clear();
		}

		/// <summary>
		/// Get the index of enum object in enums array
		/// </summary>
		/// <param name="aValue">The object</param>
        /// <returns>The index or -1 if the value is not found</returns>
		protected int GetEnumIndex(object aValue)
		{
			for (int i = 0; i < mEnumArray.Length; i++)
			{
				// Uses the same int-cast comparison as SetSelectedObject, so the same
				// underlying-type limits apply.
				if ((int)mEnumArray.GetValue(i) == (int)aValue)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Get the index of combo box in ComboxBoxes
		/// </summary>
		/// <param name="aComboBox">The combo box</param>
		/// <returns>The combo box's index or -1 if combo box is not found</returns>
		protected int GetComboBoxIndex(LVComboBox aComboBox)
		{
			for (int i = 0; i < mComboBoxes.Count; i++)
			{
				if ((LVComboBox) mComboBoxes[i] == aComboBox)
				{
					return i;
				}
			}

			return -1;
		}

		#endregion

		#region Event Handler

		/// <summary>
		/// Triggered when the selected index changed
		/// This method will issue the ComboBoxChanged event
		/// </summary>
		/// <param name="sender">The combo box</param>
		/// <param name="e">The EventArgs</param>
		protected void SelectedIndexChanged(object sender, EventArgs e)
		{
			// Entered again for another box while AddItem and DeleteItem change its items: its
			// selection stays what it was, so there is nothing to do.
			if (mUpdatingItems)
			{
				return;
			}

			// Retrieve the selected item's index
			int lSelectedItemIndex = GetEnumIndex(((LVTransEnumContent) ((LVComboBox) sender).SelectedItem).Object);

			// Retrieve the selected item's combo box index
			int lComboBoxIndex = GetComboBoxIndex((LVComboBox) sender);

			// Get  the old selected Item's Index
			int lOldSelectedItemIndex = (int)mSelectedItemsIndex[lComboBoxIndex];

            // The old value is put back before the new one is hidden. Changing from A to B makes A
            // selectable again in the other boxes and removes B from them. On the first selection
            // the old index is -1, so AddItem does nothing.
            if (mAutoExcludeSelection)
            {
                // Restore the old selected item and delete the new one in all combo boxes except lComboBoxIndex th one
			    mUpdatingItems = true;
			    AddItem(lComboBoxIndex, lOldSelectedItemIndex);
			    // Removing items from other boxes can change their selection and fire this handler
			    // again for those boxes.
			    DeleteItem(lComboBoxIndex, lSelectedItemIndex);
			    mUpdatingItems = false;
            }

			// Set the index of the item as selected item's index in combo box
			mSelectedItemsIndex[lComboBoxIndex] = lSelectedItemIndex;


			// The handler is declared as a plain EventHandler, but the arguments are an
			// LVEnumCBChangedEventArgs carrying enum indexes, not combo-box item positions.
			if (ComboBoxChanged != null)
			{
				// Trigger the event
				ComboBoxChanged(this, new LVEnumCBChangedEventArgs(
					lOldSelectedItemIndex, lSelectedItemIndex, lComboBoxIndex));
			}
		}
		#endregion

		#region Designer Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}

		#endregion

        #region ITranslatable Members

        [ComVisible(true)]
        public void OnTranslate(object paramSender, EventArgs paramEvent)
        {
        }

        #endregion
    }

    /// <summary>
	/// EnumComboBox's event arguments
	/// </summary>
    internal class LVEnumCBChangedEventArgs : EventArgs
    {
        /// <summary>
        /// All three values are positions: two are indexes into the enum value array and one is the
        /// index of the combo box. Any of them may be -1.
        /// </summary>
        private int mOldSelectedItemIndex;
        private int mSelectedItemIndex;
        private int mComboBoxIndex;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="aOldSelectedItemIndex">The old selected item's index</param>
        /// <param name="aSelectedItemIndex">The selected item's index</param>
        /// <param name="aComboBoxIndex">The combo box index</param>
        public LVEnumCBChangedEventArgs(int aOldSelectedItemIndex, int aSelectedItemIndex, int aComboBoxIndex)
        {
            mOldSelectedItemIndex = aOldSelectedItemIndex;
            mSelectedItemIndex = aSelectedItemIndex;
            mComboBoxIndex = aComboBoxIndex;
        }

        /// <summary>
        /// The old selected item's index
        /// </summary>
        [ComVisible(true)]
        public int OldSelectedItemIndex
        {
            [ComVisible(true)]
            get
            {
                return mOldSelectedItemIndex;
            }

            [ComVisible(true)]
            set
            {
                mOldSelectedItemIndex = value;
            }
        }

        /// <summary>
        /// The selected item's index
        /// </summary>
        [ComVisible(true)]
        public int SelectedItemIndex
        {
            [ComVisible(true)]
            get
            {
                return mSelectedItemIndex;
            }

            [ComVisible(true)]
            set
            {
                mSelectedItemIndex = value;
            }
        }

        /// <summary>
        /// The combo box index
        /// </summary>
        [ComVisible(true)]
        public int ComboBoxIndex
        {
            [ComVisible(true)]
            get
            {
                return mComboBoxIndex;
            }

            [ComVisible(true)]
            set
            {
                mComboBoxIndex = value;
            }
        }
    }

	/// <summary>
	/// A wrapper for enum object
	/// </summary>
    internal class LVTransEnumContent : LVTranslatableContent
	{
        #region Protected Fields

        protected object mObject;
        #endregion

        #region Constructor

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="aObject">The enum object</param>
		public LVTransEnumContent(object aObject) : base(LVDescGetter.GetDesc(aObject))
		{
			mObject = aObject;
			
			// The base constructor has already received the description. This step replaces mText
			// with its translated form.
			if (mObject != null)
			{
				// Get the description for translating from the TramslationDictionary
				mText = LVDescGetter.GetTranslateDesc(mObject);
			}
		}

        #endregion

        #region Public Properties
        /// <summary>
		/// Get the enum object
		/// </summary>
		[ComVisible(true)]
		public object Object
		{
            [ComVisible(true)]
            get
			{
				return mObject;
			}
		}

        #endregion

        #region Public Methods

        /// <summary>
		/// Translate the content
		/// </summary>
        /// <param name="paramSender"></param>
        /// <param name="paramEvent"></param>
		[ComVisible(true)]
		public override void OnTranslate(Object paramSender, EventArgs paramEvent)
		{
			if (mObject != null)
			{
				// Get the description for translating from the TramslationDictionary
				mText = LVDescGetter.GetTranslateDesc(mObject);
			}
		}
        #endregion
    }
}
