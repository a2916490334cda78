/*
 * Turns an XML drawing into a list of layers filled with vector objects. XmlExport reads the
 * children of the drawing element twice: first the LAYER elements, so that every layer exists,
 * then every other element, which is wrapped in LVGraphicObjectInfo and filed under its layer in a
 * dictionary. It then walks the layers in document order and adds to each one either a composite,
 * a text container, or a single object built by AddNodeToGraphicLayer. Two hash sets, shared
 * across all layers, make sure each composite id and each text container id is built only once,
 * from whichever member is met first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using RaltaLia.Drawing;

namespace RaltaLia.Drawing {
	internal class LVXml2LVVectorObject {

		/// <summary>
		/// The document element must be named drawing, and the zoom factor is passed only to
		/// composites. Returns the LVGraphicLayer objects in the order their LAYER elements appear.
		/// </summary>
		[ComVisible (true)]
		public static System.Collections.ArrayList XmlExport( System.Xml.XmlDocument paramXmlDoc,  float paramZoomFactor) {
			ArrayList lLayerArrayList=new ArrayList();
			HashSet<int> lGraphicCompositeHashset=new HashSet<int>();
			HashSet<String> lGraphicTextContainerHashset=new HashSet<string>();
			XmlNodeList lXmlNodeList=paramXmlDoc["drawing"].ChildNodes;
			Dictionary<LVGraphicLayer,ArrayList> lGraphicLayerDictionnary=new Dictionary<LVGraphicLayer, ArrayList>();

			// Every layer must exist before any object is filed, because filing an object whose
			// layer is not yet known throws.
			for(int i=0;i<lXmlNodeList.Count;i++){	//We get the layers in the xml file
				if(lXmlNodeList[i].Name=="LAYER"){
					// Objects later find their layer by comparing their layer string with this
					// id's decimal text, so an object layer of "3" matches id 3.
					int lId=Int32.Parse(lXmlNodeList[i].Attributes["id"].Value);
					// Size is taken from the first two child elements by position, read with the
					// invariant culture like the objects' own numbers.
					float lWidth=System.Single.Parse(lXmlNodeList[i].ChildNodes[0].Attributes["value"].Value, System.Globalization.CultureInfo.InvariantCulture);
					float lHeight=System.Single.Parse(lXmlNodeList[i].ChildNodes[1].Attributes["value"].Value, System.Globalization.CultureInfo.InvariantCulture);
					LVGraphicLayer lGraphicLayer=new LVGraphicLayer(lWidth,lHeight,lId);
					ArrayList lGraphicObjectArrayList= new ArrayList();
					lGraphicLayerDictionnary.Add(lGraphicLayer,lGraphicObjectArrayList);
					lLayerArrayList.Add(lGraphicLayer);
				}
			}

			for(int i=0;i<lXmlNodeList.Count;i++){	//We get the graphic objects in the xml file
				if(lXmlNodeList[i].Name!="LAYER"){
					LVGraphicObjectInfo lGraphicObject=new LVGraphicObjectInfo(lXmlNodeList[i]);
					// An empty id means the object belongs to no text container.
					lGraphicObject.TextContainerId=VerifyTextContainer(lXmlNodeList,i);
					AddGraphicObjectsToLayerDictionnary(lGraphicLayerDictionnary,lGraphicObject);
				}
			}
			
			foreach ( LVGraphicLayer lLayer in lLayerArrayList ) {
				ArrayList lGraphicObjectArrayList=GetGraphicObjectsInLayer(lGraphicLayerDictionnary,lLayer.LayerId.ToString());
				for(int i=0;i<lGraphicObjectArrayList.Count;i++) { /* i is an index increment */
					LVGraphicObjectInfo lGraphicObject= (LVGraphicObjectInfo) lGraphicObjectArrayList[i];
					// -1 marks an object outside any composite. The first member met builds the
					// whole composite from its ObjectNodeList, sorted by order. Later members,
					// including members in later layers, are skipped by the hash set.
					if ( lGraphicObject.CompositeId!=-1 ) { /* Composite vector object */
						if ( !lGraphicCompositeHashset.Contains( lGraphicObject.CompositeId ) ) {
							XmlNode[] llXmlNodeArray = GetComposite( lGraphicObject.ObjectNodeList, 0, lGraphicObject.CompositeId );
							lLayer.Add(new LVCommonComposite( llXmlNodeArray, paramZoomFactor ));
							lGraphicCompositeHashset.Add(lGraphicObject.CompositeId);
						}
					} else if ( lGraphicObject.TextContainerId!="" ) { /* We create a text container if there's is one */
						// Either the container shape or one of its texts can come first. Whichever
						// does builds the group, with the shape at index 0 followed by the texts
						// sorted by order.
						if ( !lGraphicTextContainerHashset.Contains( lGraphicObject.TextContainerId ) ) {
							/* All text objects associated with the text container */
							XmlNode[] llXmlTextNodeArray=GetTextContainerContent(lXmlNodeList,lGraphicObject.TextContainerId);
							XmlNode llXmlContainerNode=GetTextContainer(lXmlNodeList,lGraphicObject.TextContainerId);
							XmlNode[] llXmlNodeArray=new XmlNode[llXmlTextNodeArray.Length+1];
							llXmlNodeArray.SetValue(llXmlContainerNode,0); /* The container is the first XmlNode in the array */
							for(int j=0;j<llXmlTextNodeArray.Length;j++){
								llXmlNodeArray.SetValue(llXmlTextNodeArray.GetValue(j),j+1);
							}
							lLayer.Add(new LVTextContainer(llXmlNodeArray));
							lGraphicTextContainerHashset.Add(lGraphicObject.TextContainerId);
						}
					} else {
						AddNodeToGraphicLayer(lLayer,lGraphicObject.ObjectNode); /* Normal vector object */
					}
				}
			}
			return lLayerArrayList; /* Layer array. Each layer contains a array of graphic objects */
		}

		/// <summary>
		/// Returns the text container id of the element at paramIndice, or "" when it has none. A
		/// RECTANGLE, CIRCLE or BANANA with id 7 gets the candidate "RECTANGLE7", kept only if some
		/// top-level element has a TextContainer child with that id. A TEXT element returns the id
		/// of its first TextContainer child.
		/// </summary>
		private static string VerifyTextContainer(XmlNodeList paramNodeList, int paramIndice){
			string lTextContainerId="";
			if(paramNodeList[paramIndice].Name=="RECTANGLE" || paramNodeList[paramIndice].Name=="CIRCLE" || paramNodeList[paramIndice].Name=="BANANA"){
				bool lIsBegin=false;
				lTextContainerId=paramNodeList[paramIndice].Name;
				lTextContainerId=lTextContainerId+paramNodeList[paramIndice].Attributes["id"].Value;
				for(int i=0;i<paramNodeList.Count && !lIsBegin;i++){
					for(int j=0;j<paramNodeList[i].ChildNodes.Count;j++){
						if(paramNodeList[i].ChildNodes[j].Name=="TextContainer"){
							if(paramNodeList[i].ChildNodes[j].Attributes["id"].Value==lTextContainerId){ /* Vector object inside a text container */
								lIsBegin=true;
							}
						}
					}
				}
				if(!lIsBegin){
					lTextContainerId="";
				}
			} else if(paramNodeList[paramIndice].Name=="TEXT"){
				for(int i=0;i<paramNodeList[paramIndice].ChildNodes.Count && lTextContainerId=="";i++){
					if(paramNodeList[paramIndice].ChildNodes[i].Name=="TextContainer"){
						lTextContainerId=paramNodeList[paramIndice].ChildNodes[i].Attributes["id"].Value;
					}
				}
				
			}
			return lTextContainerId;
		}
		
		/// <summary>
		/// Collects every top-level element that has a TextContainer child with the given id,
		/// paired with that child's order attribute. If one element has several matching children,
		/// the last one's order is used.
		/// </summary>
		private static XmlNode[] GetTextContainerContent(XmlNodeList paramNodeList, string paramTextContainerId){
			ArrayList lXmlNodeArrayList=new ArrayList();
			ArrayList lOrderArrayList=new ArrayList();
			float lFloatTemp;
			bool lComposite;
			for(int i=0;i<paramNodeList.Count;i++){
				lFloatTemp=-1;
				lComposite = false;
				for(int j=0;j<paramNodeList[i].ChildNodes.Count;j++){
					if(paramNodeList[i].ChildNodes[j].Name=="TextContainer"){
						if(paramNodeList[i].ChildNodes[j].Attributes["id"].Value==paramTextContainerId){ /* Vector object inside a text container */
							lComposite=true;
							lFloatTemp=Single.Parse(paramNodeList[i].ChildNodes[j].Attributes["order"].Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
				if (lComposite) {
					lXmlNodeArrayList.Add (paramNodeList[i]);
					lOrderArrayList.Add (lFloatTemp);
				}
			}
			XmlNode[] lXmlNodeArray=new XmlNode[lXmlNodeArrayList.Count];
			float[] lOrderArray=new float[lOrderArrayList.Count];
			for(int i=0;i<lXmlNodeArrayList.Count;i++){
				lXmlNodeArray.SetValue(lXmlNodeArrayList[i],i);
				lOrderArray.SetValue(lOrderArrayList[i],i);
			}
			// The order keys are sorted and the nodes move with them, so orders 2, 0.5, 1 return
			// their nodes as 0.5, 1, 2. Nodes sharing an order come back in no guaranteed relative
			// order.
			Array.Sort(lOrderArray,lXmlNodeArray); /* We reorder in series because it's in it's composition that there's an order */
			
			return lXmlNodeArray;
		}

		/// <summary>
		/// Reverses the id built by VerifyTextContainer. The first four letters choose the element
		/// name, and that name's full length is stripped, so "CIRCLE12" gives name CIRCLE and id
		/// "12". The first element with that name and id is returned.
		/// </summary>
		private static XmlNode GetTextContainer(XmlNodeList paramNodeList, string paramTextContainerId){
			string lVectorName="";
			ArrayList lXmlNodeArrayList=new ArrayList();
			int i=0;
			bool lContinue=false;
			if(paramTextContainerId.StartsWith("RECTANGLE".Substring(0,4))) {
				lVectorName="RECTANGLE";
			} else if(paramTextContainerId.StartsWith("CIRCLE".Substring(0,4))) {
				lVectorName="CIRCLE";
			} else if(paramTextContainerId.StartsWith("BANANA".Substring(0,4))) {
				lVectorName="BANANA";
			}
			paramTextContainerId=paramTextContainerId.Remove(0,lVectorName.Length);
			while(i<paramNodeList.Count && !lContinue){
				if(paramNodeList[i].Name==lVectorName && paramNodeList[i].Attributes["id"].Value==paramTextContainerId){
					lContinue=true;
				}
				if(!lContinue){
					i++;
				}
				
			}
			return paramNodeList[i];
		}

		/// <summary>
		/// Returns the n attribute of the first Composite element in the list, or -1 when there is
		/// none.
		/// </summary>
		private static int VerifyComposite(XmlNodeList paramNodeList){
			int lCompositeId=-1;
			for(int i=0;i<paramNodeList.Count && lCompositeId==-1;i++){
				if(paramNodeList[i].Name=="Composite"){ /* Vector object inside a composite */
					lCompositeId=Int32.Parse(paramNodeList[i].Attributes["n"].Value);
				}
			}

			return lCompositeId;
		}

		/// <summary>
		/// Works like GetTextContainerContent, but matches Composite children by their integer n
		/// attribute and scans only from paramIndice onward.
		/// </summary>
		private static XmlNode[] GetComposite(XmlNodeList paramNodeList, int paramIndice, int paramCompositeId){
			ArrayList lXmlNodeArrayList=new ArrayList();
			ArrayList lOrderArrayList=new ArrayList();
			float lFloatTemp;
			bool lComposite;
			for(int i=paramIndice;i<paramNodeList.Count;i++ ){
				lFloatTemp=-1;
				lComposite=false;
				for(int j=0;j<paramNodeList[i].ChildNodes.Count;j++){
					if(paramNodeList[i].ChildNodes[j].Name=="Composite"){ /* Vector object inside a composite */
						if(Int32.Parse(paramNodeList[i].ChildNodes[j].Attributes["n"].Value)==paramCompositeId){
							lComposite=true;
							lFloatTemp=Single.Parse(paramNodeList[i].ChildNodes[j].Attributes["order"].Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
				if(lComposite){
					lXmlNodeArrayList.Add(paramNodeList[i]);
					lOrderArrayList.Add(lFloatTemp);
				}
			}
			XmlNode[] lXmlNodeArray=new XmlNode[lXmlNodeArrayList.Count];
			float[] lOrderArray=new float[lOrderArrayList.Count];
			for(int j=0;j<lXmlNodeArrayList.Count;j++){
				lXmlNodeArray.SetValue(lXmlNodeArrayList[j],j);
				lOrderArray.SetValue(lOrderArrayList[j],j);
			}
			Array.Sort(lOrderArray,lXmlNodeArray); /* We reorder in series because it's in it's composition that there's an order */
			return lXmlNodeArray;
		}

		/// <summary>
		/// Maps an element name to its drawing class; element names not listed add nothing.
		/// </summary>
		private static void AddNodeToGraphicLayer(LVGraphicLayer graphicLayer, XmlNode node){
			switch(node.Name){
				case "TEXT":
					graphicLayer.Add(new LVVectorText(node));
				break;
				case "MULTITEXT":
					graphicLayer.Add(new LVMultiText(node));
				break;
				case "RECTANGLE":
					graphicLayer.Add(new LVRectangle(node));
				break;
				case "DATAPOINT":
					graphicLayer.Add(new LVDataPoint(node));
				break;
				case "BANANA":
					graphicLayer.Add(new LVBanana(node));
				break;
				case "CURVE":
					graphicLayer.Add(new LVCurve(node));
				break;
				case "SEGMENT":
					// A TENSION child makes the segment a curve wherever it appears, since the
					// loop stops there. Otherwise an ObjectStyle child makes it a polygon, and a
					// segment with neither becomes a polyline.
					bool hasObjectStyle=false;
					bool hasTension=false;
					for(int i=0;i<node.ChildNodes.Count;i++){
						if(node.ChildNodes[i].Name=="TENSION"){
							hasTension=true;
							break;
						} else if (node.ChildNodes[i].Name=="ObjectStyle") {
							hasObjectStyle=true;
						}
					}
					if(hasTension){
						graphicLayer.Add(new LVCurve(node));
					} else if(hasObjectStyle){
						graphicLayer.Add(new LVPolygon(node));
					} else {
						graphicLayer.Add(new LVPolyline(node));
					}
				break;
				case "TRIANGLE":
					graphicLayer.Add(new LVPolygon(node));
				break;
				case "CIRCLE":
					graphicLayer.Add(new LVEllipse(node));
				break;
				case "IMAGE":
					graphicLayer.Add(new LVImage(node));
				break;
				case "BMPIMAGE":
					graphicLayer.Add(new LVBmpImage(node));
				break;
				case "TESTPOINT":
					graphicLayer.Add(new LVTestPoint(node));
				break;
			}
		}
		
		/// <summary>
		/// Finds the layer by a linear search comparing id text. An object naming a layer that has
		/// no LAYER element makes this throw, which aborts the whole export.
		/// </summary>
		private static ArrayList GetGraphicObjectsInLayer(Dictionary<LVGraphicLayer,ArrayList> dictionnary,string layer){
			ArrayList lArray=new ArrayList();
			bool lCond=false;
			foreach(KeyValuePair<LVGraphicLayer,ArrayList> kvp in dictionnary){
				if(kvp.Key.LayerId.ToString()==layer){
					lArray=kvp.Value;
					lCond=true;
					break;
				}
			}
			if(lCond){
				return lArray;
			} else {
				throw new Exception("Layer doesn't exist in dictionnary.");
			}
		}
		
		/// <summary>
		/// Appends to the list object held in the dictionary, so the change is visible there
		/// without storing it again.
		/// </summary>
		private static void AddGraphicObjectsToLayerDictionnary(Dictionary<LVGraphicLayer,ArrayList> dictionnary,LVGraphicObjectInfo graphicObject){
			ArrayList lArray=GetGraphicObjectsInLayer(dictionnary,graphicObject.Layer);
			lArray.Add(graphicObject);
		}
	}
}
