using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
	/// <summary>
	/// This class assumes the use of LVVectorObject objects to find the drawing's bounding box.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	internal abstract class LVComposite : LVVectorObject
	{
		protected LVVectorObject[] mLVVectorObjectArray;

		[ComVisible(true)]
		public LVVectorObject[] VectorObjectArray
		{
			[ComVisible(true)]
			get { return mLVVectorObjectArray; }
			[ComVisible(true)]
			set { mLVVectorObjectArray = value; }
		}

		[ComVisible(true)]
		public override bool IsEnabled
		{
			[ComVisible(true)]
			get {return mIsEnabled;}

			[ComVisible(true)]
			set
			{
				// The enabled state is pushed to every child before the composite's own flag is
				// set, so all children end with the same value.
				for(int i=0; i<mLVVectorObjectArray.Length; i++)
				{
					((LVVectorObject)mLVVectorObjectArray[i]).IsEnabled = value;
				}
				this.mIsEnabled = value;
			}
		}
	
		/// <summary>
		/// This method iterates through LVVectorObjects to find the drawing's bounding box.
		/// </summary>
		/// <returns>The Drawing Bounding Box coordinates.</returns>
		[ComVisible(true)]
		public override RectangleF GetBoundingBox()
		{
			// The array must not be empty. The first child seeds the extremes, and i starts at 0,
			// so that child is simply checked a second time.
			RectangleF rect = mLVVectorObjectArray[0].GetBoundingBox();
			float minY = rect.Y;
			float maxY = rect.Y + rect.Height;
			float maxX = rect.X + rect.Width;
			float minX = rect.X;

			for(int i=0; i<mLVVectorObjectArray.Length; i++)
			{
				rect = ((LVVectorObject)mLVVectorObjectArray[i]).GetBoundingBox();
				if(rect.X < minX)
					minX = rect.X;
				if(rect.Y < minY)
					minY = rect.Y;
				if(rect.X + rect.Width > maxX)
					maxX = rect.X + rect.Width;
				if(rect.Y + rect.Height > maxY)
					maxY = rect.Y + rect.Height;
			}
			
			// The union box, e.g. children (0,0,2,2) and (1,1,3,3) give (0,0,4,4).
			rect = new RectangleF(minX, minY, maxX - minX, maxY - minY);

			return rect;
		}
	}
}
