/*
 * Adds mouse and keyboard editing to the inherited vector display panel. Clicking selects drawn
 * objects or layers, dragging a handle moves or resizes the selected object, and keys delete or
 * insert vertices or pass clipboard and nudge actions to listeners. OnMouseUp hit-tests every
 * object in every layer and cycles through overlapping hits. OnMouseDown uses CornerClicked to
 * decide whether a drag starts and which handle it holds, and OnMouseMove applies each mouse step
 * to the object's points. These share mSelectedObject, mClickedArea, mIsMovingMode and the
 * inherited mMouseDownX/mMouseDownY, so a drag needs a press on a handle first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;

using LV = RaltaLia.Drawing;

namespace RaltaLia.Windows.GuiComponents.Debug
{
    /// <summary>
    /// LVInteractiveDisplayPanel class.
    /// </summary>
    /// <remarks>
    /// This is a control created for displaying a vect form based on a DXF format. 
    /// This control is a descendant. It adds the interaction with the use.
    /// The user can do the following:
    ///		moving: by clicking on an item in the display panel and moving it in another location
    ///		resizing: by clicking on an item in the display panel and dragging any corner
    ///		deleting: by clicking on an item in the display panel and pressing the delete key on the keyboard
    ///		
    /// </remarks>
    internal class LVInteractiveDisplayPanel : RaltaLia.Windows.GuiComponents.LVInteractiveDisplayPanel
    {		
        #region Declarations

        /// <summary>
        /// Backing delegate for ObjectChanged; raised with the selected object as sender after each
        /// drag step in OnMouseMove and after each selection click in OnMouseUp.
        /// </summary>
        private EventHandler ObjectChangedEvent;

        /// <summary>
        /// Backing delegate for ObjectEdited. The sender is the selected object, and the arguments
        /// tell listeners which action happened: null for a Delete of an object or layer, and the
        /// KeyEventArgs for Ctrl+C, Ctrl+X, Ctrl+V and Ctrl+arrow keys.
        /// </summary>
        private EventHandler ObjectEditedEvent;

        /// <summary>
        /// For knowing if tool tip is Enabled
        /// </summary>
        protected bool mToolTipEnabled;

        /// <summary>
        /// Tooltip listing the names of objects under the cursor. OnMouseMove fills it only while
        /// mToolTipEnabled is set, and it is cleared when the T key turns tooltips off.
        /// </summary>
        private ToolTip toolTip1;

        /// <summary>
        /// Current selection: a vector object from a layer, an LVGraphicLayer, this panel itself,
        /// or null. DrawSelection and CornerClicked act only on the vector object types they
        /// recognise, so a selected layer or panel shows no handles and cannot be dragged.
        /// </summary>
        private object mSelectedObject;
        
        /// <summary>
        /// The set of hits from the last selection click, either the objects under the cursor or
        /// all layers. It is kept so that a repeat click on the same set steps to the next entry
        /// instead of starting over.
        /// </summary>
        private ArrayList mSelectedObjectList;

        /// <summary>
        /// Position of mSelectedObject within mSelectedObjectList; -1 when the panel itself is
        /// selected or nothing has been picked yet.
        /// </summary>
        private int mSelectedObjectIndex;

        /// <summary>
        /// The handle the current drag holds. For box-shaped objects it is one of the CENTER to
        /// LOWER_RIGHT constants. For polygons, polylines and curves it is a vertex index, or
        /// Points.Length for the whole-shape center handle, so the meaning of 0 depends on the
        /// selected type. It starts at -1 and only CornerClicked and the drag mirroring change it.
        /// </summary>
        private int mClickedArea;

        /// <summary>
        /// True from a press on a handle until the next mouse-up. It gates dragging in OnMouseMove
        /// and vertex deletion and insertion in OnKeyDown.
        /// </summary>
        private bool mIsMovingMode;

        /// <summary>
        /// Remembers the mouseWrap constructor argument, so the inherited mIsContinuousScreen wrap
        /// can be switched off during a drag and restored afterwards. It stays false with the
        /// parameterless constructor, which leaves wrapping untouched.
        /// </summary>
        private bool mIsContinousScreenValue;

        /// <summary>
        /// Backing values for XOffsetValue and YOffsetValue; both constructors start them at 1.
        /// </summary>
        private float mXOffsetValue;
        private float mYOffsetValue;
        
        /// <summary>
        /// For Handling MouseDown 
        /// </summary>
        private const int CENTER = 0;
        /// <summary>
        /// Handle codes for box-shaped objects, named for the corner each sits on in DrawSelection
        /// and CornerClicked. When a drag makes a shape cross over itself, mClickedArea is moved
        /// between these codes.
        /// </summary>
        private const int UPPER_LEFT = 1;
        private const int UPPER_RIGHT = 2;
        private const int LOWER_LEFT = 3;
        private const int LOWER_RIGHT = 4;

        /// <summary>
        /// Side in pixels of a square red handle and of its hit area. Hit tests accept presses
        /// within OUTER_SELECTION_SIZE / 2 of a handle's center, which is 6 pixels by integer
        /// division.
        /// </summary>
        private const int OUTER_SELECTION_SIZE = 12;
        /// <summary>
        /// Side of the small white core drawn inside the center handle. It tells the center apart
        /// from corner and vertex handles, whose white core is OUTER_SELECTION_SIZE - 4 pixels.
        /// </summary>
        private const int INNER_SELECTION_SIZE = 4;

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public LVInteractiveDisplayPanel()
            : base()
        {
            // -1 marks no list position and no held handle until the first click.
            this.mSelectedObjectIndex = -1;
            this.mClickedArea = -1;
            mXOffsetValue = 1;
            mYOffsetValue = 1;
            this.mToolTipEnabled = false;

            // Creates toolTip1, which OnMouseMove and the T key use.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mouseWrap">True if the mouse wraps around the screen</param>
        public LVInteractiveDisplayPanel(bool mouseWrap)
            : base(mouseWrap)
        {
            this.mSelectedObjectIndex = -1;
            this.mClickedArea = -1;
            this.mXOffsetValue = 1;
            this.mYOffsetValue = 1;
            // Only this constructor records the wrap flag, so only panels built with mouseWrap
            // true get wrapping paused during drags.
            mIsContinousScreenValue = mouseWrap;
            this.mToolTipEnabled = false;
            InitializeComponent();
        }

        #endregion
        
        #region Events

        /// <summary>
        /// Notification about the object selected.
        /// </summary>
        public event EventHandler ObjectChanged
        {
            [ComVisible(true)]
            add { ObjectChangedEvent += value; }
            [ComVisible(true)]
            remove { ObjectChangedEvent -= value; }
        }

        /// <summary>
        /// Notification about the object edited.
        /// </summary>
        public event EventHandler ObjectEdited
        {
            [ComVisible(true)]
            add { ObjectEditedEvent += value; }
            [ComVisible(true)]
            remove { ObjectEditedEvent -= value; }
        }

        #endregion
        
        #region Public Properties
		
        [ComVisible(true)]
        public object SelectedObject
        {
            [ComVisible(true)]
            get {return mSelectedObject;}
            [ComVisible(true)]
            set 
            {
                // Setting the selection from outside leaves mSelectedObjectList and
                // mSelectedObjectIndex as they were, so the next click still compares against the
                // last clicked set. Refresh repaints so the handles follow the new selection.
                mSelectedObject = value;
                Refresh();
            }
        }

        [ComVisible(true)]
        public float XOffsetValue
        {
            [ComVisible(true)]
            get { return mXOffsetValue; }
            [ComVisible(true)]
            set { mXOffsetValue = value; }
        }
        [ComVisible(true)]
        public float YOffsetValue
        {
            [ComVisible(true)]
            get { return mYOffsetValue; }
            [ComVisible(true)]
            set { mYOffsetValue = value; }
        }

        #endregion
		
        #region Public Methods

        /// <summary>
        /// Appends to the document's root element one PANEL node holding the zoom settings and
        /// modifiers, then one LAYER node per layer, and returns the same document. paramDoc must
        /// already have a root element. Panel values are written with ToString() in the current
        /// culture, while the layer zoom limits use the invariant culture.
        /// </summary>
        [ComVisible(true)]
        public System.Xml.XmlDocument Export2Xml(System.Xml.XmlDocument paramDoc)
        {	
            System.Xml.XmlElement root = paramDoc.DocumentElement;

            System.Xml.XmlNode panelNode = RaltaLia.Drawing.LVVectorObjects2Xml.CreateObjectNode(paramDoc,"PANEL");
            panelNode.AppendChild
                (RaltaLia.Drawing.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc, "ZoomFactor", ZoomFactor.ToString()));
            panelNode.AppendChild
                (RaltaLia.Drawing.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc, "ZoomStepFactor", ZoomStepFactor.ToString()));
            panelNode.AppendChild
                (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"FadingFactor",FadingFactor.ToString()));
            panelNode.AppendChild
                (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"MinZoomFactor",MinZoomFactor.ToString()));
            panelNode.AppendChild
                (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"MaxZoomFactor",MaxZoomFactor.ToString()));
            panelNode.AppendChild
                (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"XModifier",XModifier.ToString()));
            panelNode.AppendChild
                (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"YModifier",YModifier.ToString()));
            //XML		 
            root.AppendChild(panelNode);

            XmlNode layerNode=null;
            int i = 0;
            // Layers are read by index from 0 until GetLayer returns null, so they are taken to be
            // numbered without gaps. Each layer becomes a LAYER node with an id attribute and
            // MinVisibleZoom and MaxVisibleZoom children.
            while (GetLayer(i) != null)
            {
                XmlElement rootx = paramDoc.DocumentElement;

                layerNode = LV.LVVectorObjects2Xml.CreateObjectNode(paramDoc,"LAYER");
                layerNode.Attributes.Append
                    (LV.LVVectorObjects2Xml.CreateAttribute(paramDoc, "id", GetLayer(i).LayerId.ToString()));
                layerNode.AppendChild
                    (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"MinVisibleZoom",GetLayer(i).MinVisibleZoom.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                layerNode.AppendChild
                    (LV.LVVectorObjects2Xml.CreateNodeWithAttribute(paramDoc,"MaxVisibleZoom",GetLayer(i).MaxVisibleZoom.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                //XML		 
                rootx.AppendChild(layerNode);

                i++;
            }
            return paramDoc;	
        }

        #endregion

        #region Prototected Methods

        /// <summary>
        /// Handles hover tooltips and the drag step. While a handle is held in Select mode with the
        /// left button, the mouse step since the last event is divided by mZoomFactor to turn
        /// screen pixels into drawing units. It is then added to the points the held handle
        /// controls, and the sizes are re-derived; at zoom 2, a 10-pixel move shifts the points by
        /// 5 units. base.OnMouseMove always runs last.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (GetGraphics() != null)
            {
                if (mToolTipEnabled == true)
                {
                    // Collects the names of every object under the cursor in every layer, one per
                    // line. Trim drops the leading line break, and an empty result clears the tip.
                    string tip = "";
                    for (int j = 0; j < mLVGraphicLayerColl.Count; j++)
                    {
                        LV.LVGraphicLayer myLayer = (LV.LVGraphicLayer)mLVGraphicLayerColl[j];

                        for (int k = 0; k < myLayer.Count; k++)
                        {
                            if (myLayer[k].IsPointOver(e.X, e.Y, ClientRectangle, mZoomFactor, mCurrentX, mCurrentY, GetGraphics()))
                            {
                                tip = tip + "\r\n" + myLayer[k].Name;
                            }
                        }
                    }
                    tip = tip.Trim();
                    toolTip1.SetToolTip(this, tip);
                }
            }
            if (this.Mode == MouseMode.Select && e.Button == MouseButtons.Left && mSelectedObject != null && this.mIsMovingMode == true)
            {
                LV.LVVectorObject obj = mSelectedObject as LV.LVVectorObject;
                // Box-shaped types keep their upper-left corner in Points[0] and, except
                // LVVectorText, their lower-right corner in Points[1]. LVVectorText has no size
                // branch here, so only its anchor moves, and CornerClicked gives it only the
                // CENTER handle.
                if (mSelectedObject is LV.LVDataPoint || mSelectedObject is LV.LVRectangle || mSelectedObject is LV.LVMultiText || mSelectedObject is LV.LVBanana || mSelectedObject is LV.LVBmpImage || mSelectedObject is LV.LVImage || mSelectedObject is LV.LVVectorText)
                {
                    if (mClickedArea == CENTER)
                    {
                        // The size is read before the move, so a center drag can rebuild Points[1]
                        // from the moved Points[0] and keep the object's size unchanged.
                        float myWidth = 0f;
                        float myHeight = 0f;
                        if (mSelectedObject is LV.LVRectangle)
                        {
                            myWidth = ((LV.LVRectangle)mSelectedObject).Width;
                            myHeight = ((LV.LVRectangle)mSelectedObject).Height;
                        }
                        else if (mSelectedObject is LV.LVDataPoint)
                        {
                            myWidth = ((LV.LVDataPoint)mSelectedObject).Width;
                            myHeight = ((LV.LVDataPoint)mSelectedObject).Height;
                        }
                        else if (mSelectedObject is LV.LVMultiText)
                        {
                            myWidth = ((LV.LVMultiText)mSelectedObject).Width;
                            myHeight = ((LV.LVMultiText)mSelectedObject).Height;
                        }
                        else if (mSelectedObject is LV.LVBanana)
                        {
                            myWidth = ((LV.LVBanana)mSelectedObject).Width;
                            myHeight = ((LV.LVBanana)mSelectedObject).Height;
                        }
                        else if (mSelectedObject is LV.LVBmpImage)
                        {
                            myWidth = ((LV.LVBmpImage)mSelectedObject).Width;
                            myHeight = ((LV.LVBmpImage)mSelectedObject).Height;
                        }
                        else if (mSelectedObject is LV.LVImage)
                        {
                            myWidth = ((LV.LVImage)mSelectedObject).Width;
                            myHeight = ((LV.LVImage)mSelectedObject).Height;
                        }

                        if (obj is LV.LVVectorText)
                        {
                            // LVVectorText also keeps its position in its PointF property, so that
                            // property is set to the moved anchor.
                            obj.Points[0] = new PointF(obj.Points[0].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[0].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));
                            ((LV.LVVectorText)obj).PointF = obj.Points[0];
                        }
                        else
                        {
                            obj.Points[0] = new PointF(obj.Points[0].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[0].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));    //upper left corner
                            obj.Points[1] = new PointF(obj.Points[0].X + myWidth, obj.Points[0].Y + myHeight);	//lower right corner
                        }
                    }
                    else if (mClickedArea == UPPER_LEFT)
                    {
                        // A corner drag moves only the coordinates that corner owns. Upper-left
                        // moves Points[0] in X and Y, upper-right moves Points[0].Y and
                        // Points[1].X, lower-left moves Points[0].X and Points[1].Y, and
                        // lower-right moves Points[1]. The opposite corner stays put.
                        obj.Points[0] = new PointF(obj.Points[0].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[0].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));    //upper left corner
                    }
                    else if (mClickedArea == UPPER_RIGHT)
                    {
                        obj.Points[0] = new PointF(obj.Points[0].X, obj.Points[0].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));
                        obj.Points[1] = new PointF(obj.Points[1].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[1].Y);
                    }
                    else if (mClickedArea == LOWER_LEFT)
                    {
                        obj.Points[0] = new PointF(obj.Points[0].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[0].Y);
                        obj.Points[1] = new PointF(obj.Points[1].X, obj.Points[1].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));
                    }
                    else if (mClickedArea == LOWER_RIGHT)
                    {
                        obj.Points[1] = new PointF(obj.Points[1].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[1].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));    //lower right corner
                    }

                    //Swap them to create selectable object if one is smaller than the other
                    if (!(mSelectedObject is LV.LVVectorText))
                    {
                        // If a resize drags one edge past the other, the coordinates are swapped
                        // so Points[0] stays the upper-left corner. The held handle is mirrored
                        // horizontally so the rest of the drag keeps moving the edge under the
                        // cursor. Example: dragging UPPER_LEFT right until Points[0].X is 30 and
                        // Points[1].X is 20 swaps them to 20 and 30, and the handle becomes
                        // UPPER_RIGHT.
                        if (obj.Points[0].X > obj.Points[1].X)
                        {
                            float temp = obj.Points[0].X;
                            obj.Points[0].X = obj.Points[1].X;
                            obj.Points[1].X = temp;
                            if (mClickedArea == UPPER_LEFT)
                            {
                                mClickedArea = UPPER_RIGHT;
                            }
                            else if (mClickedArea == UPPER_RIGHT)
                            {
                                mClickedArea = UPPER_LEFT;
                            }
                            else if (mClickedArea == LOWER_RIGHT)
                            {
                                mClickedArea = LOWER_LEFT;
                            }
                            else if (mClickedArea == LOWER_LEFT)
                            {
                                mClickedArea = LOWER_RIGHT;
                            }
                        }
                        // The same for Y: after a vertical cross-over the handle is mirrored
                        // between upper and lower.
                        if (obj.Points[0].Y > obj.Points[1].Y)
                        {
                            float temp = obj.Points[0].Y;
                            obj.Points[0].Y = obj.Points[1].Y;
                            obj.Points[1].Y = temp;
                            if (mClickedArea == UPPER_LEFT)
                            {
                                mClickedArea = LOWER_LEFT;
                            }
                            else if (mClickedArea == UPPER_RIGHT)
                            {
                                mClickedArea = LOWER_RIGHT;
                            }
                            else if (mClickedArea == LOWER_RIGHT)
                            {
                                mClickedArea = UPPER_RIGHT;
                            }
                            else if (mClickedArea == LOWER_LEFT)
                            {
                                mClickedArea = UPPER_LEFT;
                            }
                        }
                    }

                    // Width and Height are re-derived from the sorted corners, so a drag never
                    // leaves them negative. Where a companion VectorObject exists, its points are
                    // set 0.05 units right of and below Points[0]. An LVMultiText also copies both
                    // corners into the first two entries of its TextContainer, the rectangle and
                    // the text.
                    if (mSelectedObject is LV.LVRectangle)
                    {
                        ((LV.LVRectangle)mSelectedObject).Width = obj.Points[1].X - obj.Points[0].X;
                        ((LV.LVRectangle)mSelectedObject).Height = obj.Points[1].Y - obj.Points[0].Y;

                        if (((LV.LVRectangle)mSelectedObject).VectorObject != null)
                        {
                            ((LV.LVRectangle)mSelectedObject).VectorObject.Points[0] = new PointF(((LV.LVRectangle)mSelectedObject).Points[0].X + 0.05f, ((LV.LVRectangle)mSelectedObject).Points[0].Y + 0.05f);
                            ((LV.LVRectangle)mSelectedObject).VectorObject.Points[1] = new PointF(((LV.LVRectangle)mSelectedObject).Points[0].X + 0.05f, ((LV.LVRectangle)mSelectedObject).Points[0].Y + 0.05f);
                        }
                    }
                    else if (mSelectedObject is LV.LVDataPoint)
                    {
                        ((LV.LVDataPoint)mSelectedObject).Width = obj.Points[1].X - obj.Points[0].X;
                        ((LV.LVDataPoint)mSelectedObject).Height = obj.Points[1].Y - obj.Points[0].Y;

                        if (((LV.LVDataPoint)mSelectedObject).VectorObject != null)
                        {
                            ((LV.LVDataPoint)mSelectedObject).VectorObject.Points[0] = new PointF(((LV.LVDataPoint)mSelectedObject).Points[0].X + 0.05f, ((LV.LVDataPoint)mSelectedObject).Points[0].Y + 0.05f);
                            ((LV.LVDataPoint)mSelectedObject).VectorObject.Points[1] = new PointF(((LV.LVDataPoint)mSelectedObject).Points[0].X + 0.05f, ((LV.LVDataPoint)mSelectedObject).Points[0].Y + 0.05f);
                        }
                    }
                    else if (mSelectedObject is LV.LVMultiText)
                    {
                        ((LV.LVMultiText)mSelectedObject).Width = obj.Points[1].X - obj.Points[0].X;
                        ((LV.LVMultiText)mSelectedObject).Height = obj.Points[1].Y - obj.Points[0].Y;

                        ((LV.LVRectangle)((LV.LVMultiText)mSelectedObject).TextContainer.VectorObjectArray[0]).Points[0] =
                            new PointF(obj.Points[0].X, obj.Points[0].Y);
                        ((LV.LVRectangle)((LV.LVMultiText)mSelectedObject).TextContainer.VectorObjectArray[0]).Points[1] =
                            new PointF(obj.Points[1].X, obj.Points[1].Y);

                        ((LV.LVVectorText)((LV.LVMultiText)mSelectedObject).TextContainer.VectorObjectArray[1]).Points[0] =
                            new PointF(obj.Points[0].X, obj.Points[0].Y);
                        ((LV.LVVectorText)((LV.LVMultiText)mSelectedObject).TextContainer.VectorObjectArray[1]).Points[1] =
                            new PointF(obj.Points[1].X, obj.Points[1].Y);
                    }
                    else if (mSelectedObject is LV.LVBanana)
                    {
                        ((LV.LVBanana)mSelectedObject).Width = obj.Points[1].X - obj.Points[0].X;
                        ((LV.LVBanana)mSelectedObject).Height = obj.Points[1].Y - obj.Points[0].Y;
                    }
                    else if (mSelectedObject is LV.LVBmpImage)
                    {
                        ((LV.LVBmpImage)mSelectedObject).Width = obj.Points[1].X - obj.Points[0].X;
                        ((LV.LVBmpImage)mSelectedObject).Height = obj.Points[1].Y - obj.Points[0].Y;
                    }
                    else if (mSelectedObject is LV.LVImage)
                    {
                        ((LV.LVImage)mSelectedObject).Width = obj.Points[1].X - obj.Points[0].X;
                        ((LV.LVImage)mSelectedObject).Height = obj.Points[1].Y - obj.Points[0].Y;
                    }
                }
                else if (mSelectedObject is LV.LVEllipse || mSelectedObject is LV.LVTestPoint)
                {
                    // Ellipses and test points store only Points[0] plus a size. The lower-right
                    // corner is therefore rebuilt here from Width and Height, or from twice the
                    // Radius, and edited as a local value.
                    PointF lowerRightCorner;
                    if (mSelectedObject is LV.LVEllipse)
                    {
                        lowerRightCorner = new PointF(obj.Points[0].X + ((LV.LVEllipse)mSelectedObject).Width, obj.Points[0].Y + ((LV.LVEllipse)mSelectedObject).Height);    //lower right corner
                    }
                    else//LVTestPoint
                    {
                        lowerRightCorner = new PointF(obj.Points[0].X + ((LV.LVTestPoint)mSelectedObject).Radius * 2, obj.Points[0].Y + ((LV.LVTestPoint)mSelectedObject).Radius * 2);    //lower right corner
                    }
                    if (mClickedArea == CENTER)
                    {
                        // A center drag moves only Points[0] and leaves the size unchanged; for an
                        // ellipse, the companion VectorObject follows 0.05 units right of and
                        // below it.
                        obj.Points[0] = new PointF(obj.Points[0].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[0].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));    //upper left corner
                        if (mSelectedObject is LV.LVEllipse)
                        {
                            if (((LV.LVEllipse)mSelectedObject).VectorObject != null)
                            {
                                ((LV.LVEllipse)mSelectedObject).VectorObject.Points[0] = new PointF(((LV.LVEllipse)mSelectedObject).Points[0].X + 0.05f, ((LV.LVEllipse)mSelectedObject).Points[0].Y + 0.05f);
                            }
                        }
                        else if (mSelectedObject is LV.LVTestPoint)
                        {
                            ((LV.LVTestPoint)mSelectedObject).Radius = ((LV.LVTestPoint)mSelectedObject).Radius; //insuring redraw
                        }
                    }
                    else
                    {
                        // Corner drags change width and height by the same amount. Upper-left
                        // takes whichever of the X and Y steps is larger in magnitude and moves
                        // Points[0] diagonally by it. Example: a step of (3, -5) gives -5, so
                        // Points[0] moves up and left by 5 and both sides grow by 5.
                        if (mClickedArea == UPPER_LEFT) //Use X and Y
                        {
                            PointF lRCtemp = new PointF(((e.X - mMouseDownX) / (mZoomFactor)), ((e.Y - mMouseDownY) / (mZoomFactor)));
                            float realX = 0;
                            if (Math.Abs(lRCtemp.X) >= Math.Abs(lRCtemp.Y))
                            {
                                realX = lRCtemp.X;
                            }
                            else
                            {
                                realX = lRCtemp.Y;
                            }
                            obj.Points[0] = new PointF(obj.Points[0].X + realX, obj.Points[0].Y + realX);    //upper left corner
                        }
                        else if (mClickedArea == UPPER_RIGHT)
                        {
                            PointF lRCtemp = new PointF(((e.X - mMouseDownX) / (mZoomFactor)), ((e.Y - mMouseDownY) / (mZoomFactor)));
                            // Upper-right: a purely vertical step moves the top edge by dy and the
                            // right edge by -dy. Otherwise realX is dx when dx reaches dy in dx's
                            // direction or dy is zero, and -dy when it does not. The top then
                            // rises by realX and the right edge moves out by realX, so both sides
                            // grow by realX. Example: a step of (4, -1) gives realX 4.
                            if (lRCtemp.X == 0)
                            {
                                obj.Points[0] = new PointF(obj.Points[0].X, obj.Points[0].Y + lRCtemp.Y);
                                lowerRightCorner.X = lowerRightCorner.X - lRCtemp.Y;
                            }
                            else
                            {
                                float realX = 0;
                                if (((lRCtemp.X > 0 && (lRCtemp.Y == 0 || lRCtemp.X >= lRCtemp.Y)) || (lRCtemp.X < 0 && (lRCtemp.Y == 0 || lRCtemp.X <= lRCtemp.Y))))
                                {
                                    realX = lRCtemp.X;
                                }
                                else
                                {
                                    realX = -lRCtemp.Y;
                                }
                                obj.Points[0] = new PointF(obj.Points[0].X, obj.Points[0].Y - realX);
                                lowerRightCorner.X = lowerRightCorner.X + realX;
                            }
                        }
                        else if (mClickedArea == LOWER_LEFT)
                        {
                            PointF lRCtemp = new PointF(((e.X - mMouseDownX) / (mZoomFactor)), ((e.Y - mMouseDownY) / (mZoomFactor)));
                            // Lower-left mirrors this. A purely vertical step moves the left edge
                            // by -dy and the bottom by dy, so both sides grow by dy. Otherwise the
                            // left edge moves by realX and the bottom by -realX, so both sides
                            // shrink by realX.
                            if (lRCtemp.X == 0)
                            {
                                obj.Points[0] = new PointF(obj.Points[0].X - lRCtemp.Y, obj.Points[0].Y);
                                lowerRightCorner.Y = lowerRightCorner.Y + lRCtemp.Y;
                            }
                            else
                            {
                                float realX = 0;
                                if (((lRCtemp.X > 0 && (lRCtemp.Y == 0 || lRCtemp.X >= lRCtemp.Y)) || (lRCtemp.X < 0 && (lRCtemp.Y == 0 || lRCtemp.X <= lRCtemp.Y))))
                                {
                                    realX = lRCtemp.X;
                                }
                                else
                                {
                                    realX = -lRCtemp.Y;
                                }
                                obj.Points[0] = new PointF(obj.Points[0].X + realX, obj.Points[0].Y);
                                lowerRightCorner.Y = lowerRightCorner.Y - realX;
                            }
                        }
                        else if (mClickedArea == LOWER_RIGHT) //Use X and Y
                        {
                            // Lower-right picks dx or dy with the same test and moves both
                            // coordinates of the corner by it. Example: a step of (2, 6) fails the
                            // test because 2 is less than 6, so both sides grow by 6. A step of
                            // (0, 4) also uses dy.
                            PointF lRCtemp = new PointF(((e.X - mMouseDownX) / (mZoomFactor)), ((e.Y - mMouseDownY) / (mZoomFactor)));
                            float realX = 0;
                            if (((lRCtemp.X > 0 && (lRCtemp.Y == 0 || lRCtemp.X >= lRCtemp.Y)) || (lRCtemp.X < 0 && (lRCtemp.Y == 0 || lRCtemp.X <= lRCtemp.Y))))
                            {
                                realX = lRCtemp.X;
                            }
                            else
                            {
                                realX = lRCtemp.Y;
                            }
                            lowerRightCorner.X = lowerRightCorner.X + realX;
                            lowerRightCorner.Y = lowerRightCorner.Y + realX;
                        }
                        // Corner drags here move both axes together, so a cross-over is met by
                        // swapping the coordinate and flipping the handle to the diagonally
                        // opposite corner. xSwitch stops a cross-over on both axes in the same
                        // step from flipping the handle back.
                        bool xSwitch = false;
                        //Swap them to create selectable object if one is smaller than the other
                        if (obj.Points[0].X > lowerRightCorner.X)
                        {
                            float temp = lowerRightCorner.X;
                            lowerRightCorner.X = obj.Points[0].X;
                            obj.Points[0].X = temp;
                            if (mClickedArea == UPPER_LEFT)
                            {
                                mClickedArea = LOWER_RIGHT;
                            }
                            else if (mClickedArea == UPPER_RIGHT)
                            {
                                mClickedArea = LOWER_LEFT;
                            }
                            else if (mClickedArea == LOWER_LEFT)
                            {
                                mClickedArea = UPPER_RIGHT;
                            }
                            else if (mClickedArea == LOWER_RIGHT)
                            {
                                mClickedArea = UPPER_LEFT;
                            }
                            xSwitch = true;
                        }
                        if (obj.Points[0].Y > lowerRightCorner.Y)
                        {
                            float temp = lowerRightCorner.Y;
                            lowerRightCorner.Y = obj.Points[0].Y;
                            obj.Points[0].Y = temp;
                            if (!xSwitch)
                            {
                                if (mClickedArea == UPPER_LEFT)
                                {
                                    mClickedArea = LOWER_RIGHT;
                                }
                                else if (mClickedArea == UPPER_RIGHT)
                                {
                                    mClickedArea = LOWER_LEFT;
                                }
                                else if (mClickedArea == LOWER_LEFT)
                                {
                                    mClickedArea = UPPER_RIGHT;
                                }
                                else if (mClickedArea == LOWER_RIGHT)
                                {
                                    mClickedArea = UPPER_LEFT;
                                }
                            }
                        }
                        // Width and Height come from the sorted local corner. A test point takes
                        // half the width as its radius, so any height change is dropped. An
                        // ellipse's companion VectorObject gets the new position, offset by 0.05,
                        // and the same size.
                        if (mSelectedObject is LV.LVEllipse)
                        {
                            ((LV.LVEllipse)mSelectedObject).Width = lowerRightCorner.X - obj.Points[0].X;
                            ((LV.LVEllipse)mSelectedObject).Height = lowerRightCorner.Y - obj.Points[0].Y;
                            if (((LV.LVEllipse)mSelectedObject).VectorObject != null)
                            {
                                ((LV.LVEllipse)mSelectedObject).VectorObject.Points[0] = new PointF(((LV.LVEllipse)mSelectedObject).Points[0].X + 0.05f, ((LV.LVEllipse)mSelectedObject).Points[0].Y + 0.05f);
                                ((LV.LVEllipse)((LV.LVEllipse)mSelectedObject).VectorObject).Width = ((LV.LVEllipse)mSelectedObject).Width;
                                ((LV.LVEllipse)((LV.LVEllipse)mSelectedObject).VectorObject).Height = ((LV.LVEllipse)mSelectedObject).Height;
                            }
                        }
                        else if (mSelectedObject is LV.LVTestPoint)
                        {
                            ((LV.LVTestPoint)mSelectedObject).Radius = (lowerRightCorner.X - obj.Points[0].X) / 2;
                        }
                    }
                }
                else if (mSelectedObject is LV.LVPolygon || mSelectedObject is LV.LVPolyline || mSelectedObject is LV.LVCurve)
                {
                    // For polygons, polylines and curves, an mClickedArea equal to Points.Length
                    // is the center handle and moves every vertex by the step. Any smaller value
                    // moves only that vertex.
                    if (mClickedArea == obj.Points.Length)	//Moving the whole thing
                    {
                        for (int i = 0; i < obj.Points.Length; i++)
                        {
                            obj.Points[i] = new PointF(obj.Points[i].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[i].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));
                        }
                    }
                    else	//Moving only a point
                    {
                        obj.Points[mClickedArea] = new PointF(obj.Points[mClickedArea].X + ((e.X - mMouseDownX) / (mZoomFactor)), obj.Points[mClickedArea].Y + ((e.Y - mMouseDownY) / (mZoomFactor)));
                    }

                    // When a companion VectorObject exists, it is kept 0.05 units right of and
                    // below each moved vertex, indexed by the same positions as obj.Points.
                    if (obj.VectorObject != null)
                    {
                        if (mClickedArea == obj.Points.Length)	//Moving the whole thing
                        {
                            for (int i = 0; i < obj.Points.Length; i++)
                            {
                                obj.VectorObject.Points[i] = new PointF(obj.Points[i].X + 0.05f, obj.Points[i].Y + 0.05f);
                            }
                        }
                        else	//Moving only a point
                        {
                            obj.VectorObject.Points[mClickedArea] = new PointF(obj.Points[mClickedArea].X + 0.05f, obj.Points[mClickedArea].Y + 0.05f);
                        }
                    }
                }

                // Moving the reference point here makes the next step relative to this event
                // rather than to the original press.
                mMouseDownX = e.X;
                mMouseDownY = e.Y;

                if (ObjectChangedEvent != null) { ObjectChangedEvent(mSelectedObject, e); }

                Refresh();
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// In Select mode, with the left button and a current selection, a press decides whether a
        /// drag starts. On a handle, CornerClicked records which one, moving mode begins, wrap is
        /// paused if the panel was built with it, and the press becomes the drag reference.
        /// Elsewhere, moving mode ends and wrap is restored. Such presses are not passed to the
        /// base class; all others are.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Mode == MouseMode.Select && e.Button == MouseButtons.Left && mSelectedObject != null)
            {
                if (CornerClicked(e))
                {
                    this.mIsMovingMode = true;
                    if (this.mIsContinousScreenValue == true)
                    {
                        this.mIsContinuousScreen = false;
                    }
                    mMouseDownX = e.X;
                    mMouseDownY = e.Y;
                }
                else
                {
                    this.mIsMovingMode = false;
                    if (this.mIsContinousScreenValue == true)
                    {
                        this.mIsContinuousScreen = true;
                    }
                }
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// A left release in Select mode that does not end a drag performs selection. A release
        /// that ends a drag only leaves moving mode and restores wrap, and any other release goes
        /// to the base class. Repeated clicks over the same set of objects step through them and
        /// wrap around. Example: with A, B and C overlapping, successive clicks select A, B, C,
        /// then A again.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Mode == MouseMode.Select && e.Button == MouseButtons.Left && this.mIsMovingMode == false)
            {

                ArrayList clickedObjectList = new ArrayList();

                //Get the list of the objects we clicked on
                for (int j = 0; j < mLVGraphicLayerColl.Count; j++)
                {
                    LV.LVGraphicLayer myLayer = (LV.LVGraphicLayer)mLVGraphicLayerColl[j];

                    for (int k = 0; k < myLayer.Count; k++)
                    {
                        if (myLayer[k].IsPointOver(e.X, e.Y, ClientRectangle, mZoomFactor, mCurrentX, mCurrentY, GetGraphics()))
                        {
                            clickedObjectList.Add(myLayer[k]);
                        }
                    }
                }

                if (clickedObjectList.Count > 0)	//If it's a regular object
                {
                    if (mSelectedObjectList != null)
                    {
                        // CompareObject matches by membership rather than order, so finding the
                        // same objects again keeps the cycle going, while a different set restarts
                        // at its first entry.
                        if (CompareObject(clickedObjectList) == true)
                        {

                            mSelectedObjectIndex += 1;
                            if (mSelectedObjectIndex >= mSelectedObjectList.Count)
                            {
                                mSelectedObjectIndex = 0;
                            }
                        }
                        else
                        {
                            mSelectedObjectList = clickedObjectList;
                            mSelectedObjectIndex = 0;
                        }
                    }
                    else
                    {
                        mSelectedObjectList = clickedObjectList;
                        mSelectedObjectIndex = 0;
                    }
                    mSelectedObject = (LV.LVVectorObject)mSelectedObjectList[mSelectedObjectIndex];
                }
                else
                {
                    //We clicked on nothing, thus we want to select a graphic layer
                    for (int i = 0; GetLayer(i) != null; i++)
                    {
                        // Clicking empty space builds a list of all layers. Repeated empty clicks
                        // then cycle through layer 0, layer 1 and so on, then the panel itself at
                        // index -1, before starting again at layer 0.
                        clickedObjectList.Add(GetLayer(i));
                    }
                    // With no earlier list, the layer list is adopted first, so the comparison
                    // below succeeds and the cycle continues from the current selection.
                    if (mSelectedObjectList == null)
                    {
                        mSelectedObjectList = clickedObjectList;
                    }
                    if (CompareObject(clickedObjectList) == true)
                    {
                        if (mSelectedObject == this)
                        {
                            mSelectedObjectIndex = 0;
                            mSelectedObject = mSelectedObjectList[mSelectedObjectIndex];
                        }
                        else
                        {
                            mSelectedObjectIndex += 1;
                            if (mSelectedObjectIndex == mSelectedObjectList.Count)
                            {
                                mSelectedObjectIndex = -1;
                                mSelectedObject = this;
                            }
                            else
                            {
                                mSelectedObject = mSelectedObjectList[mSelectedObjectIndex];
                            }
                        }
                    }
                    else
                    {
                        // Coming from a set of objects, the first empty click selects the panel
                        // and the next one selects layer 0.
                        mSelectedObjectList = clickedObjectList;
                        if (mSelectedObject == this)
                        {
                            mSelectedObjectIndex = 0;
                            mSelectedObject = mSelectedObjectList[mSelectedObjectIndex];
                        }
                        else
                        {
                            mSelectedObject = this;
                            mSelectedObjectIndex = -1;
                        }
                    }
                }

                // Listeners are told of every selection click, even when the selection did not
                // change, and the repaint moves the handles.
                if (ObjectChangedEvent != null) { ObjectChangedEvent(mSelectedObject, e); }
                Refresh();
            }
            else if (this.mIsMovingMode)
            {
                // End of a drag: wrap is switched back on only for panels built with mouseWrap
                // true.
                this.mIsMovingMode = false;
                if (this.mIsContinousScreenValue == true)
                {
                    this.mIsContinuousScreen = true;
                }
                Refresh();
            }
            else
            {
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Handles are drawn after the base paint so they appear on top of the drawing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mSelectedObject != null)
            {
                DrawSelection(e);
            }
        }

        /// <summary>
        /// Keyboard editing for the panel. T and D compare KeyData, so they act only without
        /// modifiers, while the other keys compare KeyCode and check Modifiers separately where
        /// needed. The checks below are independent of each other, and base.OnKeyDown always runs
        /// at the end.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.T)
            {
                // T toggles hover tooltips; turning them off also clears any tip already shown.
                if (mToolTipEnabled == true)
                {
                    mToolTipEnabled = false;
                    toolTip1.SetToolTip(this, "");
                }
                else
                {
                    mToolTipEnabled = true;
                }
            }
            else if (e.KeyData == Keys.D)
            {
                // D flips IsEnabled on every object in every layer, so pressing it twice restores
                // the original states.
                for (int j = 0; j < mLVGraphicLayerColl.Count; j++)
                {
                    LV.LVGraphicLayer myLayer = (LV.LVGraphicLayer)mLVGraphicLayerColl[j];

                    for (int k = 0; k < myLayer.Count; k++)
                    {
                        myLayer[k].IsEnabled = !myLayer[k].IsEnabled;
                    }
                }
                Refresh();
            }
            if (e.KeyCode == Keys.Delete)
            {
                // Delete while a vertex handle is held removes that vertex. It never leaves a
                // polygon below 3 points or a polyline or curve below 2, and it never acts on the
                // center handle. Example: five points with vertex 2 held become p0, p1, p3, p4.
                // mClickedArea is not changed, so it now names the next vertex, or the whole shape
                // when it equals the new length.
                if (this.Mode == MouseMode.Select && mSelectedObject != null && mSelectedObject is LV.LVVectorObject && this.mIsMovingMode)
                {
                    if ((mSelectedObject is LV.LVPolygon || mSelectedObject is LV.LVPolyline || mSelectedObject is LV.LVCurve) && ((((LV.LVVectorObject)mSelectedObject).Points.Length > 3 && mSelectedObject is LV.LVPolygon) || (((LV.LVVectorObject)mSelectedObject).Points.Length > 2 && mSelectedObject is LV.LVPolyline) || (((LV.LVVectorObject)mSelectedObject).Points.Length > 2 && mSelectedObject is LV.LVCurve)) && mClickedArea < ((LV.LVVectorObject)mSelectedObject).Points.Length)
                    {
                        PointF[] backupArray = new PointF[((LV.LVVectorObject)mSelectedObject).Points.Length - 1];
                        for (int i = 0; i < ((LV.LVVectorObject)mSelectedObject).Points.Length; i++)
                        {
                            if (i != mClickedArea)
                            {
                                if (i < mClickedArea)
                                {
                                    backupArray.SetValue(((LV.LVVectorObject)mSelectedObject).Points[i], i);
                                }
                                else if (i > mClickedArea)
                                {
                                    backupArray.SetValue(((LV.LVVectorObject)mSelectedObject).Points[i], (i - 1));
                                }
                            }
                        }
                        ((LV.LVVectorObject)mSelectedObject).Points = backupArray;
                    }
                }
                else if (this.Mode == MouseMode.Select && mSelectedObject != null && mSelectedObject is LV.LVVectorObject && !this.mIsMovingMode)
                {
                    // Delete with a vector object selected and no drag hands the removal to
                    // ObjectEdited listeners with null arguments, then selects the panel.
                    if (ObjectEditedEvent != null)
                    {
                        ObjectEditedEvent(mSelectedObject, null);
                    }
                    mSelectedObject = this;
                }
                else if (this.Mode == MouseMode.Select && mSelectedObject != null && mSelectedObject is LV.LVGraphicLayer)
                {
                    // A selected layer is handed to listeners the same way, but only after the
                    // user confirms the dialog.
                    if (MessageBox.Show("Are you sure that you want to delete the selected layer and all the objects attached to it?", "Deleting A Layer", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        if (ObjectEditedEvent != null)
                        {
                            ObjectEditedEvent(mSelectedObject, null);
                        }
                        mSelectedObject = this;
                    }
                }
            }

            // Insert while a vertex handle is held adds a point after that vertex, at the midpoint
            // between it and the next one. For the last vertex, the midpoint with vertex 0 is
            // used. Example: (0,0), (10,0), (10,10) with vertex 1 held gain (10,5) at index 2;
            // with vertex 2 held they gain (5,5) at the end.
            if (e.KeyCode == Keys.Insert && this.Mode == MouseMode.Select && mSelectedObject != null && mSelectedObject is LV.LVVectorObject && this.mIsMovingMode)
            {
                if (mSelectedObject is LV.LVPolygon || mSelectedObject is LV.LVPolyline || mSelectedObject is LV.LVCurve)
                {
                    // The center handle, Points.Length, is excluded, so there is always a held
                    // vertex to insert after.
                    if (mClickedArea < ((LV.LVVectorObject)mSelectedObject).Points.Length)
                    {
                        PointF[] backupArray = new PointF[((LV.LVVectorObject)mSelectedObject).Points.Length + 1];
                        for (int i = 0; i < ((LV.LVVectorObject)mSelectedObject).Points.Length; i++)
                        {
                            if (i <= mClickedArea)
                            {
                                backupArray.SetValue(((LV.LVVectorObject)mSelectedObject).Points[i], i);
                                if (i == mClickedArea)
                                {
                                    PointF newPoint;
                                    if (i < ((LV.LVVectorObject)mSelectedObject).Points.Length - 1)
                                    {
                                        newPoint = new PointF(((((LV.LVVectorObject)mSelectedObject).Points[i].X + ((LV.LVVectorObject)mSelectedObject).Points[i + 1].X) / 2), ((((LV.LVVectorObject)mSelectedObject).Points[i].Y + ((LV.LVVectorObject)mSelectedObject).Points[i + 1].Y) / 2));
                                    }
                                    else
                                    {
                                        newPoint = new PointF(((((LV.LVVectorObject)mSelectedObject).Points[i].X + ((LV.LVVectorObject)mSelectedObject).Points[0].X) / 2), ((((LV.LVVectorObject)mSelectedObject).Points[i].Y + ((LV.LVVectorObject)mSelectedObject).Points[0].Y) / 2));
                                    }
                                    backupArray.SetValue(newPoint, i + 1);
                                }
                            }
                            else if (i > mClickedArea)
                            {
                                backupArray.SetValue(((LV.LVVectorObject)mSelectedObject).Points[i], i + 1);
                            }
                        }
                        ((LV.LVVectorObject)mSelectedObject).Points = backupArray;
                    }
                }
            }

            // Ctrl+C and Ctrl+X pass a selected vector object, outside a drag, to ObjectEdited
            // with the key arguments, and Ctrl+X then clears the selection. Ctrl+V always raises
            // ObjectEdited with whatever is selected, possibly null. Modifiers must be exactly
            // Control, so Ctrl+Shift combinations are ignored.
            if (e.KeyCode == Keys.C || e.KeyCode == Keys.V || e.KeyCode == Keys.X)
            {
                if (e.Modifiers == Keys.Control)
                {
                    if (this.Mode == MouseMode.Select && mSelectedObject != null && mSelectedObject is LV.LVVectorObject && !this.mIsMovingMode && e.KeyCode != Keys.V)
                    {
                        if (ObjectEditedEvent != null)
                        {
                            ObjectEditedEvent(mSelectedObject, e);
                        }
                        if (e.KeyCode == Keys.X)
                        {
                            mSelectedObject = null;
                            Refresh();
                        }
                    }
                    else if (e.KeyCode == Keys.V)
                    {
                        if (ObjectEditedEvent != null)
                        {
                            ObjectEditedEvent(mSelectedObject, e);
                        }
                        Refresh();
                    }
                }
            }

            // Ctrl+arrow keys are passed to ObjectEdited with the current selection and the key
            // arguments, in any mode and even with nothing selected; the panel itself changes
            // nothing.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                if (e.Modifiers == Keys.Control)
                {
                    if (ObjectEditedEvent != null)
                    {
                        ObjectEditedEvent(mSelectedObject, e);
                    }
                }
            }

            base.OnKeyDown(e);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the tooltip inside the inherited components container, which then owns it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        }
		
        /// <summary>
        /// Hit-tests a press against the handles of the selected object. It sets mClickedArea to
        /// the handle found and returns true, or returns false and leaves mClickedArea unchanged. A
        /// drawing point maps to the screen as (point + mCurrentX or mCurrentY) * mZoomFactor, and
        /// a handle is hit when the press, taken relative to ClientRectangle, lies within 6 pixels
        /// of it on both axes.
        /// </summary>
        private bool CornerClicked(MouseEventArgs e)
        {
            bool returnVal = false;
            LV.LVVectorObject obj = mSelectedObject as LV.LVVectorObject;
            if (mSelectedObject is LV.LVDataPoint || mSelectedObject is LV.LVRectangle || mSelectedObject is LV.LVMultiText || mSelectedObject is LV.LVBanana || mSelectedObject is LV.LVBmpImage || mSelectedObject is LV.LVImage || mSelectedObject is LV.LVEllipse || mSelectedObject is LV.LVTestPoint)
            {
                float myWidth = 0f;
                float myHeight = 0f;
                if (mSelectedObject is LV.LVRectangle)
                {
                    myWidth = ((LV.LVRectangle)mSelectedObject).Width;
                    myHeight = ((LV.LVRectangle)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVDataPoint)
                {
                    myWidth = ((LV.LVDataPoint)mSelectedObject).Width;
                    myHeight = ((LV.LVDataPoint)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVMultiText)
                {
                    myWidth = ((LV.LVMultiText)mSelectedObject).Width;
                    myHeight = ((LV.LVMultiText)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVBanana)
                {
                    myWidth = ((LV.LVBanana)mSelectedObject).Width;
                    myHeight = ((LV.LVBanana)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVBmpImage)
                {
                    myWidth = ((LV.LVBmpImage)mSelectedObject).Width;
                    myHeight = ((LV.LVBmpImage)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVImage)
                {
                    myWidth = ((LV.LVImage)mSelectedObject).Width;
                    myHeight = ((LV.LVImage)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVEllipse)
                {
                    myWidth = ((LV.LVEllipse)mSelectedObject).Width;
                    myHeight = ((LV.LVEllipse)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVTestPoint)
                {
                    // A test point's box is the square around its circle, twice the radius on each
                    // side.
                    myWidth = ((LV.LVTestPoint)mSelectedObject).Radius * 2;
                    myHeight = ((LV.LVTestPoint)mSelectedObject).Radius * 2;
                }

                //Center
                if (e.X - ClientRectangle.Left >= ((obj.Points[0].X + (myWidth / 2) + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.X - ClientRectangle.Left <= ((obj.Points[0].X + (myWidth / 2) + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top >= ((obj.Points[0].Y + (myHeight / 2) + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top <= ((obj.Points[0].Y + (myHeight / 2) + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                {
                    // The center is tested first, so on a box small enough for its handles to
                    // overlap, the center wins. Example: Points[0] (10,20), size 40 by 20, zero
                    // offsets and zoom 2 put the center handle at screen (60,60), hit from 54 to
                    // 66 on each axis, and the upper-left handle at (20,40).
                    mClickedArea = CENTER;
                    returnVal = true;
                }
                else if (e.X - ClientRectangle.Left >= ((obj.Points[0].X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.X - ClientRectangle.Left <= ((obj.Points[0].X + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top >= ((obj.Points[0].Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top <= ((obj.Points[0].Y + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                {
                    mClickedArea = UPPER_LEFT;
                    returnVal = true;
                }
                else if (e.X - ClientRectangle.Left >= ((obj.Points[0].X + myWidth + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.X - ClientRectangle.Left <= ((obj.Points[0].X + myWidth + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top >= ((obj.Points[0].Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top <= ((obj.Points[0].Y + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                {
                    mClickedArea = UPPER_RIGHT;
                    returnVal = true;
                }
                else if (e.X - ClientRectangle.Left >= ((obj.Points[0].X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.X - ClientRectangle.Left <= ((obj.Points[0].X + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top >= ((obj.Points[0].Y + myHeight + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top <= ((obj.Points[0].Y + myHeight + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                {
                    mClickedArea = LOWER_LEFT;
                    returnVal = true;
                }
                else if (e.X - ClientRectangle.Left >= ((obj.Points[0].X + myWidth + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.X - ClientRectangle.Left <= ((obj.Points[0].X + myWidth + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top >= ((obj.Points[0].Y + myHeight + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top <= ((obj.Points[0].Y + myHeight + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                {
                    mClickedArea = LOWER_RIGHT;
                    returnVal = true;
                }
            }
            else if (mSelectedObject is LV.LVVectorText)
            {
                // Text has a single handle at its anchor, treated as the center so a drag moves
                // it.
                if (e.X - ClientRectangle.Left >= ((obj.Points[0].X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.X - ClientRectangle.Left <= ((obj.Points[0].X + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top >= ((obj.Points[0].Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                    e.Y - ClientRectangle.Top <= ((obj.Points[0].Y + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                {
                    mClickedArea = CENTER;
                    returnVal = true;
                }
            }
            else if (mSelectedObject is LV.LVPolygon || mSelectedObject is LV.LVPolyline || mSelectedObject is LV.LVCurve)
            {
                // Vertices are tested in order and the first one within range wins. Only if none
                // is hit is the bounding-box center tried, which sets mClickedArea to
                // Points.Length.
                for (int i = 0; i < obj.Points.Length && !returnVal; i++)
                {
                    if (e.X - ClientRectangle.Left >= ((obj.Points[i].X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                        e.X - ClientRectangle.Left <= ((obj.Points[i].X + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                        e.Y - ClientRectangle.Top >= ((obj.Points[i].Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                        e.Y - ClientRectangle.Top <= ((obj.Points[i].Y + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                    {
                        mClickedArea = i;
                        returnVal = true;
                    }
                }

                if (!returnVal)
                {
                    if (e.X - ClientRectangle.Left >= ((obj.GetBoundingBox().X + (obj.GetBoundingBox().Width / 2) + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                        e.X - ClientRectangle.Left <= ((obj.GetBoundingBox().X + (obj.GetBoundingBox().Width / 2) + mCurrentX) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2) &&
                        e.Y - ClientRectangle.Top >= ((obj.GetBoundingBox().Y + (obj.GetBoundingBox().Height / 2) + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2) &&
                        e.Y - ClientRectangle.Top <= ((obj.GetBoundingBox().Y + (obj.GetBoundingBox().Height / 2) + mCurrentY) * mZoomFactor) + (OUTER_SELECTION_SIZE / 2))
                    {
                        mClickedArea = obj.Points.Length;
                        returnVal = true;
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Returns true when paramNewObjectList has the same count as mSelectedObjectList and every
        /// entry of the current list is found in the new one, in any order. Layers match by
        /// LayerId, so freshly fetched layer objects count as the same layer, and other entries
        /// match by reference. Two empty lists compare equal, and mSelectedObjectList must not be
        /// null.
        /// </summary>
        private bool CompareObject(ArrayList paramNewObjectList)
        {
            bool mResult = false;
            if (this.mSelectedObjectList.Count == paramNewObjectList.Count)
            {
                bool wasFound = true;
                // The outer loop stops at the first entry with no match, leaving wasFound false.
                for (int i = 0; i < this.mSelectedObjectList.Count && wasFound != false; i++)
                {
                    wasFound = false;
                    for (int j = 0; j < paramNewObjectList.Count; j++)
                    {
                        if (mSelectedObjectList[i] is LV.LVGraphicLayer && paramNewObjectList[j] is LV.LVGraphicLayer)
                        {
                            if (((LV.LVGraphicLayer)mSelectedObjectList[i]).LayerId == ((LV.LVGraphicLayer)paramNewObjectList[j]).LayerId)
                            {
                                wasFound = true;
                            }
                        }
                        else if (mSelectedObjectList[i] == paramNewObjectList[j])
                        {
                            wasFound = true;
                        }
                    }
                }
                if (wasFound == true)
                {
                    mResult = true;
                }
            }
            return mResult;
        }

        /// <summary>
        /// Builds the handle positions in drawing units for the selected object and draws each as a
        /// 12-pixel red square, using the same screen mapping as CornerClicked. Box shapes get four
        /// corners plus the center, text gets its anchor, and polygons, polylines and curves get
        /// each vertex plus the bounding-box center. The last entry of a box or poly array, and a
        /// text anchor, get a 4-pixel white core; every other handle gets an 8-pixel one.
        /// </summary>
        private void DrawSelection(PaintEventArgs e)
        {
            // Set for box and poly shapes, whose last handle is the center; text leaves it false
            // and is matched by type in the draw loop.
            bool objectIsAPolyObjectFlag = false;
            PointF[] array = null;
            LV.LVVectorObject obj = mSelectedObject as LV.LVVectorObject;
            if (mSelectedObject is LV.LVDataPoint || mSelectedObject is LV.LVRectangle || mSelectedObject is LV.LVMultiText || mSelectedObject is LV.LVBanana || mSelectedObject is LV.LVBmpImage || mSelectedObject is LV.LVImage || mSelectedObject is LV.LVEllipse || mSelectedObject is LV.LVTestPoint)
            {
                objectIsAPolyObjectFlag = true;
                float myWidth = 0f;
                float myHeight = 0f;
                if (mSelectedObject is LV.LVRectangle)
                {
                    myWidth = ((LV.LVRectangle)mSelectedObject).Width;
                    myHeight = ((LV.LVRectangle)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVDataPoint)
                {
                    myWidth = ((LV.LVDataPoint)mSelectedObject).Width;
                    myHeight = ((LV.LVDataPoint)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVMultiText)
                {
                    myWidth = ((LV.LVMultiText)mSelectedObject).Width;
                    myHeight = ((LV.LVMultiText)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVBanana)
                {
                    myWidth = ((LV.LVBanana)mSelectedObject).Width;
                    myHeight = ((LV.LVBanana)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVBmpImage)
                {
                    myWidth = ((LV.LVBmpImage)mSelectedObject).Width;
                    myHeight = ((LV.LVBmpImage)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVImage)
                {
                    myWidth = ((LV.LVImage)mSelectedObject).Width;
                    myHeight = ((LV.LVImage)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVEllipse)
                {
                    myWidth = ((LV.LVEllipse)mSelectedObject).Width;
                    myHeight = ((LV.LVEllipse)mSelectedObject).Height;
                }
                else if (mSelectedObject is LV.LVTestPoint)
                {
                    myWidth = ((LV.LVTestPoint)mSelectedObject).Radius * 2;
                    myHeight = ((LV.LVTestPoint)mSelectedObject).Radius * 2;
                }

                // Corners are built from Points[0] and the size, not from Points[1], and index 4
                // is the center, which the draw loop treats as the last entry.
                array = new PointF[5];
                array[0] = new PointF(obj.Points[0].X, obj.Points[0].Y);
                array[1] = new PointF(obj.Points[0].X + myWidth, obj.Points[0].Y);
                array[2] = new PointF(obj.Points[0].X, obj.Points[0].Y + myHeight);
                array[3] = new PointF(obj.Points[0].X + myWidth, obj.Points[0].Y + myHeight);
                array[4] = new PointF(obj.Points[0].X + (myWidth / 2), obj.Points[0].Y + (myHeight / 2));
            }
            else if (mSelectedObject is LV.LVVectorText)
            {
                array = new PointF[1];
                array[0] = new PointF(obj.Points[0].X, obj.Points[0].Y);
            }
            else if (mSelectedObject is LV.LVPolygon || mSelectedObject is LV.LVPolyline || mSelectedObject is LV.LVCurve)
            {
                objectIsAPolyObjectFlag = true;
                // One extra slot holds the bounding-box center, matching the Points.Length handle
                // code used by CornerClicked and OnMouseMove.
                array = new PointF[obj.Points.Length + 1];
                for (int i = 0; i < obj.Points.Length; i++)
                {
                    array.SetValue(obj.Points[i], i);
                }
                array.SetValue(new PointF(obj.GetBoundingBox().X + (obj.GetBoundingBox().Width / 2), obj.GetBoundingBox().Y + (obj.GetBoundingBox().Height / 2)), obj.Points.Length);
            }

            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if ((objectIsAPolyObjectFlag && i == array.Length - 1) || mSelectedObject is LV.LVVectorText)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Color.Red), ((((PointF)array.GetValue(i)).X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2), ((((PointF)array.GetValue(i)).Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2), OUTER_SELECTION_SIZE, OUTER_SELECTION_SIZE);
                        e.Graphics.FillRectangle(new SolidBrush(Color.White), ((((PointF)array.GetValue(i)).X + mCurrentX) * mZoomFactor) - (INNER_SELECTION_SIZE / 2), ((((PointF)array.GetValue(i)).Y + mCurrentY) * mZoomFactor) - (INNER_SELECTION_SIZE / 2), INNER_SELECTION_SIZE, INNER_SELECTION_SIZE);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Color.Red), ((((PointF)array.GetValue(i)).X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2), ((((PointF)array.GetValue(i)).Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2), OUTER_SELECTION_SIZE, OUTER_SELECTION_SIZE);
                        e.Graphics.FillRectangle(new SolidBrush(Color.White), ((((PointF)array.GetValue(i)).X + mCurrentX) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2 - 2), ((((PointF)array.GetValue(i)).Y + mCurrentY) * mZoomFactor) - (OUTER_SELECTION_SIZE / 2 - 2), OUTER_SELECTION_SIZE - 4, OUTER_SELECTION_SIZE - 4);
                    }
                }
            }
        }
        #endregion
    }
}
