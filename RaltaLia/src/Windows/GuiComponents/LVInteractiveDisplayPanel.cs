using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using LV = RaltaLia.Drawing;

namespace RaltaLia.Windows.GuiComponents
{
    /// <summary>
    /// LVInteractiveDisplayPanel class.
    /// </summary>
    /// <remarks>
    /// Shows the layers of a vector drawing and is the IDrawingEngine they paint on. A point of
    /// the drawing is shown at (point + (mCurrentX, mCurrentY)) * mZoomFactor, the transform that
    /// the shapes' hit tests use. The wheel zooms around the pointer, a drag pans the view (left
    /// button in Pan mode, middle button in any mode). A probe given to DragProbe follows the
    /// pointer; a left click near a test point docks it there, and a left click on that test
    /// point takes it back.
    /// </remarks>
    internal class LVInteractiveDisplayPanel : UserControl, LV.IDrawingEngine
    {
        #region Nested types

        /// <summary>
        /// What a left drag does: Select leaves it to the editing panel, Pan moves the view.
        /// </summary>
        public enum MouseMode
        {
            [ComVisible(true)]
            Select,
            [ComVisible(true)]
            Pan,
        }

        /// <summary>
        /// Picture of a probe; its index in SetProbeImages is the probe's id.
        /// </summary>
        public class LVProbeImage
        {
            private Bitmap mImage;

            public LVProbeImage(Bitmap image)
            {
                mImage = image;
            }

            [ComVisible(true)]
            public Bitmap Image
            {
                [ComVisible(true)]
                get { return mImage; }
            }
        }

        #endregion

        #region Declarations

        protected System.ComponentModel.IContainer components;
        protected float mZoomFactor;
        protected float mCurrentX;
        protected float mCurrentY;
        protected int mMouseDownX;
        protected int mMouseDownY;
        /// <summary>The pointer wraps to the other side of the panel while panning.</summary>
        protected bool mIsContinuousScreen;
        /// <summary>The LVGraphicLayer objects of the drawing, painted in this order.</summary>
        protected ArrayList mLVGraphicLayerColl;

        private float mZoomStepFactor;
        private float mFadingFactor;
        private float mMinZoomFactor;
        private float mMaxZoomFactor;
        private MouseMode mMode;
        private bool mIsPanning;
        private Graphics mGraphics;
        private Graphics mPaintGraphics;
        private LVProbeImage[] mProbeImages;
        private int mDraggedProbe;
        private Point mProbePosition;
        /// <summary>Test point of each docked probe, by probe id.</summary>
        private Hashtable mDockedProbes;

        #endregion

        #region Constructor & Destructor

        public LVInteractiveDisplayPanel()
            : this(false)
        {
        }

