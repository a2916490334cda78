/*
 * Shows a tool window of probe icons grouped by category and turns clicks on those icons into
 * events for the rest of the program. AddProbe builds a Probe that keeps a colour image and a grey
 * copy, then places it in the ProbeCategory group box for its category, creating that box when
 * none matches. UpdateControlSize then lays all group boxes out in rows and resizes the window to
 * fit them. A click on a colour probe turns it grey (docked) and raises ReleaseCurrentProbe and
 * then ProbeClicked. A double-click on a grey probe restores it and raises ProbeDoubleClicked, and
 * UnDockProbe restores one by ID from outside.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents
{
    internal class LVProbeToolBar : LVForm, RaltaLia.Localization.ITranslatableContainer
    {
        #region non-public methods
        /// <summary>
        /// Runs when a Probe reports a click, which happens only after the probe has just switched
        /// to docked. ReleaseCurrentProbe is raised first, so listeners can free the previous probe
        /// before they learn about the new one.
        /// </summary>
        protected void probe_ProbeClicked(object sender, EventArgs e)
        {
            if (_ReleaseCurrentProbe != null)
            {
                _ReleaseCurrentProbe(this, new EventArgs());
            }
            if (_ProbeClicked != null)
            {
                // The sender is the Probe itself, so its ID is what identifies the probe to
                // listeners; the other two arguments are always 0 and BrireTro.None here.
                LVProbeEventArgs e_t = new LVProbeEventArgs(((Probe)sender).ID, 0, BrireTro.None);
                _ProbeClicked(this, e_t);
            }
        }
        /// <summary>
        /// Runs after a docked probe has been double-clicked and already switched back to its
        /// colour image; it only forwards the probe's ID.
        /// </summary>
        protected void probe_ProbeDoubleClicked(object sender, EventArgs e)
        {
            if (_ProbeDoubleClicked != null)
            {
                LVProbeEventArgs e_t = new LVProbeEventArgs(((Probe)sender).ID, 0, BrireTro.None);
                _ProbeDoubleClicked(this, e_t);
            }
        }
        /// <summary>
        /// adjust Control's location & parents size
        /// Called when group box list changed.
        /// </summary>
        protected void UpdateControlSize()
        {
            // Places the group boxes left to right with an 8-pixel left margin and 8-pixel gaps,
            // starting 2 pixels from the top. CurrentHeight holds the tallest box in the current
            // row, CurrentHeight_t holds the top of that row, and CurrentWidth_t holds the widest
            // row finished so far.
            int CurrentWidth = 8;
            int CurrentHeight = 0;

            int CurrentWidth_t = 0;

            int CurrentHeight_t = 2;

            for (int i = 0; i < mCategory.Count; i++)
            {
                // Starts a new row when the next box would reach past x = 400. For example, with
                // boxes 200 and 250 wide and 56 high, the first goes at (8,2) and CurrentWidth
                // becomes 216; 216 + 250 = 466 > 400, so the second goes at (8, 2+56+6 = 64).
                if (CurrentWidth + ((ProbeCategory)mCategory[i]).GroupBox.Size.Width > 400)
                {
                    if (CurrentWidth > CurrentWidth_t)
                    {
                        CurrentWidth_t = CurrentWidth;
                    }
                    CurrentWidth = 8;
                    CurrentHeight_t += CurrentHeight + 6;
                    CurrentHeight = 0;
                }
                ((ProbeCategory)mCategory[i]).GroupBox.Location = new System.Drawing.Point(CurrentWidth, CurrentHeight_t);
                if (((ProbeCategory)mCategory[i]).GroupBox.Height > CurrentHeight)
                {
                    CurrentHeight = ((ProbeCategory)mCategory[i]).GroupBox.Height;
                }
                CurrentWidth += ((ProbeCategory)mCategory[i]).GroupBox.Size.Width + 8;
            }
            if (CurrentWidth > CurrentWidth_t)
            {
                CurrentWidth_t = CurrentWidth;
            }
            // The widest row plus 6 sets the width, and the last row's top plus its height plus 6
            // sets the height. In the example above this gives 266+6 = 272 by 64+56+6 = 126.
            this.ClientSize = new System.Drawing.Size(CurrentWidth_t + 6,
                CurrentHeight_t + CurrentHeight + 6);
        }

        #endregion
        #region Methods::public
        [ComVisible(true)]
        public override void OnTranslate(object sender, EventArgs e)
        {
            // Assigning each CategoryName to itself runs its setter, which reloads the group box
            // caption in the current language. The null check covers a Translate event that
            // arrives before the constructor has created the list.
            if (mCategory == null)
                return;
            for (int i = 0; i < mCategory.Count; i++)
            {
                ((ProbeCategory)mCategory[i]).CategoryName = ((ProbeCategory)mCategory[i]).CategoryName;
            }
            // call base class
            base.OnTranslate(sender, e);
        }
        /// <summary>
        /// Cancels the close and only hides the window, so the toolbar and its probes survive and
        /// it can be shown again.
        /// </summary>
        protected void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
        /// <summary>
        /// Escape and Delete both ask listeners to release the current probe. They do not change
        /// any probe's Docked state here.
        /// </summary>
        private void On_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape || e.KeyData == Keys.Delete)
            {
                if (_ReleaseCurrentProbe != null)
                {
                    _ReleaseCurrentProbe(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Create a new Probe in the Toolbox
        /// </summary>
        /// <param name="image">probe image</param>
        /// <param name="catergory">probe's category</param>
        [ComVisible(true)]
        public void AddProbe(System.Drawing.Bitmap image, BrireTro catergory)
        {
            Probe probe = new Probe();
            probe.ProbeClicked += probe_ProbeClicked;
            probe.ProbeDoubleClicked += probe_ProbeDoubleClicked;
            // Setting Docked to false shows the colour image, so a new probe starts out
            // selectable.
            probe.Docked = false;
            probe.Image = image;
            // IDs come from a per-toolbar counter that starts at 0 and rises by one for each added
            // probe, so they follow the order of addition: 0, 1, 2 and so on.
            probe.ID = mIndice;
            mIndice++;
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(image.Width, image.Height);
            for (int x = 0; x < b.Width; x++)
            {
                for (int y = 0; y < b.Height; y++)
                {
                    Color p = image.GetPixel(x, y);
                    // Grey is the integer mean of the three channels, and alpha is kept. For
                    // example, (200, 100, 50) gives 350 / 3 = 116.
                    int gray_value = (p.R + p.G + p.B) / 3;
                    b.SetPixel(x, y, Color.FromArgb(p.A, gray_value, gray_value, gray_value));
                }
            }
            probe.DockedImage = b;
            for (int i = 0; i < mCategory.Count; i++)
            {
                // Adds the probe to the first group whose category matches, then resizes and
                // returns, so no second group is created for that category.
                if (((ProbeCategory)mCategory[i]).CategoryName == catergory)
                {
                    ((ProbeCategory)mCategory[i]).AddProbe(probe);
                    // Sets the window width to the sum of all box widths, each with an 8-pixel
                    // gap, plus 14. UpdateControlSize then sets the client size from its row
                    // layout.
                    int w = 0;
                    for (int r = 0; r < mCategory.Count; r++)
                    {
                        w += 8;
                        w += ((ProbeCategory)mCategory[r]).GroupBox.Size.Width;
                    }
                    w += 8 * 2 - 2;
                    this.Size = new Size(w, this.Size.Height);
                    UpdateControlSize();
                    return;
                }
            }

            // Need to create a New GroupBox
            ProbeCategory CurrentGroup = new ProbeCategory();
            // Setting the category before AddProbe means the caption already exists when AddProbe
            // measures the minimum width of the box.
            CurrentGroup.CategoryName = catergory;
            CurrentGroup.AddProbe(probe);
            mCategory.Add(CurrentGroup);
            // The box has to be in the form's Controls to be seen; UpdateControlSize then gives it
            // its location.
            this.Controls.Add(CurrentGroup.GroupBox);
            UpdateControlSize();
        }
        /// <summary>
        /// Free Probe style after current probe is taken from Panel
        /// </summary>
        /// <param name="id">probe's id</param>
        [ComVisible(true)]
        public void UnDockProbe(int id)
        {
            // Searches the categories in order and stops at the first one that holds the ID. An
            // unknown ID changes nothing.
            Probe toUnDock = null;
            for (int i = 0; i < mCategory.Count; i++)
            {
                toUnDock = ((ProbeCategory)mCategory[i]).GetProbe(id);
                if (toUnDock != null)
                    break;
            }
            if (toUnDock != null)
                toUnDock.Docked = false;
        }
        #endregion
        /// <summary>
        /// Holds one category's probes and the GroupBox that shows them. The box width follows both
        /// the number of probes and the width of its caption.
        /// </summary>
        protected class ProbeCategory
        {
            #region Fields
            /// <summary>
            /// list container for probes
            /// </summary>
            protected ArrayList mProbes;
            protected BrireTro mCategoryName;
            protected System.Windows.Forms.GroupBox mGroupBox;
            #endregion
            /// <summary>
            /// call when group box's content changed, adjust its size
            /// </summary>
            protected int GetGroupBoxMinWidth()
            {
                // Measures the caption in the box's own font and adds 16 pixels, so the width of
                // the box never clips its title.
                System.Drawing.Graphics g = mGroupBox.CreateGraphics();
                System.Drawing.SizeF size = g.MeasureString(mGroupBox.Text, mGroupBox.Font);
                g.Dispose();
                return (int)Math.Ceiling(size.Width) + 16;
            }
            #region Methods
            public ProbeCategory()
            {
                mProbes = new ArrayList();
                mCategoryName = BrireTro.None;
                mGroupBox = new System.Windows.Forms.GroupBox();
                // Starts 8 pixels wide and 56 high. AddProbe changes only the width, so every
                // category box keeps a height of 56.
                mGroupBox.Size = new System.Drawing.Size(8, 56);
                mGroupBox.Text = LVDescGetter.GetTranslateDesc(BrireTro.None);
            }
            [ComVisible(true)]
            public BrireTro CategoryName
            {
                [ComVisible(true)]
                get { return mCategoryName; }
                [ComVisible(true)]
                set
                {
                    mCategoryName = value;
                    // The caption is always the translated text for the category, never the raw
                    // value.
                    mGroupBox.Text = LVDescGetter.GetTranslateDesc(value);
                }
            }
            /// <summary>
            /// Adding a new probe in the GroupBox
            /// </summary>
            /// <param name="probe">probe belongs to current category</param>
            [ComVisible(true)]
            public void AddProbe(Probe probe)
            {
                // Icons sit 40 pixels apart (32-pixel box plus 8-pixel gap), starting at x = 8.
                // The position uses the count before this add, so the third probe goes at x = 88.
                probe.PictureBox.Location = new System.Drawing.Point(8 + mProbes.Count * 40, 16);
                mProbes.Add(probe);
                mGroupBox.Controls.Add(probe.PictureBox);

                int w1 = 8 + mProbes.Count * 40;
                int w2 = GetGroupBoxMinWidth();
                // The box takes the wider of the icon row and the caption. With three probes, w1 =
                // 8 + 3*40 = 128, and a caption that measures 150 would make the box 150 wide.
                if (w2 > w1)
                {
                    mGroupBox.Size = new System.Drawing.Size(w2, mGroupBox.Size.Height);
                    return;
                }
                mGroupBox.Size = new System.Drawing.Size(w1, mGroupBox.Size.Height);
            }
            /// <summary>
            /// Get a probe by a given id
            /// </summary>
            /// <param name="ID">id to find</param>
            /// <returns>probe</returns>
            [ComVisible(true)]
            public Probe GetProbe(int ID)
            {
                // Linear search that returns the first probe with a matching ID, or null when none
                // matches.
                for (int i = 0; i < mProbes.Count; i++)
                {
                    if (((Probe)mProbes[i]).ID == ID)
                    {
                        return (Probe)mProbes[i];
                    }
                }
                return null;
            }
            #endregion
            #region Methods::properties
            [ComVisible(true)]
            public System.Windows.Forms.GroupBox GroupBox
            {
                [ComVisible(true)]
                get { return mGroupBox; }
                [ComVisible(true)]
                set { mGroupBox = value; }
            }
            #endregion
        }
        /// <summary>
        /// One selectable icon in a 32×32 stretched PictureBox. Docked means the icon is in use and
        /// shows the grey image, otherwise it shows the colour image. Clicks only take effect when
        /// a handler is attached.
        /// </summary>
        protected class Probe
        {
            #region Fileds
            /// <summary>
            /// true if the current probe is used
            /// </summary>
            protected bool mDocked;
            // probe images
            protected System.Drawing.Bitmap mImage;
            // docked image
            protected System.Drawing.Bitmap mDockedImage;
            /// <summary>
            /// PictureBox to display image
            /// </summary>
            protected System.Windows.Forms.PictureBox mPictureBox;
            /// <summary>
            /// probe id
            /// </summary>
            protected int mID;
            #endregion
            #region Methods
            public Probe()
            {
                mPictureBox = new System.Windows.Forms.PictureBox();
                mPictureBox.Size = new System.Drawing.Size(32, 32);
                mPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                mPictureBox.Click += new EventHandler(mPictureBox_Click);
                mPictureBox.DoubleClick += new EventHandler(mPictureBox_DoubleClick);
            }

            [ComVisible(true)]
            public bool Docked
            {
                [ComVisible(true)]
                get { return mDocked; }
                [ComVisible(true)]
                set
                {
                    // Switching Docked is what swaps the displayed bitmap, so a DockedImage must
                    // be set before a probe is docked.
                    if (value)
                    {
                        mDocked = true;
                        mPictureBox.Image = DockedImage;
                    }
                    else
                    {
                        mDocked = false;
                        mPictureBox.Image = Image;
                    }
                }
            }
            [ComVisible(true)]
            public System.Drawing.Bitmap Image
            {
                [ComVisible(true)]
                get { return mImage; }
                [ComVisible(true)]
                set
                {
                    // Shows the new image at once, whatever the Docked state is.
                    mImage = value;
                    mPictureBox.Image = mImage;
                }
            }
            [ComVisible(true)]
            public System.Drawing.Bitmap DockedImage
            {
                [ComVisible(true)]
                get { return mDockedImage; }
                [ComVisible(true)]
                set { mDockedImage = value; }
            }
            [ComVisible(true)]
            public System.Windows.Forms.PictureBox PictureBox
            {
                [ComVisible(true)]
                get { return mPictureBox; }
                [ComVisible(true)]
                set { mPictureBox = value; }
            }
            [ComVisible(true)]
            public int ID
            {
                [ComVisible(true)]
                get { return mID; }
                [ComVisible(true)]
                set { mID = value; }
            }
            #endregion
            #region Methods::non-public methods
            /// <summary>
            /// Does nothing when no handler is attached or the probe is already docked. Otherwise
            /// it docks the probe before raising the event, so handlers already see it as docked.
            /// </summary>
            protected void mPictureBox_Click(object sender, System.EventArgs e)
            {
                if (ProbeClicked != null)
                {
                    //docked can not be clicked again
                    if (!Docked)
                    {
                        Docked = true;
                        ProbeClicked(this, e);
                    }
                }
            }
            /// <summary>
            /// The reverse of a click: only a docked probe reacts, and it switches back to the
            /// colour image before the event is raised.
            /// </summary>
            protected void mPictureBox_DoubleClick(object sender, System.EventArgs e)
            {
                if (ProbeDoubleClicked != null)
                {
                    if (Docked)
                    {
                        Docked = false;
                        ProbeDoubleClicked(this, e);
                    }
                }
            }
            #endregion
            public event EventHandler ProbeClicked;
            public event EventHandler ProbeDoubleClicked;
        }
        #region Methods
        public LVProbeToolBar()
        {
            InitializeComponent();
            // Registers this form's language provider under the form itself, so the localization
            // code can find it.
            RaltaLia.Localization.LVLanguage.LanguagePropertyProviderHashtable.Add(this, mLanguageProvider);
            // The list must exist before probes are added; AddProbe reads it without a null check.
            mCategory = new ArrayList();
            // register RaltaLia translation support
            RaltaLia.Localization.LVLanguage.Translate += new EventHandler(OnTranslate);
            // Applies the current thread's UI culture right away, so the form opens translated
            // before any Translate event occurs.
            SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
        }
        #endregion
        #region Methods::public
        [ComVisible(true)]
        public ResourceManager GetRessMgr()
        {
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
        }
        #endregion
        #region Fields
        /// <summary>
        /// ProbeCategory entries in the order they were created, which is also the order
        /// UpdateControlSize lays them out.
        /// </summary>
        protected ArrayList mCategory;
        /// <summary>
        /// fires when probe clciked
        /// </summary>
        private System.EventHandler _ProbeClicked;
        /// <summary>
        /// release current probe's image when reclick current probe or double click a new probe
        /// </summary>
        private System.EventHandler _ReleaseCurrentProbe;
        /// <summary>
        /// fires when probe is dbl clicked
        /// </summary>
        private System.EventHandler _ProbeDoubleClicked;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Methods::component designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mLanguageProvider = new LVLanguagePropertyProvider(this.components);
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(282, 66);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LVProbeToolBar";
            this.ShowInTaskbar = false;
            this.Text = "Instrument Probes";
            // register translations settings 
            mLanguageProvider.SetTranslationID(this, "LKEY_8");
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
        }
        #endregion

        private LVLanguagePropertyProvider mLanguageProvider;

        #region non-public
        /// <summary>
        /// Index used to assign id to each probe
        /// </summary>
        protected int mIndice;
        #endregion
        #region Event
        /// <summary>
        ///  click new probe in Toolbox. Associate this event with interface Set Probe Image
        ///  so that the specified image will be shown in Output Probe region
        /// </summary>
        public event EventHandler ProbeClicked
        {
            // The custom accessors store handlers in private fields, so this class can test and
            // invoke the delegates directly.
            [ComVisible(true)]
            add { _ProbeClicked += value; }

            [ComVisible(true)]
            remove { _ProbeClicked -= value; }
        }

        /// <summary>
        /// release current probe's image when reclick current probe or double click a new probe
        /// </summary>
        public event EventHandler ReleaseCurrentProbe
        {
            [ComVisible(true)]
            add { _ReleaseCurrentProbe += value; }

            [ComVisible(true)]
            remove { _ReleaseCurrentProbe -= value; }
        }
        /// <summary> 
        /// fires when probe is dbl clicked
        /// </summary>
        public event EventHandler ProbeDoubleClicked
        {
            [ComVisible(true)]
            add { _ProbeDoubleClicked += value; }

            [ComVisible(true)]
            remove { _ProbeDoubleClicked -= value; }
        }
        #endregion
    }
}
