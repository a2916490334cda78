/*
 * Draws a linear axis together with its major ticks, optional subdivision ticks and number labels.
 * The axis line sits at the window's midpoint, or at a position worked out from the perpendicular
 * axis's division count. Draw computes the number of divisions and the pixel width of one division
 * from mMin, mMax, mSpacing and the window size, and stores both in fields. It then calls the
 * helpers for the line, the ticks and the labels, in that order, for either the horizontal or the
 * vertical case. The line, tick and horizontal-label helpers each work out the axis position the
 * same way. Every draw call is made while holding a lock on mPen.
 */
namespace RaltaLia.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;

	/// <summary>
	///    <para>Cette classe "dessine" les axes horizontaux ou verticaux. L'axe est toujours positionn au centre de
	///       la fentre. Les divisions se font en nombre pair ou impair. Le aligne est identique au aligne normal.</para>
	/// </summary>
	internal class LVGraphicCenterLinAxis : LVGraphicLinAxis
	{
		/// <summary>
		///    <para>Constructeur : Initialise l'objet..</para>
		/// </summary>
		public LVGraphicCenterLinAxis()
		{
			// Ticks start in the Middle layout (1), and the tick at the central division is drawn.
			drawCentralDivision = true;
			ticksPosition = 1;
		}
		/// <summary>
		/// Number of divisions, (mMax - mMin) / mSpacing, set by Draw. It may be fractional; the
		/// division loops run while the index is below it.
		/// </summary>
		private float mDivisionNb;
		/// <summary>
		/// Pixel distance between major ticks, set by Draw from the window width or height.
		/// </summary>
		private float mDivisionWidth;
		/// <summary>
		/// Zero keeps the axis line at the window's midpoint. Otherwise this value is divided by
		/// mSpacing to give the number of divisions across the perpendicular extent, and
		/// mNoOtherDiv picks which of those divisions the line sits on.
		/// </summary>
		private int mDivInOtherAxis = 0;
		private int mNoOtherDiv;
		private bool drawCentralDivision;


		/// <summary>
		///    <para>Ajuste le &gt; l'axe perpendiculaire</para>
		/// </summary>
		[ComVisible(true)]
		public int DivInOtherAxis
		{
			[ComVisible(true)]
			get
			{
				return this.mDivInOtherAxis;
			}
			[ComVisible(true)]
			set
			{
				this.mDivInOtherAxis = value;
			}
		}


		/// <summary>
		///    <para>Ajuste le &gt; l'axe perpendiculaire</para>
		/// </summary>
		[ComVisible(true)]
		public int NoOtherDiv
		{
			[ComVisible(true)]
			get
			{
				return this.mNoOtherDiv;
			}
			[ComVisible(true)]
			set
			{
				this.mNoOtherDiv = value;
			}
		}
		/// <summary>
		/// Subdivisions per division. Values of 0 or 1 draw no minor ticks, and exactly 10 also
		/// adds a longer tick at half a division.
		/// </summary>
		private int mNbrSubDivision;


		/// <summary>
		///    <para>Ajuste le nombre de sous divisions.</para>
		/// </summary>
		[ComVisible(true)]
		public int NbrSubDivision
		{
			[ComVisible(true)]
			set
			{
				this.mNbrSubDivision = value;
			}
		}
		/// <summary>
		/// Holds the TicksPositionEnum value as an int. The drawing switches compare it with raw
		/// numbers: 0 Over, 1 Middle, 2 Under, 3 Left, 4 Right, 5 MiddleLong.
		/// </summary>
		private int ticksPosition;

		/// <summary>
		///    <para>Structure de position d'axe.</para>
		/// </summary>
		[ComVisible(true)]
		public enum TicksPositionEnum
		{
			/// <summary>
			///    <para>Dessine les axes par le dessus.</para>
			/// </summary>
			[ComVisible(true)]
			Over = 0,
			/// <summary>
			///    <para>Dessine les axes par le centre.</para>
			/// </summary>
			[ComVisible(true)]
			Middle = 1,
			/// <summary>
			///    <para>Dessine les axes par en dessous.</para>
			/// </summary>
			[ComVisible(true)]
			Under = 2,
			/// <summary>
			///    <para>Dessine les axes par la gauche.</para>
			/// </summary>
			[ComVisible(true)]
			Left = 3,
			/// <summary>
			///    <para>Dessine les axes par la droite.</para>
			/// </summary>
			[ComVisible(true)]
			Right = 4,
			/// <summary>
			///    <para>Dessine les axes par le centre en lignes doubles (plus longue).</para>
			/// </summary>
			[ComVisible(true)]
			MiddleLong = 5
		}

		/// <summary>
		///    <para>Ajuste la position des graduations.</para>
		/// </summary>
		[ComVisible(true)]
		public TicksPositionEnum TicksPosition
		{
			[ComVisible(true)]
			set
			{
				this.ticksPosition = (int)value;
			}
		}


		/// <summary>
		///    <para>Si true, dessine la ligne du 0.</para>
		/// </summary>
		[ComVisible(true)]
		public bool DrawCentralDivision
		{
			[ComVisible(true)]
			get
			{
				return this.drawCentralDivision;
			}
			[ComVisible(true)]
			set
			{
				this.drawCentralDivision = value;
			}
		}


		/// <summary>
		///    <para>Dessine l'axe, ses divisions et ses numros selon l'Orientation.</para>
		/// </summary>
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			// For example, mMin -10, mMax 10 and mSpacing 2 give 10 divisions, and on a
			// 400-pixel-wide window each division is 40 pixels. Both fields must be set here
			// because every helper below reads them.
			mDivisionNb = (mMax - mMin) / mSpacing;

			// Départ à tous 0, puis les divisions servent alors d'offset pour la position
			// de chaque lignes.

			switch (mOrientation)
			{
				case Orientation.North:
				case Orientation.South:
					mDivisionWidth = ((float)WindowSize.Width) / ((float)mDivisionNb);
					DrawHorizontalAxis(g);
					DrawHorizontalDivision(g);
					DrawHorizontalNumber(g);
					break;
				case Orientation.West:
				case Orientation.East:
					mDivisionWidth = ((float)WindowSize.Height) / ((float)mDivisionNb);
					DrawVerticalAxis(g);
					DrawVerticalDivision(g);
					DrawVerticalNumber(g);
					break;
			}
		}

		/// <summary>
		///    <para>Dessine l'tiquette horizontale de l'axe.</para>
		/// </summary>
		private void DrawHorizontalAxis(Graphics g)
		{
			int axisLineDataPos;

			// The offset is measured up from the bottom edge. For example, Height 200,
			// mDivInOtherAxis 10 and mSpacing 2 give 5 divisions of 40 pixels, so mNoOtherDiv 2
			// puts the line at 200 - 80 = 120 pixels from the top.
			if (this.mDivInOtherAxis == 0)
			{
				axisLineDataPos = (int)(WindowSize.Height / 2);
			}
			else
			{
				float axisDivision = this.mDivInOtherAxis / mSpacing;

				float divLenght = WindowSize.Height / axisDivision;
				axisLineDataPos = WindowSize.Height - (int)(divLenght * mNoOtherDiv);
			}

			lock (mPen)
			{
				g.DrawLine(mPen,
					new Point(mLocation.X, mLocation.Y + axisLineDataPos),
					new Point(WindowSize.Width + mLocation.X, mLocation.Y + axisLineDataPos));
			}
		}

		/// <summary>
		///    <para>Dessine l'tiquette verticale de l'axe.</para>
		/// </summary>
		private void DrawVerticalAxis(Graphics g)
		{
			int axisLineDataPos;

			if (this.mDivInOtherAxis == 0)
			{
				axisLineDataPos = (int)(WindowSize.Width / 2);
			}
			else
			{
				float axisDivision = this.mDivInOtherAxis / mSpacing;

				float divLenght = WindowSize.Width / axisDivision;
				axisLineDataPos = (int)(divLenght * mNoOtherDiv);
			}

			lock (mPen)
			{
				g.DrawLine(mPen,
					new Point(mLocation.X + axisLineDataPos, mLocation.Y),
					new Point(mLocation.X + axisLineDataPos, WindowSize.Height + mLocation.Y));
			}
		}

		/// <summary>
		///    <para>Dessine les divisions horizontales, incluant chaque ligne et la ligne centrale.</para>
		/// </summary>
		private void DrawHorizontalDivision(Graphics g)
		{
			int divLocation = 0;
			int axisLinePos;
			int minorLinePos1;
			int minorLinePos2;
			int longerLinePos1;
			int longerLinePos2;

			// Same axis position as in DrawHorizontalAxis; if the two differ, the ticks would not
			// sit on the drawn line.
			if (this.mDivInOtherAxis == 0)
			{
				axisLinePos = (int)(WindowSize.Height / 2);
			}
			else
			{
				float axisDivision = this.mDivInOtherAxis / mSpacing;

				float divLenght = WindowSize.Height / axisDivision;
				axisLinePos = WindowSize.Height - (int)(divLenght * mNoOtherDiv);
			}

			// Over (0) runs ticks upward from the axis, minor ones mLineLength long and major ones
			// twice that length. Under (2) mirrors this downward. Middle (1) centers both kinds on
			// the axis at the same length, and MiddleLong (5) centers them but doubles the major
			// ticks. Left, Right and any other value use the Middle layout.
			switch (this.ticksPosition)
			{
				case 0:
					longerLinePos1  = mLocation.Y + axisLinePos;
					minorLinePos1   = mLocation.Y + axisLinePos;
					minorLinePos2   = mLocation.Y + axisLinePos - mLineLength;
					longerLinePos2  = mLocation.Y + axisLinePos - 2 * mLineLength;					
					break;
				case 1:
					longerLinePos1  = mLocation.Y + axisLinePos - mLineLength;
					minorLinePos1   = mLocation.Y + axisLinePos - mLineLength;
					minorLinePos2   = mLocation.Y + axisLinePos + mLineLength;
					longerLinePos2  = mLocation.Y + axisLinePos + mLineLength;
					break;
				case 2:
					longerLinePos1  = mLocation.Y + axisLinePos;
					minorLinePos1   = mLocation.Y + axisLinePos;
					minorLinePos2   = mLocation.Y + axisLinePos + mLineLength;
					longerLinePos2  = mLocation.Y + axisLinePos + 2 * mLineLength;
					break;
				case 5:
					longerLinePos1  = mLocation.Y + axisLinePos - 2 * mLineLength;				
					minorLinePos1   = mLocation.Y + axisLinePos - mLineLength;
					minorLinePos2   = mLocation.Y + axisLinePos + mLineLength;
					longerLinePos2  = mLocation.Y + axisLinePos + 2 * mLineLength;
					break;
				default:
					longerLinePos1  = mLocation.Y + axisLinePos - mLineLength;
					minorLinePos1   = mLocation.Y + axisLinePos - mLineLength;
					minorLinePos2   = mLocation.Y + axisLinePos + mLineLength;
					longerLinePos2  = mLocation.Y + axisLinePos + mLineLength;
					break;
			}

			// Index of the division at the middle of the range, which is skipped when
			// drawCentralDivision is false. With the range -10..10 and spacing 2 this is 5, the
			// tick at 200 pixels where the value 0 lies. Math.Round rounds halves to even, so 2.5
			// gives 2.
			divLocation = (int)(System.Math.Round((double)((mMax - mMin) / (mSpacing * 2f))));

			// Major ticks start at the left edge; the tick at the right edge is drawn after the
			// loop.
			for (int i = 0; i < mDivisionNb; i++)
			{
				int position = (int)(mDivisionWidth * i);

				if (drawCentralDivision || i != divLocation)
				{
					lock (mPen)
					{
						g.DrawLine(mPen,
							new Point(mLocation.X + position, longerLinePos1),
							new Point(mLocation.X + position, longerLinePos2));
					}
				}

				// On dessine les sous divisions
				for (int j = 1; j < mNbrSubDivision; j++)
				{
					// Minor tick j lies j/n of a division past the major tick, so n subdivisions
					// need n - 1 ticks, for j from 1 to n - 1.
					int position2 = position + (int)(mDivisionWidth / mNbrSubDivision * j);

					lock (mPen)
					{
						g.DrawLine(mPen,
							new Point(mLocation.X + position2, minorLinePos1),
							new Point(mLocation.X + position2, minorLinePos2));
					}
				}

				// With ten subdivisions, the fifth minor tick is drawn again, longer, ending
				// halfway between the minor and major tick ends. For Over with mLineLength 4 it
				// reaches 6 pixels above the axis. Under Middle both ends are the same, so it
				// matches the minor length.
				if (mNbrSubDivision == 10)
				{
					int position2 = position + (int)(mDivisionWidth / mNbrSubDivision * 5f);

					lock (mPen)
					{
						g.DrawLine(mPen,
							new Point(mLocation.X + position2, minorLinePos1),
							new Point(mLocation.X + position2, (minorLinePos2 + longerLinePos2)/2));
					}
				}
			}
			// Closes the axis with a major tick at the right edge, which the loop never reaches
			// when the division count is a whole number.
			lock (mPen)
			{
				g.DrawLine(mPen,
					new Point(WindowSize.Width + mLocation.X, longerLinePos1),
					new Point(WindowSize.Width + mLocation.X, longerLinePos2));
			}
		}

		/// <summary>
		///    <para>Dessine les divisions verticales, incluant chaque ligne et la ligne centrale.</para>
		/// </summary>
		private void DrawVerticalDivision(Graphics g)
		{
			int axisLinePos;

			// Same axis position as in DrawVerticalAxis, measured from the left edge.
			if (this.mDivInOtherAxis == 0)
			{
				axisLinePos = (int)(WindowSize.Width / 2);
			}
			else
			{
				float axisDivision = this.mDivInOtherAxis / mSpacing;

				float divLenght = WindowSize.Width / axisDivision;
				axisLinePos = (int)(divLenght * mNoOtherDiv);
			}

			int minorLineStart;
			int minorLineEnd;
			int axisStart;
			int axisEnd ;

			// Left (3) and Right (4) both give ticks running rightward from the axis, minor ones
			// mLineLength long and major ones twice that. Middle and MiddleLong behave as in the
			// horizontal case, and Over, Under and any other value use the Middle layout.
			switch (this.ticksPosition)
			{
				case 3:
					axisStart   = mLocation.X + axisLinePos;
					minorLineStart   = mLocation.X + axisLinePos;
					minorLineEnd   = mLocation.X + axisLinePos + mLineLength;
					axisEnd   = mLocation.X + axisLinePos + 2 * mLineLength;
					break;
				case 1:
					axisStart   = mLocation.X + axisLinePos - mLineLength;
					minorLineStart   = mLocation.X + axisLinePos - mLineLength;
					minorLineEnd   = mLocation.X + axisLinePos + mLineLength;
					axisEnd   = mLocation.X + axisLinePos + mLineLength;
					break;
				case 4:
					axisStart   = mLocation.X + axisLinePos;
					minorLineStart   = mLocation.X + axisLinePos;
					// Under Right both the minor tick and the major tick run right from the axis.
					minorLineEnd   = mLocation.X + axisLinePos + mLineLength;
					axisEnd   = mLocation.X + axisLinePos + 2 * mLineLength;
					break;
				case 5:
					axisStart   = mLocation.X + axisLinePos - 2 * mLineLength;
					minorLineStart   = mLocation.X + axisLinePos - mLineLength;
					minorLineEnd   = mLocation.X + axisLinePos + mLineLength;
					axisEnd   = mLocation.X + axisLinePos + 2 * mLineLength;
					break;
				default:
					axisStart   = mLocation.X + axisLinePos - mLineLength;
					minorLineStart   = mLocation.X + axisLinePos - mLineLength;
					minorLineEnd   = mLocation.X + axisLinePos + mLineLength;
					axisEnd   = mLocation.X + axisLinePos + mLineLength;
					break;
			}

			int divLocation = (int)(System.Math.Round((double)((mMax - mMin) / (mSpacing * 2f))));

			for (int i = 0; i < mDivisionNb; i++)
			{
				// Positions count up from the bottom edge, because y is taken as Height -
				// position. The first division therefore sits at the bottom, and the closing tick
				// after the loop sits at the top.
				int position = (int)(mDivisionWidth * i);

				if (drawCentralDivision || i != divLocation)
				{
					lock (mPen)
					{
						g.DrawLine(mPen,
							new Point(axisStart                , WindowSize.Height - position + mLocation.Y),
							new Point(axisEnd, WindowSize.Height - position + mLocation.Y));
					}
				}

				// On dessine les sous divisions
				for (int j = 1; j < mNbrSubDivision; j++)
				{
					int position2 = position + (int)(mDivisionWidth / mNbrSubDivision * j);

					lock (mPen)
					{
						g.DrawLine(mPen,
							new Point(minorLineStart, WindowSize.Height - position2 + mLocation.Y),
							new Point(minorLineEnd, WindowSize.Height - position2 + mLocation.Y));
					}
				}

				if (mNbrSubDivision == 10)
				{
					// Half-division tick as in the horizontal case, running from minorLineStart to
					// the midpoint between the minor and major ends.
					int position2 = position + (int)(mDivisionWidth / mNbrSubDivision * 5);

					lock (mPen)
					{
						g.DrawLine(mPen,
							new Point(minorLineStart, WindowSize.Height - position2 + mLocation.Y),
							new Point((minorLineEnd + axisEnd) / 2, WindowSize.Height - position2 + mLocation.Y));
					}
				}
			}

			lock (mPen)
			{
				g.DrawLine(mPen,
					new Point(axisStart, mLocation.Y),
					new Point(axisEnd, mLocation.Y));
			}
		}

		/// <summary>
		///    <para>Dessine les numros horizontaux.</para>
		/// </summary>
		private void DrawHorizontalNumber(Graphics g)
		{
			int axisPosition;

			// Same axis position as the line and tick helpers use, so the labels follow the line.
			if (this.mDivInOtherAxis == 0)
			{
				axisPosition = (int)(WindowSize.Height / 2);
			}
			else
			{
				float axisDivision = this.mDivInOtherAxis / mSpacing;

				float divLenght = WindowSize.Height / axisDivision;
				axisPosition = WindowSize.Height - (int)(divLenght * mNoOtherDiv);
			}
			// Height of a single digit, used only by Under to lift the labels above the axis.
			SizeF dim = g.MeasureString("0", mFont);

			int textLocation;

			// Over puts the top of the text on the axis line, below the upward ticks. Middle and
			// any other value put it 2 pixels past the lower tick ends. Under lifts the text so it
			// ends 1 pixel below the axis line, above the downward ticks.
			switch (this.ticksPosition)
			{
				case 0:
					textLocation = mLocation.Y + axisPosition;
					break;
				case 1:
					textLocation = mLocation.Y + axisPosition + mLineLength + 2;
					break;
				case 2:
					textLocation = mLocation.Y + axisPosition - (int)(dim.Height) + 1;
					break;
				default:
					textLocation = mLocation.Y + axisPosition + mLineLength + 2;
					break;
			}

			for (int i = 0; i < mDivisionNb; i++)
			{
				// Label value for division i; with mMin -10 and spacing 2, i = 3 shows -4.
				float temp = (float)(i * mSpacing + mMin);
				string str = temp.ToString(mFormat);
				SizeF size = g.MeasureString(str, mFont);

				// The first label starts at its tick instead of being centered on it, which keeps
				// it inside the left edge. The other labels are centered on their ticks.
				if (i == 0)
				{
					if (mShowFirstNumber)
					{
						lock (mPen)
						{
							g.DrawString(str, mFont,
								mTextPen.Brush, (float)mDivisionWidth * i + mLocation.X, (float)textLocation);
						}
					}
				}
				else
				{
					if (mShowNumbers)
					{
						lock (mPen)
						{
							g.DrawString(str, mFont, mTextPen.Brush, (float)mDivisionWidth * i - size.Width / 2.0f + mLocation.X,
								(float)textLocation);
						}
					}
				}
			}

			SizeF sizeMax = new SizeF(0, 0);
			if (mShowLastNumber)
			{
				// mMax is drawn right-aligned to the right edge, because the loop stops before the
				// final tick.
				string str = ((double)mMax).ToString(mFormat);
				sizeMax = g.MeasureString(str, mFont);
				lock (mPen)
				{
					g.DrawString(str, mFont, mTextPen.Brush, WindowSize.Width - sizeMax.Width + mLocation.X
						, (float)textLocation);
				}
			}

			// The units are also right-aligned to the right edge, on the same row as the labels.
			if (mUnitsEnabled)
			{
				SizeF dimUnits = g.MeasureString(mUnits, mFont);
				lock (mPen)
				{
					g.DrawString(mUnits, mFont, mTextPen.Brush, WindowSize.Width - dimUnits.Width + mLocation.X
						, (float)textLocation);

				}
			}
		}

		/// <summary>
		///    <para>Dessine les numros verticaux.</para>
		/// </summary>
		private void DrawVerticalNumber(Graphics g)
		{
			// Labels go to the right of the window's horizontal center, mLineLength + 2 pixels
			// out, whatever the values of mDivInOtherAxis or the tick position.
			for (int i = 0; i < mDivisionNb; i++)
			{
				float temp = (float)(i * mSpacing + mMin);
				string str = temp.ToString(mFormat);
				SizeF size = g.MeasureString(str, mFont);

				if (i == 0)
				{
					// The first label is lifted by its full height so that it ends at its tick on
					// the bottom edge; the other labels are centered vertically on their ticks.
					if (mShowFirstNumber)
					{
						lock (mPen)
						{
							g.DrawString(str, mFont,
								mTextPen.Brush, (float)(mLineLength + 2 + mLocation.X) + WindowSize.Width / 2.0f,
								WindowSize.Height - (float)mDivisionWidth * i - (float)size.Height + mLocation.Y);
						}
					}
				}
				else
				{
					if (mShowNumbers)
					{
						lock (mPen)
						{
							g.DrawString(str, mFont, mTextPen.Brush,
								(float)(mLineLength + 2 + mLocation.X) + WindowSize.Width / 2.0f, (float)(WindowSize.Height - (float)mDivisionWidth * i - size.Height / 2.0f + mLocation.Y));
						}
					}
				}
			}

			SizeF sizeMax = new SizeF(0, 0);
			if (mShowLastNumber)
			{
				// The mMax label sits at the top edge, 2 pixels further right than the other
				// labels.
				string str = ((float)mMax).ToString(mFormat);
				sizeMax = g.MeasureString(str, mFont);

				lock (mPen)
				{
					g.DrawString(str, mFont, mTextPen.Brush,
						(int)(mLineLength + 2 + mLocation.X) + (int)(WindowSize.Width / 2.0f) + 2, (float)mLocation.Y);
				}
			}

			// The units follow the mMax label on the same row, offset by its measured width, which
			// stays zero when the mMax label is hidden.
			if (mUnitsEnabled)
			{
				SizeF dimUnits = g.MeasureString(mUnits, mFont);
				dimUnits.Width += sizeMax.Width;

				lock (mPen)
				{
					g.DrawString(mUnits, mFont, mTextPen.Brush,
						(int)(WindowSize.Width / 2.0f) + mLocation.X + mLineLength + 2 + sizeMax.Width, (float)mLocation.Y);
				}
			}
		}
	}
}