        /// <param name="mouseWrap">True if the mouse wraps around the panel while panning</param>
        public LVInteractiveDisplayPanel(bool mouseWrap)
        {
            mZoomFactor = 1;
            mZoomStepFactor = 1.25f;
            mMinZoomFactor = 0.1f;
            mMaxZoomFactor = 20;
            mMode = MouseMode.Pan;
            mIsContinuousScreen = mouseWrap;
            mLVGraphicLayerColl = new ArrayList();
            mProbeImages = new LVProbeImage[0];
            mDraggedProbe = -1;
            mDockedProbes = new Hashtable();
            BackColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (mGraphics != null)
                    mGraphics.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        /// <summary>A probe was docked on a test point; the args are LVProbeEventArgs.</summary>
        public event EventHandler DockedProbe;

        /// <summary>A probe left its test point; the args are LVProbeEventArgs.</summary>
        public event EventHandler UnDockedProbe;

        #endregion

        #region Public Properties

        /// <summary>Kept between MinZoomFactor and MaxZoomFactor.</summary>
        [ComVisible(true)]
        public float ZoomFactor
        {
            [ComVisible(true)]
            get { return mZoomFactor; }
            [ComVisible(true)]
            set
            {
                mZoomFactor = Math.Max(mMinZoomFactor, Math.Min(mMaxZoomFactor, value));
                Invalidate();
            }
        }

        /// <summary>Zoom ratio of one wheel notch.</summary>
        [ComVisible(true)]
        public float ZoomStepFactor
        {
            [ComVisible(true)]
            get { return mZoomStepFactor; }
            [ComVisible(true)]
            set { mZoomStepFactor = value; }
        }

        /// <summary>
        /// Opacity (0 to 1) of a layer shown outside its visible zoom range; 0 hides it.
        /// </summary>
        [ComVisible(true)]
        public float FadingFactor
        {
            [ComVisible(true)]
            get { return mFadingFactor; }
            [ComVisible(true)]
            set { mFadingFactor = value; Invalidate(); }
        }

        [ComVisible(true)]
        public float MinZoomFactor
        {
            [ComVisible(true)]
            get { return mMinZoomFactor; }
            [ComVisible(true)]
            set { mMinZoomFactor = value; }
        }

        [ComVisible(true)]
        public float MaxZoomFactor
        {
            [ComVisible(true)]
            get { return mMaxZoomFactor; }
            [ComVisible(true)]
            set { mMaxZoomFactor = value; }
        }

        /// <summary>Horizontal offset of the view, in drawing units (the pan position).</summary>
        [ComVisible(true)]
        public float XModifier
        {
            [ComVisible(true)]
            get { return mCurrentX; }
            [ComVisible(true)]
            set { mCurrentX = value; Invalidate(); }
        }

        /// <summary>Vertical offset of the view, in drawing units (the pan position).</summary>
        [ComVisible(true)]
        public float YModifier
        {
            [ComVisible(true)]
            get { return mCurrentY; }
            [ComVisible(true)]
            set { mCurrentY = value; Invalidate(); }
        }

        [ComVisible(true)]
        public MouseMode Mode
        {
            [ComVisible(true)]
            get { return mMode; }
            [ComVisible(true)]
            set { mMode = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows a drawing: the view settings of its PANEL node (as Export2Xml of the editing
        /// panel writes them), then its layers.
        /// </summary>
        [ComVisible(true)]
        public void LoadDrawing(XmlDocument paramDoc)
        {
            XmlNode panel = paramDoc.DocumentElement[LV.CST.PANEL_NODE];
            if (panel != null)
            {
                mZoomStepFactor = ReadPanelValue(panel, LV.CST.ZOOM_STEP_FACTOR, mZoomStepFactor);
                mFadingFactor = ReadPanelValue(panel, LV.CST.FADING_FACTOR, mFadingFactor);
                mMinZoomFactor = ReadPanelValue(panel, LV.CST.MIN_ZOOM_FACTOR, mMinZoomFactor);
                mMaxZoomFactor = ReadPanelValue(panel, LV.CST.MAX_ZOOM_FACTOR, mMaxZoomFactor);
                mZoomFactor = ReadPanelValue(panel, LV.CST.ZOOM_FACTOR, mZoomFactor);
                mCurrentX = ReadPanelValue(panel, LV.CST.X_MODIFIER, mCurrentX);
                mCurrentY = ReadPanelValue(panel, LV.CST.Y_MODIFIER, mCurrentY);
            }
            mLVGraphicLayerColl = LV.LVXml2LVVectorObject.XmlExport(paramDoc, mZoomFactor);
            mDockedProbes.Clear();
            Invalidate();
        }

        /// <summary>The layer at this index, or null past the last one.</summary>
        [ComVisible(true)]
        public LV.LVGraphicLayer GetLayer(int paramIndex)
        {
            if (paramIndex < 0 || paramIndex >= mLVGraphicLayerColl.Count)
                return null;
            return (LV.LVGraphicLayer)mLVGraphicLayerColl[paramIndex];
        }

        /// <summary>
        /// While painting, the graphics of the paint with the drawing's transform; otherwise a
        /// graphics of the panel that the hit tests can measure with.
        /// </summary>
        [ComVisible(true)]
        public Graphics GetGraphics()
        {
            if (mPaintGraphics != null)
                return mPaintGraphics;
            if (mGraphics == null && IsHandleCreated)
                mGraphics = CreateGraphics();
            return mGraphics;
        }

        [ComVisible(true)]
        public void SetProbeImages(LVProbeImage[] probes)
        {
            mProbeImages = probes;
            Invalidate();
        }

        /// <summary>
        /// The probe with this index follows the pointer until it is docked; a docked probe leaves
        /// its test point first. -1 drops the probe being dragged.
        /// </summary>
        [ComVisible(true)]
        public void DragProbe(int anIndice)
        {
            if (mDockedProbes.ContainsKey(anIndice))
                UnDock(anIndice);
            mDraggedProbe = anIndice;
            mProbePosition = PointToClient(Cursor.Position);
            Invalidate();
        }

        #endregion

        #region Protected Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < mLVGraphicLayerColl.Count; i++)
            {
                LV.LVGraphicLayer layer = (LV.LVGraphicLayer)mLVGraphicLayerColl[i];
                if (mZoomFactor >= layer.MinVisibleZoom && mZoomFactor <= layer.MaxVisibleZoom)
                {
                    DrawLayer(layer, e.Graphics);
                }
                else if (mFadingFactor > 0 && ClientSize.Width > 0 && ClientSize.Height > 0)
                {
                    using (Bitmap faded = new Bitmap(ClientSize.Width, ClientSize.Height))
                    {
                        using (Graphics g = Graphics.FromImage(faded))
                            DrawLayer(layer, g);
                        ColorMatrix matrix = new ColorMatrix();
                        matrix.Matrix33 = mFadingFactor;
                        ImageAttributes attributes = new ImageAttributes();
                        attributes.SetColorMatrix(matrix);
                        e.Graphics.DrawImage(faded, ClientRectangle, 0, 0, faded.Width, faded.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
            }
            foreach (DictionaryEntry docked in mDockedProbes)
                DrawProbe((int)docked.Key, ((LV.LVTestPoint)docked.Value).GetDockPosition(mZoomFactor, mCurrentX, mCurrentY), e.Graphics);
            if (mDraggedProbe >= 0)
                DrawProbe(mDraggedProbe, mProbePosition, e.Graphics);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            mMouseDownX = e.X;
            mMouseDownY = e.Y;
            mIsPanning = false;
            if (e.Button == MouseButtons.Left && mDraggedProbe >= 0)
                DockDraggedProbe(e.X, e.Y);
            else if (e.Button == MouseButtons.Right && mDraggedProbe >= 0)
                DragProbe(-1);
            else if (!(e.Button == MouseButtons.Left && PickUpDockedProbe(e.X, e.Y)))
                mIsPanning = e.Button == MouseButtons.Middle || (e.Button == MouseButtons.Left && mMode == MouseMode.Pan);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mDraggedProbe >= 0)
            {
                mProbePosition = e.Location;
                Invalidate();
            }
            if (mIsPanning && e.Button != MouseButtons.None)
            {
                mCurrentX += (e.X - mMouseDownX) / mZoomFactor;
                mCurrentY += (e.Y - mMouseDownY) / mZoomFactor;
                mMouseDownX = e.X;
                mMouseDownY = e.Y;
                if (mIsContinuousScreen)
                    WrapMouse(e.X, e.Y);
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mIsPanning = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Zooms by ZoomStepFactor per notch; the drawing point under the pointer stays there.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            float zoom = e.Delta > 0 ? mZoomFactor * mZoomStepFactor : mZoomFactor / mZoomStepFactor;
            zoom = Math.Max(mMinZoomFactor, Math.Min(mMaxZoomFactor, zoom));
            mCurrentX += e.X / zoom - e.X / mZoomFactor;
            mCurrentY += e.Y / zoom - e.Y / mZoomFactor;
            mZoomFactor = zoom;
            Invalidate();
            base.OnMouseWheel(e);
        }

        #endregion

        #region Private Methods

        private static float ReadPanelValue(XmlNode panel, string name, float value)
        {
            XmlNode node = panel[name];
            if (node == null)
                return value;
            return float.Parse(node.Attributes[LV.CST.XML_READING_VALUE].Value);
        }

        private void DrawLayer(LV.LVGraphicLayer layer, Graphics g)
        {
            g.ScaleTransform(mZoomFactor, mZoomFactor);
            g.TranslateTransform(mCurrentX, mCurrentY);
            mPaintGraphics = g;
            try
            {
                layer.Draw(this);
            }
            finally
            {
                mPaintGraphics = null;
                g.ResetTransform();
            }
        }

        private void DrawProbe(int probe, Point position, Graphics g)
        {
            if (probe < mProbeImages.Length && mProbeImages[probe] != null && mProbeImages[probe].Image != null)
            {
                Bitmap image = mProbeImages[probe].Image;
                g.DrawImage(image, position.X - image.Width / 2, position.Y - image.Height / 2, image.Width, image.Height);
            }
        }

        private ArrayList GetTestPoints()
        {
            ArrayList testPoints = new ArrayList();
            foreach (LV.LVGraphicLayer layer in mLVGraphicLayerColl)
                for (int i = 0; i < layer.Count; i++)
                    if (layer[i] is LV.LVTestPoint)
                        testPoints.Add(layer[i]);
            return testPoints;
        }

        /// <summary>Docks the dragged probe on the nearest test point near the click, if any.</summary>
        private void DockDraggedProbe(int x, int y)
        {
            LV.LVTestPoint nearest = null;
            float nearestDistance = 0;
            foreach (LV.LVTestPoint tp in GetTestPoints())
            {
                float distance = tp.GetDistanceFromPoint(x, y, mZoomFactor, mCurrentX, mCurrentY);
                if (distance >= 0 && (nearest == null || distance < nearestDistance)
                    && tp.IsPointNearTP(x, y, ClientRectangle, mZoomFactor, mCurrentX, mCurrentY, GetGraphics()))
                {
                    nearest = tp;
                    nearestDistance = distance;
                }
            }
            if (nearest != null)
            {
                int probe = mDraggedProbe;
                mDraggedProbe = -1;
                mDockedProbes[probe] = nearest;
                if (DockedProbe != null)
                    DockedProbe(this, new LVProbeEventArgs(probe, nearest.TP, nearest.Instruments));
                Invalidate();
            }
        }

        /// <summary>A click on a test point holding a probe undocks it and drags it again.</summary>
        private bool PickUpDockedProbe(int x, int y)
        {
            foreach (int probe in new ArrayList(mDockedProbes.Keys))
            {
                if (((LV.LVTestPoint)mDockedProbes[probe]).IsPointOver(x, y, ClientRectangle, mZoomFactor, mCurrentX, mCurrentY, GetGraphics()))
                {
                    DragProbe(probe);
                    return true;
                }
            }
            return false;
        }

        private void UnDock(int probe)
        {
            LV.LVTestPoint tp = (LV.LVTestPoint)mDockedProbes[probe];
            mDockedProbes.Remove(probe);
            if (UnDockedProbe != null)
                UnDockedProbe(this, new LVProbeEventArgs(probe, tp.TP, tp.Instruments));
        }

        /// <summary>Moves the pointer to the other side when it reaches an edge of the panel.</summary>
        private void WrapMouse(int x, int y)
        {
            int wrappedX = x <= 0 ? ClientSize.Width - 2 : (x >= ClientSize.Width - 1 ? 1 : x);
            int wrappedY = y <= 0 ? ClientSize.Height - 2 : (y >= ClientSize.Height - 1 ? 1 : y);
            if (wrappedX != x || wrappedY != y)
            {
                Cursor.Position = PointToScreen(new Point(wrappedX, wrappedY));
                mMouseDownX = wrappedX;
                mMouseDownY = wrappedY;
            }
        }

        #endregion
    }
}
