/*
 * Serves as the abstract base for a chart axis: it holds the scale range, number-formatting
 * options, title text, fonts, text color and location, and draws the title along one edge of the
 * window. Draw places the title by Orientation, rotating the surface for west and east and
 * restoring it before calling the base drawable. Subclasses supply the mapping between pixel
 * coordinates and axis values, which the histogram and grid drawers use to place bars and lines.
 * Every use of the text pen is locked on the pen itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace RaltaLia.Windows.Forms
{
	[
	ComVisible(false),
	ClassInterface(ClassInterfaceType.None)
	]

	internal abstract class LVGraphicAxis : LVGraphicDrawable
	{
		// protected data members
		protected string mName;
		protected float mMax;
		protected float mMin;
		protected string mHeader;
		protected bool mUseHeader;
		protected Orientation mOrientation;
		protected float mSpacing;
		protected Font mFont;
		protected Font mTitleFont;
		protected int mLineLength;
		protected Point mLocation;
		protected Pen mTextPen;
		
		/// <summary>
		/// Sets the defaults: an empty title, so Draw skips it; numbers shown, with the first
		/// number in the standard format; Arial 9 for scale text and Arial 14 for the title; and a
		/// black one-pixel text pen.
		/// </summary>
		public LVGraphicAxis()
		{
			mText = "";
			// Format "0" renders scale numbers as whole numbers, e.g. 12.6 becomes "13".
			mFormat= "0";
			mShowFirstNumber = true;
			mFirstNumberFormat = "";
			mFirstNumberUsingStandardFormat = true;
			mUnits = "";
			mShowNumbers = true;
			mFont = new Font("Arial",9);
			mTitleFont = new Font("Arial", 14);
			mLocation = new Point(0,0);
			mTextPen = new Pen(Color.Black,1);
		}

		protected string mText;
		protected string mFormat;
		protected bool mShowLastNumber;
		protected bool mShowFirstNumber;
		private   string mFirstNumberFormat;
		private   bool  mFirstNumberUsingStandardFormat;
		protected string mUnits;
		protected	bool mShowNumbers;
		protected bool mUnitsEnabled;
		protected bool invert = false;
		/// <summary>
		/// Extra shift added to the title's position in Draw for every orientation.
		/// </summary>
		protected int textOffset = 0;
		

		//Destructor
		~LVGraphicAxis()
		{
			// destroy pen
			mTextPen.Dispose(); 
		}

		// public properties
		[ComVisible(true)] public Color TextColor {
			get
			{
				Color textClr;
				// Locking on the pen serializes color changes with Draw, which also locks the pen
				// while taking its brush.
				lock(mTextPen)
				{
					textClr = mTextPen.Color;
				}
				return textClr;
			}
			set
			{
				lock(mTextPen)
				{
					mTextPen.Color = value;
				}
			}
		}
		[ComVisible(true)] public bool ShowLastNumber
		{
			get
			{
				return mShowLastNumber;
			}
			set
			{
				mShowLastNumber = value;
			}
		}

		[ComVisible(true)] public bool ShowFirstNumber
		{
			get
			{
				return mShowFirstNumber;
			}
			set
			{
				mShowFirstNumber = value;
			}
		}
		[ComVisible(true)] public float TitleFontSize
		{
			get
			{
				return mTitleFont.Size;
			}
			set
			{
				// Replaces the whole title font with a generic serif face of the given size, so an
				// Arial or other face set earlier is lost.
				mTitleFont = new Font(FontFamily.GenericSerif, value);
			}
		}
		[ComVisible(false)] public Font TitleFont
		{
			set
			{
				mTitleFont = value;
			}
		}
		[ComVisible(false)] public Font ScaleFont
		{
			set
			{
				mFont = value;
			}
		}
		[ComVisible(true)] public float ScaleFontSize
		{
			get
			{
				return mFont.Size;
			}
			set
			{
				// As with TitleFontSize, the scale font becomes generic serif at the new size.
				mFont = new Font(FontFamily.GenericSerif, value);
			}
		}
		[ComVisible(true)] public Point Location
		{
			get
			{
				return mLocation;
			}
			set
			{
				mLocation = value;
			}
		}

		[ComVisible(true)] public float Max
		{
			get
			{
				return mMax;
			}
			set 
			{
				mMax = value;
			}
		}
		[ComVisible(true)] public float Min
		{
			get 
			{
				return mMin;
			}
			set 
			{
				mMin = value;
			}
		}

		[ComVisible(true)] public string Header
		{
			get
			{
				return mHeader;
			}
			set
			{
				mHeader = value;
			}
		}
		[ComVisible(true)] public bool UseHeader
		{
			get
			{
				return mUseHeader;
			}
			set
			{
				mUseHeader = value;
			}
		}

		[ComVisible(true)] public float Spacing
		{
			get 
			{
				return mSpacing;
			}
			set 
			{
				mSpacing = value;
			}
		}

		[ComVisible(true)] public string Name
		{
			get 
			{
				return mName;
			}
			set 
			{
				mName = value;
			}
		}

		[ComVisible(true)] public Orientation Orientation
		{
			get
			{
				return mOrientation;
			}
			set
			{
				mOrientation = value;
			}
		}

		[ComVisible(true)] public string Text
		{
			get 
			{
				return mText;
			}
			set 
			{
				mText = value;
			}
		}
		[ComVisible(true)] public string ScaleFormat
		{
			get 
			{
				return mFormat;
			}
			set 
			{
				mFormat = value;
			}
		}
		[ComVisible(true)] public string Units
		{
			get
			{
				return mUnits;
			}
			set
			{
				mUnits = value;
			}
		}

		[ComVisible(true)] public bool ShowUnits
		{
			get
			{
				return mUnitsEnabled;
			}
			set
			{
				mUnitsEnabled = value;
			}
		}
		[ComVisible(true)] public bool ShowNumbers
		{
			get
			{
				return mShowNumbers;
			}
			set
			{
				mShowNumbers = value;
			}
		}

		[ComVisible(true)] public bool Invert
		{
			get
			{
				return invert;
			}
			set
			{
				invert = value;
			}
		}

		protected string FirstNumberFormat
		{
			get
			{
				return mFirstNumberFormat;
			}
			set
			{
				mFirstNumberFormat = value;
			}
		}

		protected bool FirstNumberUsingStandardFormat
		{
			get
			{
				return mFirstNumberUsingStandardFormat;
			}
			set
			{
				mFirstNumberUsingStandardFormat = value;
			}
		}

		[ComVisible(true)] public int TextOffset
		{
			get
			{
				return textOffset;
			}
			set
			{
				textOffset = value;
			}
		}
		
		#region Events

		[method: ComVisible(true)] public event EventHandler OutOfBoundPoint;

		#endregion
		
		// public methods

		[ComVisible(true)] public override void Draw(Graphics g)
		{
			SizeF NameSize = g.MeasureString(mText, mTitleFont);
			// An empty title draws nothing here, but the base drawable is still drawn.
			if( mText != "" )	// if there is a header to draw
			{
				switch (mOrientation)
				{
					case Orientation.North : // orientation is north
					{
						lock(mTextPen)
						{
							// Centers the title horizontally: half the window width minus half the
							// text width, shifted by the visible window's X. For example, width
							// 400 and text 80 wide give x 160 plus that shift.
							g.DrawString( mText, mTitleFont, mTextPen.Brush, WindowSize.Width / 2 - NameSize.Width / 2 + VisibleWindowLocation.X, textOffset);
						}
						break;
					}  
					case Orientation.South : // orientation is south
					{
						lock(mTextPen)
						{
							// Places the text at the bottom edge, with its top one text height
							// above the window height.
							g.DrawString( mText, mTitleFont, mTextPen.Brush, WindowSize.Width / 2 - NameSize.Width / 2 + VisibleWindowLocation.X, WindowSize.Height - NameSize.Height  + VisibleWindowLocation.Y + textOffset );
						}
						break;
					}
					case Orientation.West : // orientation is west
					{
						// Rotating by 270 degrees makes the text read bottom to top. The
						// translation that follows applies in the rotated frame and centers the
						// text along the window height.
						g.RotateTransform(270);
						g.TranslateTransform(- WindowSize.Height / 2 - NameSize.Width / 2, textOffset);
						lock(mTextPen)
						{
							g.DrawString( mText, mTitleFont, mTextPen.Brush, 0, 0 );
						}
						// Undoing the translation and then the rotation, the reverse of the setup,
						// restores the original transform so that base.Draw is not rotated.
						g.TranslateTransform(WindowSize.Height / 2 + NameSize.Width / 2, -textOffset);
						g.RotateTransform(-270);
						break;
					}
					case Orientation.East: // orientation is east
					{
						// Rotating by 90 degrees makes the text read top to bottom. The
						// translation, in the rotated frame, centers the text along the height and
						// moves it toward the east edge by the window width less one text height.
						g.RotateTransform(90);
						g.TranslateTransform(WindowSize.Height / 2 - NameSize.Width / 2, NameSize.Height - WindowSize.Width + textOffset);
						lock(mTextPen)
						{
							g.DrawString( mText, mTitleFont, mTextPen.Brush, 0, 0);
						}
						// Reverses the translation and rotation in the opposite order, so later
						// drawing uses the unrotated transform.
						g.TranslateTransform(- WindowSize.Height / 2 + NameSize.Width / 2, -NameSize.Height + WindowSize.Width - textOffset);
						g.RotateTransform(-90);
						break;
					}
				}
			}

			base.Draw (g);
		}

		[ComVisible(true)] public void SetFirstNumberFormat(string format)
		{
			mFirstNumberFormat = format;
			mFirstNumberUsingStandardFormat = false;
		}

		/// <summary>
		/// Turns the standard first-number format back on and leaves the stored custom format in
		/// place.
		/// </summary>
		[ComVisible(true)] public void ResetFirstNumberFormat(string format)
		{
			mFirstNumberUsingStandardFormat = true;
		}

		// Protected helper methods

		protected void OutOfBoundEvent( int aPoint, int aBound, OutOfBoundOrientation aOrientation )
		{
			// Check if anyone is listening to alert them that a
			// point is out of bound.
			if (OutOfBoundPoint != null)
			{
				// Invoke the event
				OutOfBoundPoint(this, new OutOfBoundAxisEventArgs(aPoint,aBound,aOrientation));
			}
		}

		// Abstract methods
		[ComVisible(true)]public abstract float GetAxisDataFromImgData( int aImgData );
		/// <summary>
		/// Converts an axis value to a pixel coordinate; the histogram and grid drawers call this
		/// to place bars and lines.
		/// </summary>
		[ComVisible(true)]public abstract int GetImgDataFromAxisData(float mAxisData);
		[ComVisible(true)]public abstract int GetImgDataFromAxisData(float mAxisData, bool aOutOfBoundCheck);

	}
}
