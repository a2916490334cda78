/*
 * Serializes the drawing's vector objects to XML and can then reorder them by drawing order.
 * Export2Xml walks every layer and asks each object, or each object inside a text container, for
 * its own node, appending all of them flat under one drawing root. The public Create*Node builders
 * assemble such nodes from values the caller has mostly already turned into strings. Each builder
 * creates an element named by the object identity with an id attribute, adds Coordinate children
 * with Y negated, and then adds child elements that carry a single value attribute or a few named
 * attributes. SortNodes afterwards reorders the drawing's children in place by their DrawingOrder
 * value.
 */
using System;

namespace RaltaLia.Drawing
{
    using System.Xml;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Globalization;

    class LVVectorObjects2Xml
    {
        /// <summary>
        /// Create an XmlDocument using a given layerArrayList
        /// </summary>
        /// <param name="layerArrayList"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public static XmlDocument Export2Xml(ArrayList layerArrayList)
        {
            // Every item in layerArrayList must be an LVGraphicLayer, or the casts below throw
            // InvalidCastException. An empty list yields a document holding only the declaration
            // and an empty drawing element.
            XmlDocument doc = new XmlDocument();
            // The standalone argument is empty, so no standalone attribute is written in the
            // header.
            XmlDeclaration xmlDeclaration = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", String.Empty);
            // The new document has no root yet, so this is null. InsertBefore with a null
            // reference node simply appends the declaration, making it the first child ahead of
            // drawing.
            XmlElement root = doc.DocumentElement;

            doc.InsertBefore(xmlDeclaration, root);
            XmlElement drawingNode = doc.CreateElement("drawing");
            doc.AppendChild(drawingNode);
            XmlNode newNode = null;

            // Nodes are appended in layer order and then in each layer's item order. This order
            // holds only until SortNodes is run.
            for (int i = 0; i < layerArrayList.Count; i++)
            {
                for (int j = 0; j < ((LVGraphicLayer)(layerArrayList[i])).Count; j++)
                {
                    // The check compares the runtime type's simple name, so only objects whose
                    // class is named exactly LVTextContainer are expanded. Such a container adds
                    // no node of its own, only one node per element of its VectorObjectArray, each
                    // cast to LVVectorObject; a container of three objects adds three sibling
                    // nodes directly under drawing.
                    if (((LVGraphicLayer)(layerArrayList[i]))[j].GetType().Name == "LVTextContainer")
                    {
                        for (int n = 0; n < (((LVTextContainer)(object)((LVGraphicLayer)(layerArrayList[i]))[j]).VectorObjectArray).Length; n++)
                        {
                            newNode = (((LVVectorObject)((LVTextContainer)(object)((LVGraphicLayer)(layerArrayList[i]))[j]).VectorObjectArray.GetValue(n)).Export2Xml(doc));
                            drawingNode.AppendChild(newNode);
                        }
                    }
                    else
                    {
                        newNode = (((LVGraphicLayer)layerArrayList[i])[j]).Export2Xml(doc);
                        drawingNode.AppendChild(newNode);
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Text children come in a fixed order: Coordinate nodes, Text, Justification, TextHeight,
        /// Font, IsShadowed, Layer and DrawingOrder, then the optional TraductionKey and
        /// TextContainer. The font size is written twice, as TextHeight and as the Font size
        /// attribute, both with six fixed decimals, so 10 becomes "10.000000". Layer, drawing order
        /// and order are copied verbatim, so their formatting is up to the caller.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateTextObjectNode(XmlDocument paramDoc,
            String paramObjectIdentity,
            String paramId,
            PointF[] paramCoordArray,
            String paramText,
            String paramJustification,
            String paramFontName,
            float paramFontSize,
            String paramFontColor,
            String paramFontStyle,
            bool paramIsShadowed,
            String paramLayer,
            String paramDrawingOrder,
            String paramTraductionkey,
            String paramTextContainerId,
            String paramOrder)
        {
            XmlNode lvtextnode = CreateObjectNode(paramDoc, paramObjectIdentity);
            lvtextnode.Attributes.Append(CreateAttribute(paramDoc, "id", paramId));

            //We add a coordinate node (maximum two, because a position and its shadow are required for a text)
            for (int i = 0; i < paramCoordArray.Length; i++)
            {
                // Y is negated before formatting. The pattern "####0.######" keeps at least one
                // integer digit and at most six decimals, and drops trailing zeros: the point
                // (12.5, 3.25) becomes x="12.5" y="-3.25", and 0.1234567 becomes "0.123457". The
                // loop index is written as the n attribute.
                lvtextnode.AppendChild(CreateCoordNode(paramDoc, ((PointF)paramCoordArray.GetValue(i)).X.ToString("####0.######", CultureInfo.InvariantCulture), (-((PointF)paramCoordArray.GetValue(i)).Y).ToString("####0.######", CultureInfo.InvariantCulture), i.ToString()));
            }

            lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "Text", paramText));
            lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "Justification", paramJustification));

            lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "TextHeight", paramFontSize.ToString("####0.000000", CultureInfo.InvariantCulture)));

            String[] nameArray = { "name", "size", "color", "style" };
            String[] valueArray = { paramFontName, paramFontSize.ToString("####0.000000", CultureInfo.InvariantCulture), paramFontColor, paramFontStyle };

            lvtextnode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Font", nameArray, valueArray));

            // bool.ToString gives "True" or "False", so upper-casing it writes TRUE or FALSE.
            lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "IsShadowed", paramIsShadowed.ToString().ToUpper()));
            lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "Layer", paramLayer));
            lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "DrawingOrder", paramDrawingOrder));

            if (paramTraductionkey != null)
            {
                lvtextnode.AppendChild(CreateNodeWithAttribute(paramDoc, "TraductionKey", paramTraductionkey));
            }

            // The order value is written only alongside a container id. Both must be non-null
            // here, because CreateNodeWithXAttributes calls ToString on every value.
            if (paramTextContainerId != null)
            {
                String[] nameArray2 = { "id", "order" };
                String[] valueArray2 = { paramTextContainerId, paramOrder };
                lvtextnode.AppendChild(CreateNodeWithXAttributes(paramDoc, "TextContainer", nameArray2, valueArray2));
            }

            return lvtextnode;
        }

        /// <summary>
        /// Builds a filled or outlined shape with children in this order: Coordinates, LineStyle,
        /// LineWidth, the SEGMENT-only arrows, Pen, Brush, ObjectStyle, IsShadowed, Layer and
        /// DrawingOrder. The Pen width attribute reuses the line width, so the two always match in
        /// this node.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateVariousObjectNode(XmlDocument paramDoc,
            String paramObjectIdentity,
            String paramId,
            PointF[] paramCoordArray,
            String paramLineStyle,
            float paramLineWidth,
            String paramObjectStyle,
            String paramPenColor,
            String paramBrushColor,
            string paramBrushType,
            bool paramIsShadowed,
            String paramLayer,
            String paramDrawingOrder)
        {

            XmlNode vectorObjectNode = CreateObjectNode(paramDoc, paramObjectIdentity);
            vectorObjectNode.Attributes.Append(CreateAttribute(paramDoc, "id", paramId));

            //We add a coordinate node
            for (int i = 0; i < paramCoordArray.Length; i++)
            {
                vectorObjectNode.AppendChild(CreateCoordNode(paramDoc, ((PointF)paramCoordArray.GetValue(i)).X.ToString("####0.######", CultureInfo.InvariantCulture), (-((PointF)paramCoordArray.GetValue(i)).Y).ToString("####0.######", CultureInfo.InvariantCulture), i.ToString()));
            }

            vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineStyle", paramLineStyle));
            vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineWidth", paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture)));

            // Only an identity of exactly "SEGMENT" (case-sensitive) gets arrow nodes here, and
            // both are fixed to FALSE. CreateSegmentObjectNode is the builder that takes arrow
            // values from the caller.
            if (paramObjectIdentity == "SEGMENT")
            {
                vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "StartArrow", "FALSE"));
                vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "EndArrow", "FALSE"));
            }

            String[] nameArray = { "color", "width" };
            String[] valueArray = { paramPenColor, paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture) };
            vectorObjectNode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Pen", nameArray, valueArray));

            // Brush node
            String[] nameArray2 = { "color", "brushType" };
            String[] valueArray2 = { paramBrushColor, paramBrushType };
            vectorObjectNode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Brush", nameArray2, valueArray2));

            vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "ObjectStyle", paramObjectStyle));
            vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "IsShadowed", paramIsShadowed.ToString().ToUpper()));
            vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Layer", paramLayer));
            vectorObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "DrawingOrder", paramDrawingOrder));

            return vectorObjectNode;
        }

        /// <summary>
        /// Works like the generic builder but writes no Brush or ObjectStyle. StartArrow and
        /// EndArrow are copied verbatim from the caller's strings, right after LineWidth.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateSegmentObjectNode(XmlDocument paramDoc,
            String paramObjectIdentity,
            String paramId,
            PointF[] paramCoordArray,
            String paramLineStyle,
            float paramLineWidth,
            String paramHasStartArrow,
            String paramHasEndArrow,
            String paramPenColor,
            bool paramIsShadowed,
            String paramLayer,
            String paramDrawingOrder)
        {

            XmlNode segmentObjectNode = CreateObjectNode(paramDoc, paramObjectIdentity);

            segmentObjectNode.Attributes.Append(CreateAttribute(paramDoc, "id", paramId));

            //We add a coordinate node
            for (int i = 0; i < paramCoordArray.Length; i++)
            {
                segmentObjectNode.AppendChild(CreateCoordNode(paramDoc, ((PointF)paramCoordArray.GetValue(i)).X.ToString("####0.######", CultureInfo.InvariantCulture), (-((PointF)paramCoordArray.GetValue(i)).Y).ToString("####0.######", CultureInfo.InvariantCulture), i.ToString()));
            }

            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineStyle", paramLineStyle));
            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineWidth", paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture)));
            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "StartArrow", paramHasStartArrow));
            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "EndArrow", paramHasEndArrow));

            String[] nameArray = { "color", "width" };
            String[] valueArray = { paramPenColor, paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture) };
            segmentObjectNode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Pen", nameArray, valueArray));
            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "IsShadowed", paramIsShadowed.ToString().ToUpper()));
            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Layer", paramLayer));
            segmentObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "DrawingOrder", paramDrawingOrder));

            return segmentObjectNode;
        }

        /// <summary>
        /// Curve variant with no Brush, where a TENSION child follows LineWidth. Tension uses the
        /// plain float format rather than the six-decimal pattern, so 0.5 is written as "0.5" and
        /// not "0.500000".
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateCurveObjectNode(XmlDocument paramDoc,
            String paramObjectIdentity,
            String paramId,
            PointF[] paramCoordArray,
            String paramLineStyle,
            float paramLineWidth,
            float paramTension,
            String paramPenColor,
            bool paramIsShadowed,
            String paramLayer,
            String paramDrawingOrder)
        {

            XmlNode curveObjectNode = CreateObjectNode(paramDoc, paramObjectIdentity);
            curveObjectNode.Attributes.Append(CreateAttribute(paramDoc, "id", paramId));

            //We add a coordinate node
            for (int i = 0; i < paramCoordArray.Length; i++)
            {
                curveObjectNode.AppendChild(CreateCoordNode(paramDoc, ((PointF)paramCoordArray.GetValue(i)).X.ToString("####0.######", CultureInfo.InvariantCulture), (-((PointF)paramCoordArray.GetValue(i)).Y).ToString("####0.######", CultureInfo.InvariantCulture), i.ToString()));
            }

            curveObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineStyle", paramLineStyle));
            curveObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineWidth", paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture)));
            // Tension is written with the invariant culture, as the reader expects.
            curveObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "TENSION", paramTension.ToString(CultureInfo.InvariantCulture)));

            String[] nameArray = { "color", "width" };
            String[] valueArray = { paramPenColor, paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture) };
            curveObjectNode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Pen", nameArray, valueArray));
            curveObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "IsShadowed", paramIsShadowed.ToString().ToUpper()));
            curveObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Layer", paramLayer));
            curveObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "DrawingOrder", paramDrawingOrder));

            return curveObjectNode;
        }

        /// <summary>
        /// A circle takes a single center point, written as Coordinate n="0", plus a Radius. Its
        /// Pen width comes from paramPenWidth rather than the line width, so the two can differ.
        /// The center uses the default invariant float format, so its digits are not capped at six
        /// decimals.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateCircleObjectNode(XmlDocument paramDoc,
            String paramObjectIdentity,
            String paramId,
            PointF paramCoord,
            String paramLineStyle,
            float paramLineWidth,
            String paramObjectStyle,
            float paramRadius,
            String paramPenColor,
            float paramPenWidth,
            String paramBrushColor,
            String paramBrushType,
            bool paramIsShadowed,
            String paramLayer,
            String paramDrawingOrder)
        {

            XmlNode circleObjectNode = CreateObjectNode(paramDoc, paramObjectIdentity);
            circleObjectNode.Attributes.Append(CreateAttribute(paramDoc, "id", paramId));

            //We add a coordinate node
            circleObjectNode.AppendChild(CreateCoordNode(paramDoc, paramCoord.X.ToString(CultureInfo.InvariantCulture), (-paramCoord.Y).ToString(CultureInfo.InvariantCulture), "0"));

            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineStyle", paramLineStyle));
            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "LineWidth", paramLineWidth.ToString("####0.000000", CultureInfo.InvariantCulture)));
            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "ObjectStyle", paramObjectStyle));
            // Radius and pen width use the trimmed pattern, while LineWidth keeps six fixed
            // decimals: a radius of 2.5 is written "2.5", but a line width of 2.5 is written
            // "2.500000".
            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Radius", paramRadius.ToString("####0.######", CultureInfo.InvariantCulture)));

            String[] nameArray = { "color", "width" };
            String[] valueArray = { paramPenColor, paramPenWidth.ToString("####0.######", CultureInfo.InvariantCulture) };
            circleObjectNode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Pen", nameArray, valueArray));

            String[] nameArray2 = { "color", "brushType" };
            String[] valueArray2 = { paramBrushColor, paramBrushType };
            circleObjectNode.AppendChild(CreateNodeWithXAttributes(paramDoc, "Brush", nameArray2, valueArray2));

            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "IsShadowed", paramIsShadowed.ToString().ToUpper()));
            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Layer", paramLayer));
            circleObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "DrawingOrder", paramDrawingOrder));

            return circleObjectNode;
        }

        /// <summary>
        /// An image node carries only coordinates, Path, Layer and DrawingOrder, with no pen, brush
        /// or shadow children. Its coordinates use the default invariant float format rather than
        /// the six-decimal pattern.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateImageObjectNode(XmlDocument paramDoc,
                                    String paramObjectIdentity,
                                    String paramId,
                                    PointF[] paramCoordArray,
                                    String paramPath,
                                    String paramLayer,
                                    String paramDrawingOrder)
        {

            XmlNode imageObjectNode = CreateObjectNode(paramDoc, paramObjectIdentity);

            imageObjectNode.Attributes.Append(CreateAttribute(paramDoc, "id", paramId));

            //We add a coordinate node
            for (int i = 0; i < paramCoordArray.Length; i++)
            {
                imageObjectNode.AppendChild(CreateCoordNode(paramDoc, ((PointF)paramCoordArray.GetValue(i)).X.ToString(CultureInfo.InvariantCulture), (-((PointF)paramCoordArray.GetValue(i)).Y).ToString(CultureInfo.InvariantCulture), i.ToString()));
            }

            imageObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Path", paramPath));
            imageObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "Layer", paramLayer));
            imageObjectNode.AppendChild(CreateNodeWithAttribute(paramDoc, "DrawingOrder", paramDrawingOrder));

            return imageObjectNode;
        }

        /// <summary>
        /// Creates an unattached element, named by the identity, in no namespace. The identity must
        /// be a valid XML name or CreateNode throws, and attaching the element is left to the
        /// caller.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateObjectNode(XmlDocument paramDoc, String paramObjectIdentity)
        {
            return paramDoc.CreateNode(XmlNodeType.Element, paramObjectIdentity, "");
        }

        /// <summary>
        /// The second argument is the attribute name, not an id value; callers pass "id", "n", "x",
        /// "y", "value" and others.
        /// </summary>
        [ComVisible(true)]
        public static XmlAttribute CreateAttribute(XmlDocument paramDoc, String paramId, String paramValue)
        {
            XmlAttribute coordAttribute = paramDoc.CreateAttribute(paramId);
            coordAttribute.Value = paramValue;
            return coordAttribute;
        }
        /// <summary>
        /// Wraps one value as an element with a single value attribute. SortNodes relies on this
        /// shape when it reads the value attribute of each DrawingOrder child.
        /// </summary>
        [ComVisible(true)]
        public static XmlNode CreateNodeWithAttribute(XmlDocument paramDoc, String paramNode, String paramValue)
        {
            XmlNode node = paramDoc.CreateNode(XmlNodeType.Element, paramNode, "");
            node.Attributes.Append(CreateAttribute(paramDoc, "value", paramValue));
            return node;
        }

        /// <summary>
        /// Pairs names and values by index, and any extra values are ignored. The value array must
        /// be at least as long as the name array and hold no null, since each entry is turned into
        /// a string with ToString.
        /// </summary>
        private static XmlNode CreateNodeWithXAttributes(XmlDocument paramDoc, String paramNode, String[] paramNameArray, String[] paramValueArray)
        {
            XmlNode node = paramDoc.CreateNode(XmlNodeType.Element, paramNode, "");
            for (int i = 0; i < paramNameArray.Length; i++)
            {
                node.Attributes.Append(CreateAttribute(paramDoc, paramNameArray.GetValue(i).ToString(), paramValueArray.GetValue(i).ToString()));
            }
            return node;
        }

        private static XmlNode CreateCoordNode(XmlDocument paramDoc, String paramX, String paramY, String paramIndex)
        {
            XmlNode testNode = paramDoc.CreateNode(XmlNodeType.Element, "Coordinate", "");

            // Any comma becomes a dot, so x and y always use a dot decimal separator even if a
            // caller passed culture-formatted text.
            paramX = paramX.Replace(",", ".");
            paramY = paramY.Replace(",", ".");

            testNode.Attributes.Append(CreateAttribute(paramDoc, "n", paramIndex));
            testNode.Attributes.Append(CreateAttribute(paramDoc, "x", paramX));
            testNode.Attributes.Append(CreateAttribute(paramDoc, "y", paramY));
            return testNode;
        }

        /// <summary>
        /// Reorders the drawing element's children by DrawingOrder, lowest first, and returns the
        /// same document after changing it in place. The document must have a drawing element, and
        /// every DrawingOrder value must parse as a float once commas become dots, or float.Parse
        /// throws FormatException.
        /// </summary>
        [ComVisible(true)]
        public static XmlDocument SortNodes(XmlDocument paramXmlDocument)
        {
            // A culture built with useUserOverride false ignores the machine's regional settings.
            // Forcing the dot separator makes "2.5" parse as two and a half.
            CultureInfo CI = new CultureInfo("en-US", false);
            NumberFormatInfo NFI = CI.NumberFormat;
            NFI.NumberDecimalSeparator = ".";

            XmlNode[] tempNodeArray = new XmlNode[paramXmlDocument["drawing"].ChildNodes.Count];
            float[] drawingOrderArray = new float[paramXmlDocument["drawing"].ChildNodes.Count];
            for (int i = 0; i < paramXmlDocument["drawing"].ChildNodes.Count; i++)
            {
                tempNodeArray[i] = paramXmlDocument["drawing"].ChildNodes[i];
                // A child with no DrawingOrder node keeps the default key 0. If a child has
                // several, the last one wins.
                for (int j = 0; j < paramXmlDocument["drawing"].ChildNodes[i].ChildNodes.Count; j++)
                {
                    if (paramXmlDocument["drawing"].ChildNodes[i].ChildNodes[j].Name == "DrawingOrder")
                    {
                        String str = paramXmlDocument["drawing"].ChildNodes[i].ChildNodes[j].Attributes["value"].Value.Trim();
                        if (str.IndexOf(",") != -1)
                        {
                            // The normalized text is written back into the document, so a stored
                            // value such as "2,5" becomes "2.5" even before sorting.
                            str = str.Replace(",", ".");
                        }
                        paramXmlDocument["drawing"].ChildNodes[i].ChildNodes[j].Attributes["value"].Value = str;
                        drawingOrderArray[i] = float.Parse(paramXmlDocument["drawing"].ChildNodes[i].ChildNodes[j].Attributes["value"].Value.Trim(), NFI);
                    }
                }
            }

            // Sorts the keys and moves each node along with its key. Array.Sort is not stable, so
            // nodes with equal drawing order may swap places. For example, keys [2, 1, 3] for
            // nodes A, B, C become [1, 2, 3] with B, A, C.
            Array.Sort(drawingOrderArray, tempNodeArray);

            // Each slot is overwritten with a deep copy of the sorted node instead of the node
            // itself. Moving a live node would first detach it from its old slot and shift the
            // indices this loop relies on. With A, B sorted to B, A, slot 0 takes a copy of B and
            // slot 1 a copy of A, leaving two children.
            for (int i = 0; i < tempNodeArray.Length; i++)
            {
                paramXmlDocument["drawing"].ReplaceChild(paramXmlDocument.ImportNode(tempNodeArray[i], true), paramXmlDocument["drawing"].ChildNodes[i]);
            }
            return paramXmlDocument;
        }
    }
}
