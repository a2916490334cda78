using System;
using System.Drawing;
using System.Xml;

namespace RaltaLia.Drawing
{
	/// <summary>
	/// LVTextContainer is a composite object made up of a rectangle (LVRectangle,LVEllipse or LVBanana) and a LVVectorText object. The text object is always centered
	/// to its container.
	/// </summary>
	internal class LVTextContainer:LVComposite
	{

		#region Draw

		[System.Runtime.InteropServices.ComVisible(true)]
		public override void Draw(IDrawingEngine paramDrawingEngine)
		{
			if(this.mIsVisible) 
			{
				Graphics g=paramDrawingEngine.GetGraphics();

				// We DO NOT draw objects in the LVTextContainer, except the text manually.
					((LVVectorObject)this.mLVVectorObjectArray.GetValue(0)).Draw(paramDrawingEngine);

				// Draw text, in new way
				String vtext="";
				// Slots 1 onward must all be LVVectorText, or the cast throws. They are joined
				// with single spaces: "A","B" gives "A B".
				for(int i=1;i<this.mLVVectorObjectArray.Length;i++) 
				{
					vtext += ((LVVectorText)mLVVectorObjectArray.GetValue(i)).Text;
					if(i+1<this.mLVVectorObjectArray.Length)
						vtext += " ";
				}

				// This size adjustment is set only to give better display in the gap between parts.
				float cColorGap=(float)0.02;

				// Assemble a new text object and let it draw it's self
				LVVectorText vt = new LVVectorText(((LVVectorObject)mLVVectorObjectArray.GetValue(0)).Points, vtext,((LVVectorText)mLVVectorObjectArray.GetValue(1)).DisplayInfo ) ;
				vt.Text=vtext;
				
				string vt_type = ((LVVectorObject)mLVVectorObjectArray.GetValue(0)).GetType().Name;
				// Only these three shape types get a box to centre the text in. For any other type
				// the text is placed by the shape's points alone.
				if(vt_type == "LVRectangle") 
				{
					vt.RectangleF = new RectangleF(((LVRectangle)mLVVectorObjectArray.GetValue(0)).Points[0],new SizeF(((LVRectangle)mLVVectorObjectArray.GetValue(0)).Width,((LVRectangle)mLVVectorObjectArray.GetValue(0)).Height+cColorGap));
					vt.IsRectangleF = true;
				}
				else if(vt_type == "LVEllipse") 
				{
					vt.RectangleF = new RectangleF(((LVEllipse)mLVVectorObjectArray.GetValue(0)).Points[0],new SizeF(((LVEllipse)mLVVectorObjectArray.GetValue(0)).Width,((LVEllipse)mLVVectorObjectArray.GetValue(0)).Height+cColorGap));
					vt.IsRectangleF = true;
				}
				else if(vt_type == "LVBanana") 
				{
					vt.RectangleF = new RectangleF(((LVBanana)mLVVectorObjectArray.GetValue(0)).Points[0],new SizeF(((LVBanana)mLVVectorObjectArray.GetValue(0)).Width,((LVBanana)mLVVectorObjectArray.GetValue(0)).Height+cColorGap));
					vt.IsRectangleF = true;
				}
				vt.Draw(paramDrawingEngine);

 

			}

		}

		#endregion

		/// <summary>
		/// Constructs a container made a LVVectorObjectArray
		/// </summary>
		/// <param name="paramLVVectorObject">The LVVectorObject to group. The text must be the last item in the array.</param>
		public LVTextContainer(LVVectorObject[] paramLVVectorObject)
		{
			this.mIsVisible  =true;
			this.mLVVectorObjectArray = paramLVVectorObject;
			
			mIsEnabled = true;
		}

		/// <summary>
		/// Constructs a LVTextContainer using a XmlNode object.
		/// </summary>
		/// <param name="paramXmlNode">The XmlNode containing the LVTextContainer information.</param>
		public LVTextContainer(XmlNode[] paramXmlNode)
		{
			mIsVisible  =true;
			LVVectorObject[] temp = new LVVectorObject[paramXmlNode.Length];

			for(int i = 0; i<paramXmlNode.Length; i++)
			{
				if(paramXmlNode[i].Name=="RECTANGLE") 
				{
					temp.SetValue(new LVRectangle((XmlNode)paramXmlNode.GetValue(i)),i);
				}
				else if(paramXmlNode[i].Name=="CIRCLE") 
				{
					temp.SetValue(new LVEllipse((XmlNode)paramXmlNode.GetValue(i)),i);
				}
				else if(paramXmlNode[i].Name=="BANANA") 
				{
					temp.SetValue(new LVBanana((XmlNode)paramXmlNode.GetValue(i)),i);
				}
				else if(paramXmlNode[i].Name=="TEXT") 
				{
					temp.SetValue(new LVVectorText((XmlNode)paramXmlNode.GetValue(i)),i);
				}
			}

			// An unrecognised node name is skipped.
			mLVVectorObjectArray=Array.FindAll(temp, o => o != null);
			mIsEnabled = true;
		}
		
		[System.Runtime.InteropServices.ComVisible(true)]
		public override bool IsPointOver(int x,int y,Rectangle rect,float zoomFactor, float currentX,float currentY,Graphics g) 
		{
			if(this.mLVVectorObjectArray.Length==0)
				return false;
			// Hit-testing uses only the container shape in slot 0.
			return ((LVVectorObject)this.mLVVectorObjectArray.GetValue(0)).IsPointOver(x,y,rect,zoomFactor,currentX,currentY,g);
		}

		/// <summary>
		/// Returns the XmlNode of the LVTextContainer. 
		/// </summary>
		/// <param name="aXmlDoc">The XmlDocument to associate the XmlNode with.</param>
		/// <returns>The LVTextContainer XmlNode.</returns>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			// Containers are not written to XML. Callers get null and have to handle it.
			return null;
		}

	}


}
