/*
 * Holds a text object read from an XML node. The constructor parses coordinates, text, font,
 * justification and colour, builds one LVDisplayInfo that it passes to both a frame LVRectangle
 * and an LVVectorText, and wraps those two in an LVTextContainer. Drawing is handed to that
 * container, while hit testing and the bounding box use the first stored point with mWidth and
 * mHeight. The text, position and rectangle properties forward to the LVVectorText, and Width and
 * Height also resize the rectangle at index 0 of the container. Export2Xml turns the string
 * format, font style and newlines back into the same keywords and escape the constructor reads.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Collections;
using System.CodeDom.Compiler;
using System.Drawing.Design;
using System.Globalization;
using System.Management;
using System.Resources;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
namespace RaltaLia.Drawing{
	/// <summary>
	/// Classe représentant les objets de type texte.
	/// </summary>
	internal class LVMultiText : LVVectorObject
	{
        
		/// <summary>
		/// Set to true by the XML constructor and exposed through DoTranslation.
		/// </summary>
		protected bool mDoTranslation;
        
		/// <summary>
		/// Empty unless the XML has a TraductionKey child; Export2Xml writes it back through
		/// TranslationId.
		/// </summary>
		private string mtraductionKey;
        
		private LVVectorText vectorText;
        
		private LVTextContainer textContainer;
        
		/// <summary>
		/// Frame built on the same rectangle as the text. It sits at index 0 of vectorObject, and
		/// the Width and Height setters rely on that when they cast the element back to
		/// LVRectangle.
		/// </summary>
		private LVRectangle rectangle;
        
		private LVDisplayInfo displayInfo;
        
		/// <summary>
		/// Two-element array given to the container: index 0 holds the frame rectangle and index 1
		/// the text.
		/// </summary>
		private LVVectorObject[] vectorObject;
        
		/// <summary>
		/// Width and height of the box, derived in the constructor from the two corner points;
		/// mPoints[0] is kept as the top-left corner.
		/// </summary>
		private float mWidth;
        
		private float mHeight;
        
		/// <summary>
		/// Dessine l'objet texte
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override void  Draw(IDrawingEngine paramDrawingEngine)
		{
			// When hidden, nothing is drawn; otherwise the container draws the frame and text it
			// was built with.
			if (mIsVisible)
			{
				textContainer.Draw(paramDrawingEngine);
			}
        }
        
		/// <summary>
		/// Méthode qui permet d'obtenir le BoundingBox d'un objet (utilisateurs seulement)
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override RectangleF GetBoundingBox()
		{ //Le PointF dans le mPoints indique le point en coin supérieur gauche
			// The box comes from mPoints[0] plus the stored size, not from mPoints[1]. After a
			// Width or Height change it follows the new size, while mPoints[1] stays where the XML
			// put it.
			return new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);

		}
        
		/// <summary>
		/// Retourne true si un point appartient à l'objet (utilisateurs seulement)
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		{
			bool isWithinWidth = false;
			bool isWithinHeight = false;
			// The test works in device pixels: the object's position is shifted by the view
			// offset, scaled by the zoom, and compared with the mouse position taken relative to
			// rect. Example: X 10, currentX 0, zoom 2 and width 5 cover 20 to 30; a mouse x of 125
			// with rect.Left 100 gives 25, which is inside. Both edges count as inside.
			float widthZoom = mWidth * zoomFactor;
			float heightZoom = mHeight * zoomFactor;
			if (x - rect.Left >= (mPoints[0].X + currentX) * zoomFactor && x - rect.Left <= (mPoints[0].X + currentX) * zoomFactor + widthZoom)
			{
				isWithinWidth = true;
			}
			if (y - rect.Top >= (mPoints[0].Y + currentY) * zoomFactor && y - rect.Top <= (mPoints[0].Y + currentY) * zoomFactor + heightZoom)
			{
				isWithinHeight = true;
			}
			// A hit needs both axes to fall within the box.
			return isWithinWidth && isWithinHeight;
        }
        ///<summary>Obtient ou définit le texte en cours du VectorText.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string Text
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return vectorText.Text;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				vectorText.Text = value;
			}
        }
        
		///<summary>Définit la localisation du VectorText.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public PointF Location
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				// Location only moves the text; mPoints, the frame rectangle and the hit-test box
				// stay where they were.
				vectorText.PointF = value;
			}
		}
        ///<summary>Obtient ou définit l'indicateur si le texte est sur un RectangleF ou PointF.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public bool IsRectangleF
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return vectorText.IsRectangleF;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				vectorText.IsRectangleF = value;
			}
        }
        
		///<summary>Obtient ou définit le RectangleF du VectorText.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public RectangleF RectangleF
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return vectorText.RectangleF;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				vectorText.RectangleF = value;
			}
        }
        ///<summary>Obtient ou définit le PointF du VectorText.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public PointF PointF
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return vectorText.PointF;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				vectorText.PointF = value;
			}
        }
        ///<summary>Obtient ou définit la clé de traduction du texte.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string TranslationId
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mtraductionKey;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mtraductionKey = value;
			}
		}
        ///<summary>Obtient le DisplayInfo du VectorText.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override LVDisplayInfo DisplayInfo
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				// Returns the text's display info; the constructor built the text from the same
				// LVDisplayInfo object it stored in mLVDisplayInfo and gave to the rectangle.
				return vectorText.DisplayInfo;
			}
		}
        ///<summary>Obtient ou définit l'indicateur si le texte peut être traduit.
		///</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public bool DoTranslation
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mDoTranslation;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mDoTranslation = value;
			}
		}
        
		/// <summary>
		/// Obtient le textcontainer
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public LVTextContainer TextContainer
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return this.textContainer;
			}
        }
        
		/// <summary>
		/// Hauteur de l'objet
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public float Height
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mHeight;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mHeight = value;
				((LVRectangle) this.textContainer.VectorObjectArray[0]).Height = mHeight;
			}
        }
        
		/// <summary>
		/// Largeur de l'objet
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public float Width
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mWidth;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mWidth = value;
				((LVRectangle) this.textContainer.VectorObjectArray[0]).Width = mWidth;
			}
        }
        
		/// <summary>
		/// Permet de sauvegarder l'objet en format .xml   
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			bool hasVectorObject = false;
			// Whether a second object is attached comes from the inherited VectorObject being set,
			// and it is exported only as a flag.
			if (VectorObject != null)
			{
				hasVectorObject = true;
			}
            
			// Maps the two StringFormat alignments back to the nine keywords the constructor
			// reads. LineAlignment gives TOP, MIDDLE or BOTTOM and Alignment gives LEFT, CENTER or
			// RIGHT; for example, Near with Far gives TOPRIGHT.
			string justification = "MIDDLECENTER";
			if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Near && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Near)
			{
				justification = "TOPLEFT";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Near && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Center)
			{
				justification = "TOPCENTER";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Near && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Far)
			{
				justification = "TOPRIGHT";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Center && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Near)
			{
				justification = "MIDDLELEFT";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Center && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Center)
			{
				justification = "MIDDLECENTER";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Center && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Far)
			{
				justification = "MIDDLERIGHT";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Far && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Near)
			{
				justification = "BOTTOMLEFT";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Far && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Center)
			{
				justification = "BOTTOMCENTER";
			}
			else if (this.DisplayInfo.StringFormat.LineAlignment == StringAlignment.Far && this.DisplayInfo.StringFormat.Alignment == StringAlignment.Far)
			{
				justification = "BOTTOMRIGHT";
			}
			// Only a style equal to exactly one flag gets its keyword; a combination such as Bold
			// with Italic matches none of the tests and is written as REGULAR.
			string style = "REGULAR";
			if (this.DisplayInfo.FontStyle == FontStyle.Bold)
			{
				style = "BOLD";
			}
			else if (this.DisplayInfo.FontStyle == FontStyle.Italic)
			{
				style = "ITALIC";
			}
			else if (this.DisplayInfo.FontStyle == FontStyle.Underline)
			{
				style = "UNDERLINE";
			}
			else if (this.DisplayInfo.FontStyle == FontStyle.Strikeout)
			{
				style = "STRIKEOUT";
			}
			// Name must contain an underscore, as the constructor's node-name, underscore, id form
			// does, because the part before the first one becomes the element name. Without one,
			// IndexOf gives -1 and Substring throws. Newlines are written as backslash-P, the
			// escape the constructor turns back into line breaks, and the colour and font names
			// are upper-cased.
			return LVVectorObjects2Xml.CreateTextObjectNode(aXmlDoc, this.Name.Substring(0, Name.IndexOf("_")), this.Id.ToString(), this.mPoints, Text.Replace("\n", "\\P"), justification, this.DisplayInfo.FontFamily.Name.ToString().ToUpper(), this.DisplayInfo.FontSize, this.DisplayInfo.ActiveBrushColor.Name.ToString().ToUpper(), style, hasVectorObject, this.Layer.ToString(), this.DrawingOrder.ToString(CultureInfo.InvariantCulture), this.TranslationId, null, null);
        }
        
		/// <summary>
		/// Permet de créer un objet texte à partir d'un xml
		/// </summary>
		public LVMultiText(XmlNode paramXmlNode)
		{
			// Translation defaults to on and the key to empty; the loop below may replace the key.
			this.mDoTranslation = true;
			this.mtraductionKey = "";
			// Decimal numbers in the XML use a dot, so float values are parsed with this fixed
			// format rather than the machine's culture.
			NumberFormatInfo formatProvider = new CultureInfo("en-US", false).NumberFormat;
			formatProvider.NumberDecimalSeparator = ".";
			mIsVisible = true;
			ArrayList arrayListPoints = new ArrayList();
			ArrayList arrayListN = new ArrayList();
			string lineStyle = "";
			string fontName = "";
			float fontSize = 0;
			string hexColor = "";
			string fontStyle = "";
			string justification = "";
			// Id and name are set only when the node's first attribute is named id. The name takes
			// the form node name, underscore, id, which Export2Xml later splits at the underscore.
			if (paramXmlNode.Attributes[0].Name == "id")
			{
				this.mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
				this.mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
			}
			// Child elements are matched by name and unknown ones are ignored. A repeated child
			// overwrites the earlier value, except Coordinate, which adds a point each time.
			for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
			{
				if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
				{
					// Each point is inserted at the front, with y stored negated and its n index
					// kept at the same position of arrayListN; the sort below restores the n
					// order.
					arrayListPoints.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, formatProvider), -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, formatProvider)));
					arrayListN.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Text")
				{
					// The Text child's value is kept in lineStyle, which later becomes the
					// displayed string.
					lineStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Justification")
				{
					justification = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Font")
				{
					fontName = paramXmlNode.ChildNodes[i].Attributes["name"].Value;
					fontSize = float.Parse(paramXmlNode.ChildNodes[i].Attributes["size"].Value, formatProvider);
					hexColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					fontStyle = paramXmlNode.ChildNodes[i].Attributes["style"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "LineStyle")
				{
					string text = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Pen")
				{
					string hexPenColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					float penWidth = float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, formatProvider);
				}
				else if (paramXmlNode.ChildNodes[i].Name == "TraductionKey")
				{
					this.mtraductionKey = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Layer")
				{
					this.Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
				}
				else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
				{
					this.DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, formatProvider);
				}
			}
			// Reverses the backslash-P escape that Export2Xml writes, turning it back into line
			// breaks.
			lineStyle = lineStyle.Replace("\\P", "\n");
			// Exchange sort on the n values: every pair of indices is compared and swapped when
			// n[j] < n[k], which leaves both lists in ascending n order. Example: n read as 2, 0,
			// 1 are inserted as 1, 0, 2 and leave as 0, 1, 2, with each point moving along with
			// its n.
			for (int j = 0; j < arrayListPoints.Count; j++)
			{
				for (int k = 0; k < arrayListPoints.Count; k++)
				{
					if ((int) arrayListN[j] < (int) arrayListN[k])
					{
						PointF temp = (PointF) arrayListPoints[j];
						arrayListPoints[j] = arrayListPoints[k];
						arrayListPoints[k] = temp;
						int tempN = (int) arrayListN[j];
						arrayListN[j] = arrayListN[k];
						arrayListN[k] = tempN;
					}
				}
			}
			// Copies the sorted points into mPoints. The code after this reads mPoints[1], so the
			// XML must supply at least two coordinates.
			this.mPoints = new PointF[arrayListPoints.Count];
			for (int l = 0; l < arrayListPoints.Count; l++)
			{
				mPoints.SetValue((PointF) arrayListPoints[l], l);
			}
			// Normalises the first two points so that mPoints[0] is the smaller corner on each
			// axis and the size below is never negative. Example: after y negation, points (3,-2)
			// and (1,-5) become (1,-5) and (3,-2), giving width 2 and height 3.
			if (this.mPoints[0].X > this.mPoints[1].X)
			{
				float temp = this.mPoints[0].X;
				this.mPoints[0].X = this.mPoints[1].X;
				this.mPoints[1].X = temp;
			}
			if (this.mPoints[0].Y > this.mPoints[1].Y)
			{
				float temp = this.mPoints[0].Y;
				this.mPoints[0].Y = this.mPoints[1].Y;
				this.mPoints[1].Y = temp;
			}
			this.mWidth = ((PointF) this.mPoints.GetValue(1)).X - ((PointF) this.mPoints.GetValue(0)).X;
			this.mHeight = ((PointF) this.mPoints.GetValue(1)).Y - ((PointF) this.mPoints.GetValue(0)).Y;
			// The generic monospace family is the fallback kept when the named family cannot be
			// created.
			FontFamily fontFamily = new FontFamily(System.Drawing.Text.GenericFontFamilies.Monospace);
			try
			{
				fontFamily = new FontFamily(fontName);
			}
			catch (Exception)
			{
				// For two font names, the catch also replaces the text with a fixed string and
				// sets the size to 0.07.
				if (fontName.ToUpper() == "LVSOFT" || fontName.ToUpper() == "RALTALIA")
				{
					lineStyle = "Zallevia Didactic";
					fontSize = 7e-2F;
				}
			}
			// Only the four exact keywords map to a style; anything else, including an empty
			// value, gives Regular.
			FontStyle fStyle = FontStyle.Regular;
			if (fontStyle == "BOLD")
			{
				fStyle = FontStyle.Bold;
			}
			else if (fontStyle == "ITALIC")
			{
				fStyle = FontStyle.Italic;
			}
			else if (fontStyle == "UNDERLINE")
			{
				fStyle = FontStyle.Underline;
			}
			else if (fontStyle == "STRIKEOUT")
			{
				fStyle = FontStyle.Strikeout;
			}
			else
			{
				fStyle = FontStyle.Regular;
			}
			Font font = new Font(fontFamily, fontSize, fStyle, GraphicsUnit.Pixel);
			StringFormat stringFormat = new StringFormat();
			string text2;
			// Inverse of the mapping in Export2Xml; an empty or unknown keyword falls to the
			// default and centres the text on both axes.
			switch ((text2 = justification))
			{
			case "TOPLEFT":
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case "TOPCENTER":
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case "TOPRIGHT":
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Far;
				break;
			case "MIDDLELEFT":
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case "MIDDLECENTER":
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case "MIDDLERIGHT":
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Far;
				break;
			case "BOTTOMLEFT":
				stringFormat.LineAlignment = StringAlignment.Far;
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case "BOTTOMCENTER":
				stringFormat.LineAlignment = StringAlignment.Far;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case "BOTTOMRIGHT":
				stringFormat.LineAlignment = StringAlignment.Far;
				stringFormat.Alignment = StringAlignment.Far;
				break;
			default:
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Center;
				break;
			}
			ColorConverter colorConverter = new ColorConverter();
			int dummy = 0;
			Color penColor;
			// A value made only of hex digits is read as a packed ARGB integer. With six digits or
			// fewer the alpha byte is zero, so it is forced to 255. Example: FF0000 parses with
			// alpha 0 and red 255, then becomes opaque red, while an eight-digit value keeps its
			// own alpha. Other text, or a hex string too long for an int, goes to ColorConverter
			// as a colour name.
			if (int.TryParse(hexColor, NumberStyles.AllowHexSpecifier, null, out dummy))
			{ //C'est une couleur en code hexa 6 caractères
				penColor = Color.FromArgb(System.Convert.ToInt32(hexColor, 16));
				if (hexColor.Length <= 6)
				{
					penColor = Color.FromArgb(255, penColor);
				}
			}
			else
			{
				penColor = (Color) colorConverter.ConvertFromString(hexColor);
			}
			// The same LVDisplayInfo object is passed to the text and the frame and also stored as
			// mLVDisplayInfo.
			this.displayInfo = new LVDisplayInfo(penColor, font, stringFormat);
			RectangleF rect = new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
			this.vectorText = new LVVectorText(rect, lineStyle, this.displayInfo);
			this.rectangle = new LVRectangle(rect, this.displayInfo, false);
			mLVDisplayInfo = this.displayInfo;
			// The rectangle must stay at index 0, because the Width and Height setters cast that
			// element.
			this.vectorObject = new LVVectorObject[2];
			this.vectorObject.SetValue(this.rectangle, 0);
			this.vectorObject.SetValue(this.vectorText, 1);
			textContainer = new LVTextContainer(this.vectorObject);
        }
    }
}
