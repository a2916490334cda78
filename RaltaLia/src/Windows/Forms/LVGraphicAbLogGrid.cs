/*
 * Draws a background grid with evenly spaced horizontal lines and a logarithmic horizontal axis.
 * The height is split into HorizontalDivisionNb bands and the width into VerticalDivisionNb major
 * divisions. Each major division gets VerticalSubDivisionNb - 1 lines spaced by a logarithm in
 * VerticalBase, after which a border is drawn and the base class draws. InvertX mirrors the
 * vertical lines so distances count from the right edge. Each pen use is locked, as are the
 * accessors that change the pens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Description résumée de LVGraphicLogGrid.
	/// </summary>
	internal class LVGraphicAbLogGrid : LVGraphicDrawable
	{
		/// <summary>
		/// Logarithm base for subdivision spacing; 10 unless set.
		/// </summary>
		private float mVerticalBase;
		private int   mHorizontalDivisionNb;
		private int   mVerticalDivisionNb;
		private int   mVerticalSubDivisionNb;
		private Pen   mBorderPen;
		private bool invertX = false;

		public LVGraphicAbLogGrid() : base()
		{
			mVerticalBase = 10;
			mBorderPen = new Pen(Color.Black, 1);
		}
		/// <summary>
		/// The border pen is disposed only here, when the object is finalized.
		/// </summary>
		~LVGraphicAbLogGrid()
		{
			mBorderPen.Dispose();
		}
		#region PROPERTIES OVERRIDE
		[ComVisible(true)]
		public int HorizontalDivisionNb
		{
			[ComVisible(true)]
			get {return mHorizontalDivisionNb;}
			[ComVisible(true)]
			set {mHorizontalDivisionNb = value;}
		}
		[ComVisible(true)]
		public int VerticalSubDivisionNb
		{
			[ComVisible(true)]
			get {return mVerticalSubDivisionNb;}
			[ComVisible(true)]
			set {mVerticalSubDivisionNb = value;}
		}

		[ComVisible(true)]
		public int VerticalDivisionNb
		{
			[ComVisible(true)]
			get {return mVerticalDivisionNb;}
			[ComVisible(true)]
			set {mVerticalDivisionNb = value;}
		}
		[ComVisible(true)]
		public System.Drawing.Drawing2D.DashStyle LinesStyle
		{
			[ComVisible(true)]
			get {lock(mPen){return mPen.DashStyle;}}
			[ComVisible(true)]
			set {lock(mPen){mPen.DashStyle = value;}}
		}
		[ComVisible(true)]
		public float VerticalBase
		{
			[ComVisible(true)]
			get {return mVerticalBase;}
			[ComVisible(true)]
			set {mVerticalBase = value;}
		}
		[ComVisible(true)]
		public Color BorderColor
		{
			[ComVisible(true)]
			get {lock (mBorderPen){return mBorderPen.Color;}}
			[ComVisible(true)]
			set {lock (mBorderPen){mBorderPen.Color = value;}}
		}
		[ComVisible(true)]
		public bool InvertX
		{
			[ComVisible(true)]
			get {return invertX;}
			[ComVisible(true)]
			set {invertX = value;}
		}
		#endregion
		#region METHODS OVERRIDE
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			// Pixel size of one band and one major division. The float cast keeps the fraction,
			// and coordinates are truncated to int only when drawn. Horizontal lines are placed
			// upward from the bottom edge.
			float lHorDivision = (float) WindowSize.Height/mHorizontalDivisionNb;
			float lVerDivision = (float) WindowSize.Width/VerticalDivisionNb;
			// Offset of a subdivision inside a major division: log_base(((base - 1) / sub) * i +
			// 1) * lVerDivision, which runs from 0 at i = 0 to a full division at i = sub.
			// Example: base 10, VerticalSubDivisionNb 9 and a 100 px division give log10(i + 1) *
			// 100, that is lines at 30, 47, 60 ... 95 px.
			float lSubDivisionStep;
			// *** Dessine les lignes horizontal de fond
			for (int i=1; i<mHorizontalDivisionNb; i++)
				lock (mPen)
					g.DrawLine(mPen, new Point(0, WindowSize.Height - (int)(lHorDivision * i)), new Point(WindowSize.Width, WindowSize.Height - (int)(lHorDivision * i)));

			// *** Dessine les verticales
			if (InvertX)
			{
				// Subdivisions of the first division, measured leftward from the right edge.
				for (int i=1; i< VerticalSubDivisionNb; i++)
				{
					lSubDivisionStep = (float)(Math.Log((((mVerticalBase-1) / VerticalSubDivisionNb) * i) + 1, mVerticalBase) * lVerDivision);
					lock (mPen)
						g.DrawLine(mPen, new Point((int)(WindowSize.Width - lSubDivisionStep), 0), new Point((int)(WindowSize.Width - lSubDivisionStep), WindowSize.Height));
				}

				// Major line i, then the subdivisions of the division starting there. The index
				// stops before VerticalDivisionNb, so the outer edges are left to the border.
				for (int i=1; i<VerticalDivisionNb; i++)
				{
					lock (mPen)
						g.DrawLine(mPen, new Point((int)(WindowSize.Width - (lVerDivision*i)), 0), new Point((int)(WindowSize.Width - (lVerDivision*i)), WindowSize.Height));

					for (int j=1; j<VerticalSubDivisionNb; j++)
					{
						lSubDivisionStep = (float)(Math.Log((((mVerticalBase-1) / VerticalSubDivisionNb) * j) + 1, mVerticalBase) * lVerDivision);
						lock (mPen)
						g.DrawLine(mPen, new Point((int)(WindowSize.Width - (lVerDivision*i + lSubDivisionStep)), 0), new Point((int)(WindowSize.Width - (lVerDivision*i +lSubDivisionStep)), WindowSize.Height));
					}
				}
			}
			else
			{
				// Subdivisions of the first division, whose left edge is drawn only by the border.
				for (int i=1; i<VerticalSubDivisionNb; i++)
				{
					// ** Cette ligne calcul la position de pixel pour la sous division
					lSubDivisionStep = (float)(Math.Log((((mVerticalBase-1) / VerticalSubDivisionNb) * i) + 1, mVerticalBase) * lVerDivision);
					lock (mPen)
						g.DrawLine(mPen, new Point((int)(lSubDivisionStep), 0), new Point((int)(lSubDivisionStep), WindowSize.Height));
				}

				// Same layout as the inverted branch, with x taken from the left edge.
				for (int i=1;i<VerticalDivisionNb; i++)
				{
					lock (mPen)
						g.DrawLine(mPen, new Point((int)(lVerDivision*i), 0), new Point((int)(lVerDivision*i), WindowSize.Height));

					for (int j=1; j<VerticalSubDivisionNb; j++)
					{
						lSubDivisionStep = (float)(Math.Log((((mVerticalBase-1) / VerticalSubDivisionNb) * j) + 1, mVerticalBase) * lVerDivision);
						lock (mPen)
							g.DrawLine(mPen, new Point((int)(lVerDivision*i + lSubDivisionStep), 0), new Point((int)(lVerDivision*i +lSubDivisionStep), WindowSize.Height));
					}
				}
			}
			// * Dessine le contour de fond
			lock (mBorderPen)
				g.DrawRectangle(mBorderPen, 0, 0, WindowSize.Width, WindowSize.Height);
			// The base drawing comes last, on top of the grid.
			base.Draw (g);
		}
		#endregion
	}
}
