/*
 * Draws a filled cursor marker, either a pentagon or a triangle, whose tip sits at a point given
 * by a position on one linear axis and a position on a second axis, and hit-tests mouse
 * coordinates against the same shape. Draw and IsTargeted both call GetPoints to turn the two axis
 * positions, the span and the length into five image points, so the drawn shape and the clickable
 * area stay in step. The properties only store values, and nothing is recomputed until the next
 * Draw or IsTargeted call. Both axes must be set before either call, because GetPoints reads their
 * Orientation and conversion without a null check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	internal class LVGraphicLinTriangleCursor : LVGraphicTriangleCursor
	{
		#region Enums
		[ComVisible(true)]		
		public enum form
		{ 
			[ComVisibleAttribute(true)] Triangle,
			[ComVisible(true)]Pentagone 
		};
		#endregion

		#region Properties
		[ComVisible(true)]
		public LVGraphicLinAxis MoveabledAxis
		{
			[ComVisible(true)]
			get { return this.moveabledAxis; }
			[ComVisible(true)]
			set { this.moveabledAxis = value; }
		}

		[ComVisible(true)]
		public LVGraphicLinAxis LockedAxis
		{
			[ComVisible(true)]
			get { return this.lockedAxis; }
			[ComVisible(true)]
			set { this.lockedAxis = value; }
		}

		
		[ComVisible(true)]
		public float MoveabledPos
		{
			[ComVisible(true)]
			get { return this.moveabledPos; }
			[ComVisible(true)]
			set { this.moveabledPos = value; }
		}

		[ComVisible(true)]
		public float LockedPos
		{
			[ComVisible(true)]
			get { return this.lockedPos; }
			[ComVisible(true)]
			set { this.lockedPos = value; }
		}

		[ComVisible(true)]
		public float Span
		{
			[ComVisible(true)]
			get { return this.cursorSpan * 2.0f; }
			[ComVisible(true)]
			set { this.cursorSpan = value / 2.0f; }
		}

		[ComVisible(true)]
		public bool Inverted
		{
 		    [ComVisible(true)]
			set { inverted = value; }
		}

		[ComVisible(true)]
		public string Text
		{
			[ComVisible(true)]
			set { text = value; }
		}

		[ComVisible(true)]
		public Color TextColor
		{
			[ComVisible(true)]
			set { lock( this.textBrush ) ((SolidBrush)this.textBrush).Color = value;}
		}

		[ComVisible(true)]
		public bool AxisRef
		{
			[ComVisible(true)]
			set { axisRef = value; }
		}
		#endregion

		#region "constructor/destructor"
		/// <summary>
		/// aSpan is stored unchanged as cursorSpan, whereas the Span setter halves its value, so
		/// Span reads back as 2 * aSpan. The cursor starts as a pentagon measured in axis units,
		/// extending from its tip toward larger locked-axis values.
		/// </summary>
		public LVGraphicLinTriangleCursor(float aLength, float aSpan) 
		{
			design = form.Pentagone;
			text = "";
			axisRef =  true;
			cursorLength = aLength;
			cursorSpan = aSpan;
			inverted = false;
			textBrush = new SolidBrush( Color.Black );			
		}
		#endregion

		#region Public function
		[ComVisible(true)]
		public bool IsTargeted(int x, int y)
		{
			bool ret = true;
			Point point = new Point(x, y);

			Point p0 = new Point(0, 0);   
			Point p1 = new Point(0, 0);   
			Point p2 = new Point(0, 0);   
			Point p3 = new Point(0, 0);  
			Point p4 = new Point(0, 0);   

			GetPoints( ref p0, ref p1, ref p2, ref p3, ref p4 );

			// Each SameSide call pairs one edge of the outline that Draw fills with a vertex not
			// on that edge; the results are ANDed, so one failing edge makes the point a miss.
			if ( design == form.Pentagone )
			{
				ret &= SameSide(point, p2, p0, p3);
				ret &= SameSide(point, p4, p3, p1);
				ret &= SameSide(point, p0, p1, p2);
				ret &= SameSide(point, p3, p2, p4);
				ret &= SameSide(point, p1, p4, p0);
			}
			else
			{
				ret &= SameSide(point, p0, p1, p2); 
				ret &= SameSide(point, p1, p0, p2); 
				ret &= SameSide(point, p2, p0, p1); 
			}

			return ret;
		}

		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			Point p0 = new Point(0, 0);   
			Point p1 = new Point(0, 0);   
			Point p2 = new Point(0, 0);   
			Point p3 = new Point(0, 0);  
			Point p4 = new Point(0, 0);   

			GetPoints( ref p0, ref p1, ref p2, ref p3, ref p4 );

			if ( design == form.Pentagone )
			{
				lock(mPen)
					g.FillPolygon(mPen.Brush, new Point[]  { p0, p3, p1, p2, p4});
			}
			else
			{
				lock(mPen)
					g.FillPolygon(mPen.Brush, new Point[]  { p0, p1, p2});
			}

			Font f = new Font(FontFamily.GenericSansSerif, 8.0F);
			// The label anchor is the integer mean of the four corners other than the tip, shifted
			// 6 pixels left and up; for p1=(40,10), p2=(40,30), p3=(22,10), p4=(22,30) it is
			// (31-6, 20-6) = (25,14).
			int textPointx = (p1.X + p2.X + p3.X + p4.X) / 4 - 6 ;
			int textPointy = (p1.Y + p2.Y + p3.Y + p4.Y) / 4 - 6 ;
			lock(textBrush)
				g.DrawString(text, f, textBrush, textPointx, textPointy);

			// The base class draws after the fill and the label, so its output appears on top of
			// both.
			base.Draw(g);
		}
		#endregion

		#region Private function
		/// <summary>
		/// p0 is the tip at (moveabledPos, lockedPos). p1 and p2 are the far corners at
		/// cursorLength from the tip, and p3 and p4 are the shoulders at 0.3 * cursorLength; p1 and
		/// p3 sit on the minus-span side, p2 and p4 on the plus-span side. An East or West movable
		/// axis puts its coordinate on image Y and the locked axis on X, and any other orientation
		/// swaps them.
		/// </summary>
		private void GetPoints(ref Point p0, ref Point p1, ref Point p2, ref Point p3, ref Point p4)
		{
			if ( axisRef )
			{
				if ((moveabledAxis.Orientation == RaltaLia.Windows.Forms.Orientation.East) ||
					(moveabledAxis.Orientation == RaltaLia.Windows.Forms.Orientation.West))
				{
					p0.Y = moveabledAxis.GetImgDataFromAxisData( moveabledPos );

					p3.Y = moveabledAxis.GetImgDataFromAxisData( moveabledPos - cursorSpan );
					p1.Y = moveabledAxis.GetImgDataFromAxisData( moveabledPos - cursorSpan );
	
					p2.Y = moveabledAxis.GetImgDataFromAxisData( moveabledPos + cursorSpan );
					p4.Y = moveabledAxis.GetImgDataFromAxisData( moveabledPos + cursorSpan );

					p0.X = lockedAxis.GetImgDataFromAxisData( lockedPos );

					// Inverted makes the shape extend toward smaller locked-axis values instead.
					if ( inverted )
					{
						p3.X = lockedAxis.GetImgDataFromAxisData( lockedPos - 0.3f * cursorLength );
						p1.X = lockedAxis.GetImgDataFromAxisData( lockedPos - cursorLength );
	
						p2.X = lockedAxis.GetImgDataFromAxisData( lockedPos - cursorLength );
						p4.X = lockedAxis.GetImgDataFromAxisData( lockedPos - 0.3f * cursorLength );
					}
					else
					{
						p3.X = lockedAxis.GetImgDataFromAxisData( lockedPos + 0.3f * cursorLength );
						p1.X = lockedAxis.GetImgDataFromAxisData( lockedPos + cursorLength );
	
						p2.X = lockedAxis.GetImgDataFromAxisData( lockedPos + cursorLength );
						p4.X = lockedAxis.GetImgDataFromAxisData( lockedPos + 0.3f * cursorLength );
					}

				}
				else
				{
					p0.X = moveabledAxis.GetImgDataFromAxisData( moveabledPos );

					p3.X = moveabledAxis.GetImgDataFromAxisData( moveabledPos - cursorSpan );
					p1.X = moveabledAxis.GetImgDataFromAxisData( moveabledPos - cursorSpan );
	
					p2.X = moveabledAxis.GetImgDataFromAxisData( moveabledPos + cursorSpan );
					p4.X = moveabledAxis.GetImgDataFromAxisData( moveabledPos + cursorSpan );

					p0.Y = lockedAxis.GetImgDataFromAxisData( lockedPos );

					if ( inverted )
					{
						p3.Y = lockedAxis.GetImgDataFromAxisData( lockedPos - 0.3f * cursorLength );
						p1.Y = lockedAxis.GetImgDataFromAxisData( lockedPos - cursorLength );
	
						p2.Y = lockedAxis.GetImgDataFromAxisData( lockedPos - cursorLength );
						p4.Y = lockedAxis.GetImgDataFromAxisData( lockedPos - 0.3f * cursorLength );
					}
					else
					{
						p3.Y = lockedAxis.GetImgDataFromAxisData( lockedPos + 0.3f * cursorLength );
						p1.Y = lockedAxis.GetImgDataFromAxisData( lockedPos + cursorLength );
	
						p2.Y = lockedAxis.GetImgDataFromAxisData( lockedPos + cursorLength );
						p4.Y = lockedAxis.GetImgDataFromAxisData( lockedPos + 0.3f * cursorLength );
					}
				}
			}
			else
			{
				if ((moveabledAxis.Orientation == RaltaLia.Windows.Forms.Orientation.East) ||
					(moveabledAxis.Orientation == RaltaLia.Windows.Forms.Orientation.West))
				{
					p0.Y = moveabledAxis.GetImgDataFromAxisData( moveabledPos );

					// Here the offsets are added after conversion and truncated to int, so the
					// shape keeps a fixed pixel size whatever the axis scale.
					p3.Y = (int)( p0.Y - cursorSpan );
					p1.Y = (int)( p0.Y - cursorSpan );
	
					p2.Y = (int)( p0.Y + cursorSpan );
					p4.Y = (int)( p0.Y + cursorSpan );

					p0.X = lockedAxis.GetImgDataFromAxisData( lockedPos );

					if ( inverted )
					{
						p3.X = (int)( p0.X - 0.3f * cursorLength );
						p1.X = (int)( p0.X - cursorLength );
	
						p2.X = (int)( p0.X - cursorLength );
						p4.X = (int)( p0.X - 0.3f * cursorLength );
					}
					else
					{
						p3.X = (int)( p0.X + 0.3f * cursorLength );
						p1.X = (int)( p0.X + cursorLength );
	
						p2.X = (int)( p0.X + cursorLength );
						p4.X = (int)( p0.X +  0.3f * cursorLength );
					}
				}
				else
				{
					p0.X = moveabledAxis.GetImgDataFromAxisData( moveabledPos );

					p3.X = (int)( p0.X - cursorSpan );
					p1.X = (int)( p0.X - cursorSpan );
	
					p2.X = (int)( p0.X + cursorSpan );
					p4.X = (int)( p0.X + cursorSpan );

					p0.Y = lockedAxis.GetImgDataFromAxisData( lockedPos );

					// Unlike the other three branches, the signs here are reversed: without
					// inversion the shape extends toward smaller image Y, which in GDI+
					// coordinates is up the screen.
					if ( inverted )
					{
						p3.Y = (int)( p0.Y + 0.3f * cursorLength );
						p1.Y = (int)( p0.Y + cursorLength );
	
						p2.Y = (int)( p0.Y + cursorLength );
						p4.Y = (int)( p0.Y + 0.3f * cursorLength );
					}
					else
					{
						p3.Y = (int)( p0.Y - 0.3f * cursorLength );
						p1.Y = (int)( p0.Y - cursorLength );
	
						p2.Y = (int)( p0.Y - cursorLength );
						p4.Y = (int)( p0.Y - 0.3f * cursorLength );
					}
				}

			}
		}
		
		#endregion

		#region Protected variables
		protected Brush textBrush;
		protected form design;
		protected LVGraphicLinAxis moveabledAxis;
		protected LVGraphicLinAxis lockedAxis;
		protected float moveabledPos;
		protected float lockedPos;
		protected string text;
		protected bool axisRef;
		protected bool inverted;
		#endregion

		~LVGraphicLinTriangleCursor()
        {
            // Releases the brush the constructor created; this runs only on finalization, so the
            // brush lives until the garbage collector collects the cursor.
            textBrush.Dispose();
        }
	}
}
