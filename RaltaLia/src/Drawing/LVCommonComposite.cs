/*
 * Groups vector objects so they can be drawn, hit-tested, enabled and exported as one object. The
 * XmlNode constructor creates a concrete shape for each node, chosen by the node's name. It drops
 * nodes it does not recognise and keeps the rest in input order. Draw, IsPointOver and Export2Xml
 * each loop over the member array in that order and delegate to each member.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;


namespace RaltaLia.Drawing
{
	/// <summary>
	/// This class assumes the use of LVVectorObject objects to find the drawing's bounding box.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	internal class LVCommonComposite : LVComposite
	{
		/// <summary>
		/// Stores the caller's array itself rather than a copy, so later changes to that array are
		/// seen here.
		/// </summary>
		public LVCommonComposite(LVVectorObject[] paramLVVectorObject)
		{
			this.mIsVisible = true;
			this.mLVVectorObjectArray = paramLVVectorObject;
			this.mIsEnabled = true;
		}

		/// <summary>
		/// Each node's name picks the shape type; an unknown name is skipped. The zoom factor is
		/// not used.
		/// </summary>
		public LVCommonComposite(XmlNode[] paramXmlNode, float paramZoomFactor)
		{
			this.mIsVisible = true;

			// Slots line up with the input nodes; a slot stays null when its node name matches no
			// branch.
			LVVectorObject[] aLVVectorObjectArray = new LVVectorObject[paramXmlNode.Length];

			for(int i=0; i<paramXmlNode.Length; i++)
			{
				if(paramXmlNode[i].Name == "TEXT")
				{
					aLVVectorObjectArray.SetValue(new LVVectorText((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "MULTITEXT")
				{
					aLVVectorObjectArray.SetValue(new LVMultiText((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if(paramXmlNode[i].Name == "RECTANGLE")
				{
					aLVVectorObjectArray.SetValue(new LVRectangle((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "CIRCLE")
				{
					aLVVectorObjectArray.SetValue(new LVEllipse((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "SEGMENT")
				{
                    // Test si le Segment est requalifie en Polyline ou en Polygon 
                    // (dans le cas d'un Polygon le trace doit etre plein)
                    bool isPolygon = false;
                    // Any ObjectStyle child whose value is FULL in any letter case makes the
                    // segment a filled polygon; otherwise it becomes a polyline.
                    for (int j=0; j<paramXmlNode[i].ChildNodes.Count; j++)
                    {
                        if (paramXmlNode[i].ChildNodes[j].Name == "ObjectStyle")
                            if (paramXmlNode[i].ChildNodes[j].Attributes["value"].Value.ToUpper() == "FULL")
                                isPolygon = true;                        
                    }
                    if (isPolygon)
                        aLVVectorObjectArray.SetValue(new LVPolygon((XmlNode)paramXmlNode.GetValue(i)), i);
                    else
					    aLVVectorObjectArray.SetValue(new LVPolyline((XmlNode)paramXmlNode.GetValue(i)), i);
                }
				else if (paramXmlNode[i].Name == "BANANA")
				{
					aLVVectorObjectArray.SetValue(new LVBanana((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "IMAGE")
				{
					aLVVectorObjectArray.SetValue(new LVImage((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "BMPIMAGE")
				{
					aLVVectorObjectArray.SetValue(new LVBmpImage((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "TESTPOINT")
				{
					aLVVectorObjectArray.SetValue(new LVTestPoint((XmlNode)paramXmlNode.GetValue(i)), i);
				}
				else if (paramXmlNode[i].Name == "TRIANGLE")
				{
					// TRIANGLE nodes are built with the same polygon class as filled segments.
					aLVVectorObjectArray.SetValue(new LVPolygon((XmlNode)paramXmlNode.GetValue(i)), i);
				}
			}
			// Removes the null slots and keeps the order. Example: nodes TEXT, UNKNOWN, CIRCLE
			// give two members, the text followed by the ellipse.
			mLVVectorObjectArray = Array.FindAll(aLVVectorObjectArray, o => o != null);
			this.mIsEnabled = true;
		}

		[ComVisible(true)]
		public override void Draw(IDrawingEngine paramDrawingEngine)
		{	
			if(mIsVisible)
			{
				Graphics g = paramDrawingEngine.GetGraphics();
				
				// Members are drawn in array order, so later members paint over earlier ones.
				for(int i=0; i<mLVVectorObjectArray.Length; i++)
				{
					((LVVectorObject)mLVVectorObjectArray.GetValue(i)).Draw(paramDrawingEngine);
				}
			}
		}

		[ComVisible(true)]
		public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		{
			bool res = false;
			// Does not stop at the first hit, so every member's IsPointOver runs; the result is
			// true if any member reports a hit.
			for(int i=0; i<mLVVectorObjectArray.Length; i++)
			{
				if(((LVVectorObject)mLVVectorObjectArray.GetValue(i)).IsPointOver(x, y, rect, zoomFactor, currentX, currentY, g))
					res = true;
			}

			return res;
		}
		
		[ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			// Each member is written as its own node; appending the fragment appends them all.
			XmlDocumentFragment fragment = aXmlDoc.CreateDocumentFragment();
			// Members are written in array order, which matches the order they are drawn in.
			for(int i=0; i<mLVVectorObjectArray.Length; i++)
			{
				fragment.AppendChild(((LVVectorObject)mLVVectorObjectArray.GetValue(i)).Export2Xml(aXmlDoc));
			}
			return fragment;
		}
	}
}
