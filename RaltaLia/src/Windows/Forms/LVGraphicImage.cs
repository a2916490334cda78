/*
 * Draws a bitmap into the rectangle given by Location and Size, optionally outlines that rectangle
 * with the inherited pen, and then calls the base class's Draw. Nothing of its own is drawn unless
 * an image is set. The bitmap itself appears only when UsePixelUnits is true, while the frame
 * depends only on DrawFrame.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;




namespace RaltaLia.Windows.Forms
{
	internal class LVGraphicImage : LVGraphicDrawable
	{
		//******************************************************************************************
		//
		//	Data Members
		//
		//******************************************************************************************
		protected bool usePixelUnits;
		protected bool drawFrame;
		/// <summary>
		/// The bitmap is held by reference, and this class never disposes it.
		/// </summary>
		protected Bitmap image;
		protected PointF location;
		protected SizeF size;
		//******************************************************************************************
		//
		//	Constructors/Destructors
		//
		//******************************************************************************************
		//*************************
		//	LVGraphicImage()
		//*************************
		public LVGraphicImage()
		{
			// Location and Size start at zero, so an image drawn before Size is set covers no
			// area.
			location = new PointF(0f, 0f);
			size = new SizeF(0f, 0f);
		}	//	LVGraphicImage()
		//******************************************************************************************
		//
		//	Properties
		//
		//******************************************************************************************
		//*************************
		//	UsePixelUnits
		//*************************
		[ComVisible(true)]
		public bool UsePixelUnits
		{
			[ComVisible(true)]
			get
			{
				return usePixelUnits;
			}
			[ComVisible(true)]
			set
			{
				usePixelUnits = value;
			}
		}	//	UsePixelUnits
		//*************************
		//	DrawFrame
		//*************************
		[ComVisible(true)]
		public bool DrawFrame
		{
			[ComVisible(true)]
			get
			{
				return drawFrame;
			}
			[ComVisible(true)]
			set
			{
				drawFrame = value;
			}
		}	//	DrawFrame
		//*************************
		//	Image
		//*************************
		[ComVisible(true)]
		public Bitmap Image
		{
			[ComVisible(true)]
			get
			{
				return image;
			}
			[ComVisible(true)]
			set
			{
				image = value;
			}
		}	//	Image
		//*************************
		//	Location
		//*************************
		[ComVisible(true)]
		public PointF Location
		{
			[ComVisible(true)]
			get
			{
				return location;
			}
			[ComVisible(true)]
			set
			{
				location = value;
			}
		}	//	Location
		//*************************
		//	Size
		//*************************
		[ComVisible(true)]
		public SizeF Size
		{
			[ComVisible(true)]
			get
			{
				return size;
			}
			[ComVisible(true)]
			set
			{
				size = value;
			}
		}	//	Size
		//******************************************************************************************
		//
		//	Methods
		//
		//******************************************************************************************
		//*************************
		//	Draw
		//*************************
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			if(image != null)
			{
				// With UsePixelUnits false, no image is drawn at all, though the frame below can
				// still appear.
				if(usePixelUnits == true)
				{
					g.DrawImage(image, location.X, location.Y, size.Width, size.Height);
				}
				if(drawFrame == true)
				{
					lock(mPen)
					{
						// The frame uses the same rectangle as the image, so it outlines exactly
						// the drawn area.
						g.DrawRectangle(mPen, location.X, location.Y, size.Width, size.Height);
					}
				}
			}
			// Base drawing runs even when no image is set.
			base.Draw(g);
		}	//	Draw()
	}	//	LVGraphicImage
}
