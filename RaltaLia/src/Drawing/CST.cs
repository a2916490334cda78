using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
	/// <summary>
	/// Class containing all constants used in the LVDrawing library
	/// </summary>
	class CST
	{
		/// <summary>Culture info for double parsing</summary>
		[ComVisible(true)]
		public const string CULTURE_INFO = "en-US";
		/// <summary>String to write decimal separator in xml files</summary>
		[ComVisible(true)]
		public const string DECIMAL_SEPARATOR = ".";
		/// <summary>XML_READING_VALUE</summary>
		[ComVisible(true)]
		public const string XML_READING_VALUE = "value";
		/// <summary>XML_READING_ID</summary>
		[ComVisible(true)]
		public const string XML_READING_ID = "id";
		/// <summary>XML_READING_COORDINATE</summary>
		[ComVisible(true)]
		public const string XML_READING_COORDINATE = "Coordinate";
		/// <summary>XML_READING_COORDINATE_X</summary>
		[ComVisible(true)]
		public const string XML_READING_COORDINATE_X = "x";
		/// <summary>XML_READING_COORDINATE_Y</summary>
		[ComVisible(true)]
		public const string XML_READING_COORDINATE_Y = "y";
		/// <summary>XML_READING_COORDINATE_N</summary>
		[ComVisible(true)]
		public const string XML_READING_COORDINATE_N = "n";
		/// <summary>XML_READING_LINESTYLE</summary>
		[ComVisible(true)]
		public const string XML_READING_LINESTYLE = "LineStyle";
		/// <summary>XML_READING_LINESTYLE_NONE</summary>
		[ComVisible(true)]
		public const string XML_READING_LINESTYLE_NONE = "NONE";
		/// <summary>XML_READING_LINESTYLE_SOLID</summary>
		[ComVisible(true)]
		public const string XML_READING_LINESTYLE_SOLID = "SOLID";
		/// <summary>XML_READING_LINESTYLE_DOTTED</summary>
		[ComVisible(true)]
		public const string XML_READING_LINESTYLE_DOTTED = "DOTTED";
		/// <summary>XML_READING_LINESTYLE_JUNCTION</summary>
		[ComVisible(true)]
		public const string XML_READING_LINESTYLE_JUNCTION = "JUNCTION";
		/// <summary>XML_READING_LINESTYLE_DOTTED_WIDTH</summary>
		[ComVisible(true)]
		public const float XML_READING_LINESTYLE_DOTTED_WIDTH = 0.01f;
		/// <summary>XML_READING_OBJECTSTYLE</summary>
		[ComVisible(true)]
		public const string XML_READING_OBJECTSTYLE = "ObjectStyle";
		/// <summary>XML_READING_OBJECTSTYLE_FULL</summary>
		[ComVisible(true)]
		public const string XML_READING_OBJECTSTYLE_FULL = "FULL";
		/// <summary>XML_READING_OBJECTSTYLE_EMPTY</summary>
		[ComVisible(true)]
		public const string XML_READING_OBJECTSTYLE_EMPTY = "EMPTY";
		/// <summary>XML_READING_PEN</summary>
		[ComVisible(true)]
		public const string XML_READING_PEN = "Pen";
		/// <summary>XML_READING_COLOR</summary>
		[ComVisible(true)]
		public const string XML_READING_COLOR = "color";
		/// <summary>XML_READING_PEN_WIDTH</summary>
		[ComVisible(true)]
		public const string XML_READING_PEN_WIDTH = "width";
		/// <summary>XML_READING_BRUSH</summary>
		[ComVisible(true)]
		public const string XML_READING_BRUSH = "Brush";
		/// <summary>XML_READING_BRUSHTYPE</summary>
		[ComVisible(true)]
		public const string XML_READING_BRUSHTYPE = "brushType";
		/// <summary>XML_READING_ISSHADOWED</summary>
		[ComVisible(true)]
		public const string XML_READING_ISSHADOWED = "IsShadowed";
		/// <summary>XML_READING_TRUE</summary>
		[ComVisible(true)]
		public const string XML_READING_TRUE = "TRUE";
		/// <summary>XML_READING_FALSE</summary>
		[ComVisible(true)]
		public const string XML_READING_FALSE = "FALSE";
		/// <summary>LVELLIPSE</summary>
		[ComVisible(true)]
		public const string LVELLIPSE = "LVEllipse";
		/// <summary>LVRECTANGLE</summary>
		[ComVisible(true)]
		public const string LVRECTANGLE = "LVRectangle";
		/// <summary>LVDATAPOINT</summary>
		[ComVisible(true)]
		public const string LVDATAPOINT = "LVDataPoint";
		/// <summary>LVBANANA</summary>
		[ComVisible(true)]
		public const string LVBANANA = "LVBanana";
		/// <summary>LVTESTPOINT</summary>
		[ComVisible(true)]
		public const string LVTESTPOINT = "LVTestPoint";
		/// <summary>LVPOLYLINE</summary>
		[ComVisible(true)]
		public const string LVPOLYLINE = "LVPolyline";
		/// <summary>LVPOLYGON</summary>
		[ComVisible(true)]
		public const string LVPOLYGON = "LVPolygon";
		/// <summary>LVIMAGE</summary>
		[ComVisible(true)]
		public const string LVIMAGE = "LVImage";
		/// <summary>LVCOMPOSITE</summary>
		[ComVisible(true)]
		public const string LVCOMPOSITE = "LVComposite";
		/// <summary>LVCOMMONCOMPOSITE</summary>
		[ComVisible(true)]
		public const string LVCOMMONCOMPOSITE = "LVCommonComposite";
		/// <summary>LVVECTORTEXT</summary>
		[ComVisible(true)]
		public const string LVVECTORTEXT = "LVVectorText";
		/// <summary>LVCURVE</summary>
		[ComVisible(true)]
		public const string LVCURVE = "LVCurve";
		/// <summary>TEXT</summary>
		[ComVisible(true)]
		public const string TEXT = "TEXT";
		/// <summary>MULTITEXT</summary>
		[ComVisible(true)]
		public const string MULTITEXT = "MULTITEXT";
		/// <summary>CIRCLE</summary>
		[ComVisible(true)]
		public const string CIRCLE = "CIRCLE";
		/// <summary>CURVE</summary>
		[ComVisible(true)]
		public const string CURVE = "CURVE";
		/// <summary>RECTANGLE</summary>
		[ComVisible(true)]
		public const string RECTANGLE = "RECTANGLE";
		/// <summary>DATAPOINT</summary>
		[ComVisible(true)]
		public const string DATAPOINT = "DATAPOINT";
		/// <summary>SEGMENT</summary>
		[ComVisible(true)]
		public const string SEGMENT = "SEGMENT";
		/// <summary>TESTPOINT</summary>
		[ComVisible(true)]
		public const string TESTPOINT = "TESTPOINT";
		/// <summary>TRIANGLE</summary>
		[ComVisible(true)]
		public const string TRIANGLE = "TRIANGLE";
		/// <summary>BANANA</summary>
		[ComVisible(true)]
		public const string BANANA = "BANANA";
		/// <summary>IMAGE</summary>
		[ComVisible(true)]
		public const string IMAGE = "IMAGE";
		/// <summary>BMPIMAGE</summary>
		[ComVisible(true)]
		public const string BMPIMAGE = "BMPIMAGE";
		/// <summary>PANEL_NODE</summary>
		[ComVisible(true)]
		public const string PANEL_NODE = "PANEL";
		/// <summary>ZOOM_FACTOR</summary>
		[ComVisible(true)]
		public const string ZOOM_FACTOR = "ZoomFactor";
		/// <summary>ZOOM_STEP_FACTOR</summary>
		[ComVisible(true)]
		public const string ZOOM_STEP_FACTOR = "ZoomStepFactor";
		/// <summary>FADING_FACTOR</summary>
		[ComVisible(true)]
		public const string FADING_FACTOR = "FadingFactor";
		/// <summary>MIN_ZOOM_FACTOR</summary>
		[ComVisible(true)]
		public const string MIN_ZOOM_FACTOR = "MinZoomFactor";
		/// <summary>MAX_ZOOM_FACTOR</summary>
		[ComVisible(true)]
		public const string MAX_ZOOM_FACTOR = "MaxZoomFactor";
		/// <summary>X_MODIFIER</summary>
		[ComVisible(true)]
		public const string X_MODIFIER = "XModifier";
		/// <summary>Y_MODIFIER</summary>
		[ComVisible(true)]
		public const string Y_MODIFIER = "YModifier";
		/// <summary>MIN_VISIBLE_ZOOM</summary>
		[ComVisible(true)]
		public const string MIN_VISIBLE_ZOOM = "MinVisibleZoom";
		/// <summary>MAX_VISIBLE_ZOOM</summary>
		[ComVisible(true)]
		public const string MAX_VISIBLE_ZOOM = "MaxVisibleZoom";
		/// <summary>DRAWING_ORDER</summary>
		[ComVisible(true)]
		public const string DRAWING_ORDER = "DrawingOrder";
		/// <summary>LAYER_TAG</summary>
		[ComVisible(true)]
		public const string LAYER_TAG = "Layer";
		/// <summary>LAYER_NODE</summary>
		[ComVisible(true)]
		public const string LAYER_NODE = "LAYER";
		/// <summary>TEXT_CONTAINER_TAG</summary>
		[ComVisible(true)]
		public const string TEXT_CONTAINER_TAG = "TextContainer";
		/// <summary>ORDER_ATTRIBUTE</summary>
		[ComVisible(true)]
		public const string ORDER_ATTRIBUTE = "order";
		/// <summary>NUMBER_ATTRIBUTE</summary>
		[ComVisible(true)]
		public const string NUMBER_ATTRIBUTE = "n";
		/// <summary>DRAWING_NODE</summary>
		[ComVisible(true)]
		public const string DRAWING_NODE = "drawing";
		/// <summary>COMPOSITE_TAG</summary>
		[ComVisible(true)]
		public const string COMPOSITE_TAG = "Composite";
		/// <summary>XML_READING_TEXT</summary>
		[ComVisible(true)]
		public const string XML_READING_TEXT = "Text";
		/// <summary>XML_READING_MULTITEXT</summary>
		[ComVisible(true)]
		public const string XML_READING_MULTITEXT = "MultiText";
		/// <summary>XML_READING_FONT</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT = "Font";
		/// <summary>XML_READING_FONT_NAME</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_NAME = "name";
		/// <summary>XML_READING_FONT_SIZE</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_SIZE = "size";
		/// <summary>XML_READING_FONT_STYLE</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_STYLE = "style";
		/// <summary>XML_READING_FONT_STYLE_REGULAR</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_STYLE_REGULAR = "REGULAR";
		/// <summary>XML_READING_FONT_STYLE_BOLD</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_STYLE_BOLD = "BOLD";
		/// <summary>XML_READING_FONT_STYLE_ITALIC</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_STYLE_ITALIC = "ITALIC";
		/// <summary>XML_READING_FONT_STYLE_UNDERLINE</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_STYLE_UNDERLINE = "UNDERLINE";
		/// <summary>XML_READING_FONT_STYLE_STRIKEOUT</summary>
		[ComVisible(true)]
		public const string XML_READING_FONT_STYLE_STRIKEOUT = "STRIKEOUT";
		/// <summary>XML_READING_JUSTIFICATION</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION = "Justification";
		/// <summary>XML_READING_JUSTIFICATION_TOPLEFT</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_TOPLEFT = "TOPLEFT";
		/// <summary>XML_READING_JUSTIFICATION_TOPCENTER</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_TOPCENTER = "TOPCENTER";
		/// <summary>XML_READING_JUSTIFICATION_TOPRIGHT</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_TOPRIGHT = "TOPRIGHT";
		/// <summary>XML_READING_JUSTIFICATION_MIDDLELEFT</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_MIDDLELEFT = "MIDDLELEFT";
		/// <summary>XML_READING_JUSTIFICATION_MIDDLECENTER</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_MIDDLECENTER = "MIDDLECENTER";
		/// <summary>XML_READING_JUSTIFICATION_MIDDLERIGHT</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_MIDDLERIGHT = "MIDDLERIGHT";
		/// <summary>XML_READING_JUSTIFICATION_BOTTOMLEFT</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_BOTTOMLEFT = "BOTTOMLEFT";
		/// <summary>XML_READING_JUSTIFICATION_BOTTOMCENTER</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_BOTTOMCENTER = "BOTTOMCENTER";
		/// <summary>XML_READING_JUSTIFICATION_BOTTOMRIGHT</summary>
		[ComVisible(true)]
		public const string XML_READING_JUSTIFICATION_BOTTOMRIGHT = "BOTTOMRIGHT";
		/// <summary>XML_READING_TENSION</summary>
		[ComVisible(true)]
		public const string XML_READING_TENSION = "TENSION";
		/// <summary>WRONG_DECIMAL_SEPARATOR</summary>
		[ComVisible(true)]
		public const string WRONG_DECIMAL_SEPARATOR = ",";
		/// <summary>TXT_READING_LINEWIDTH</summary>
		[ComVisible(true)]
		public const string TXT_READING_LINEWIDTH = "LineWidth";
		/// <summary>TXT_READING_TEXTHEIGHT</summary>
		[ComVisible(true)]
		public const string TXT_READING_TEXTHEIGHT = "TextHeight";
		/// <summary>FORMAT_NUMBER</summary>
		[ComVisible(true)]
		public const string FORMAT_NUMBER = "####0.######";
		/// <summary>FORMAT_NUMBER_WITH_ZEROS</summary>
		[ComVisible(true)]
		public const string FORMAT_NUMBER_WITH_ZEROS = "####0.000000";
		/// <summary>START_ARROW</summary>
		[ComVisible(true)]
		public const string START_ARROW = "StartArrow";
		/// <summary>END_ARROW</summary>
		[ComVisible(true)]
		public const string END_ARROW = "EndArrow";
		/// <summary>XML_READING_TRADUCTIONKEY</summary>
		[ComVisible(true)]
		public const string XML_READING_TRADUCTIONKEY = "TraductionKey";

		/// <summary>PATH</summary>
		[ComVisible(true)]
		public const string PATH = "Path";
		/// <summary>RADIUS</summary>
		[ComVisible(true)]
		public const string RADIUS = "Radius";
	}
}
