/*
 * Defines the abstract base for drawable vector shapes. It holds the shape's point array, a
 * display-info object that owns its pen and brush colors, an optional linked vector object, a
 * shadow coordinate and the metadata that layers and exporters read. Subclasses supply drawing,
 * the bounding box, hit testing and XML export. The four color properties and the IsEnabled setter
 * keep no state of their own: they forward to the display info and ask it to refresh its colors,
 * so a display info must be present before they are used.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace RaltaLia.Drawing 
{
    abstract class LVVectorObject : IDrawable
    {

        [ComVisible(true)]
        public const float OFFSET_X = 0.05f;
        [ComVisible(true)]
        public const float OFFSET_Y = 0.05f;

        /// <summary>
        /// Held by reference: the Points getter hands out this same array and the setter stores the
        /// caller's array, so edits made through either side change the shape.
        /// </summary>
        protected PointF[] mPoints;
        /// <summary>
        /// Left null by the points-only and parameterless constructors. Every color accessor and
        /// the IsEnabled setter dereference it, so instances built that way need this field
        /// assigned before those members run.
        /// </summary>
        protected LVDisplayInfo mLVDisplayInfo;
        /// <summary>
        /// Another vector object this one is linked to, exposed unchanged through VectorObject;
        /// nothing in this class reads it.
        /// </summary>
        protected LVVectorObject mLVVectorObject;
        protected PointF mShadowCoord;

        protected int mId;
        protected String mName;
        protected bool mIsVisible;
        protected bool mIsFilled;
        protected bool mIsEnabled;
        protected int mLayer;
        protected float mDrawingOrder;
        protected bool mXIsModified;			//validate the X changes in the .xml file
        protected bool mYIsModified;			//validate the Y changes in the .xml file

        public LVVectorObject(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo)
        {
            this.mPoints = paramPoints;
            this.mLVDisplayInfo = paramDisplayInfo;
        }

        public LVVectorObject(PointF[] paramPoints)
        {
            this.mPoints = paramPoints;
        }

        public LVVectorObject(LVDisplayInfo paramDisplayInfo)
        {
            this.mLVDisplayInfo = paramDisplayInfo;
        }

        /// <summary>
        /// Leaves every field at its default: null points and display info, id 0, all flags false,
        /// and layer and drawing order 0.
        /// </summary>
        public LVVectorObject()
        {

        }

        [ComVisible(true)]
        public abstract void Draw(IDrawingEngine paramDrawingEngine);

        [ComVisible(true)]
        public abstract RectangleF GetBoundingBox();

        [ComVisible(true)]
        public abstract bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor,
            float currentX, float currentY, Graphics g);

        [ComVisible(true)]
        public virtual LVDisplayInfo DisplayInfo
        {
            [ComVisible(true)]
            get { return mLVDisplayInfo; }
        }

        [ComVisible(true)]
        public LVVectorObject VectorObject
        {
            [ComVisible(true)]
            get { return mLVVectorObject; }
            [ComVisible(true)]
            set { mLVVectorObject = value; }
        }

        /// <summary>
        /// Each color setter here and below writes one of the display info's four colors (active or
        /// inactive pen or brush) and then calls UpdateColor(true). It passes true whatever the
        /// object's enabled state is, whereas IsEnabled passes the current flag.
        /// </summary>
        [ComVisible(true)]
        public Color BorderColor
        {
            [ComVisible(true)]
            get { return mLVDisplayInfo.ActivePenColor; }
            [ComVisible(true)]
            set
            {
                mLVDisplayInfo.ActivePenColor = value;
                mLVDisplayInfo.UpdateColor(true);
            }
        }

        [ComVisible(true)]
        public Color FillColor
        {
            [ComVisible(true)]
            get { return mLVDisplayInfo.ActiveBrushColor; }
            [ComVisible(true)]
            set
            {
                mLVDisplayInfo.ActiveBrushColor = value;
                mLVDisplayInfo.UpdateColor(true);
            }
        }

        [ComVisible(true)]
        public Color BorderColorDisabled
        {
            [ComVisible(true)]
            get { return mLVDisplayInfo.InactivePenColor; }
            [ComVisible(true)]
            set
            {
                mLVDisplayInfo.InactivePenColor = value;
                mLVDisplayInfo.UpdateColor(true);
            }
        }

        [ComVisible(true)]
        public Color FillColorDisabled
        {
            [ComVisible(true)]
            get { return mLVDisplayInfo.InactiveBrushColor; }
            [ComVisible(true)]
            set
            {
                mLVDisplayInfo.InactiveBrushColor = value;
                mLVDisplayInfo.UpdateColor(true);
            }
        }

        [ComVisible(true)]
        public PointF[] Points
        {
            [ComVisible(true)]
            get { return mPoints; }
            [ComVisible(true)]
            set { mPoints = value; }
        }

        [ComVisible(true)]
        public PointF ShadowCoord
        {
            [ComVisible(true)]
            get { return mShadowCoord; }
            [ComVisible(true)]
            set { mShadowCoord = value; }
        }

        [ComVisible(true)]
        public int Id
        {
            [ComVisible(true)]
            get { return mId; }
            [ComVisible(true)]
            set { mId = value; }
        }

        [ComVisible(true)]
        public String Name
        {
            [ComVisible(true)]
            get { return mName; }
            [ComVisible(true)]
            set { mName = value; }
        }

        [ComVisible(true)]
        public bool IsVisible
        {
            [ComVisible(true)]
            get { return mIsVisible; }
            [ComVisible(true)]
            set { mIsVisible = value; }
        }

        [ComVisible(true)]
        public bool IsFilled
        {
            [ComVisible(true)]
            get { return mIsFilled; }
            [ComVisible(true)]
            set { mIsFilled = value; }
        }

        /// <summary>
        /// Virtual so subclasses can extend it. The setter stores the flag first and then hands
        /// that same value to UpdateColor, so the display info is refreshed for the new state.
        /// </summary>
        [ComVisible(true)]
        public virtual bool IsEnabled
        {
            [ComVisible(true)]
            get { return mIsEnabled; }
            [ComVisible(true)]
            set
            {
                mIsEnabled = value;
                mLVDisplayInfo.UpdateColor(mIsEnabled);
            }
        }

        [ComVisible(true)]
        public int Layer
        {
            [ComVisible(true)]
            get { return mLayer; }
            [ComVisible(true)]
            set { mLayer = value; }
        }

        /// <summary>
        /// Float sort key. SortNodes orders the exported drawing's children by the DrawingOrder
        /// value each node carries, lowest first.
        /// </summary>
        [ComVisible(true)]
        public float DrawingOrder
        {
            [ComVisible(true)]
            get { return mDrawingOrder; }
            [ComVisible(true)]
            set { mDrawingOrder = value; }
        }

        [ComVisible(true)]
        public bool XIsModified
        {
            [ComVisible(true)]
            get { return mXIsModified; }
            [ComVisible(true)]
            set { mXIsModified = value; }
        }

        [ComVisible(true)]
        public bool YIsModified
        {
            [ComVisible(true)]
            get { return mYIsModified; }
            [ComVisible(true)]
            set { mYIsModified = value; }
        }
        /// <summary>
        /// The returned node must belong to aXmlDoc, because LVVectorObjects2Xml.Export2Xml appends
        /// it under that document's drawing root.
        /// </summary>
        [ComVisible(true)]
        public abstract XmlNode Export2Xml(XmlDocument aXmlDoc);
    }
}
