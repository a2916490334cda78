/*
 * Finds the smallest rectangle that encloses a whole drawing. GetDrawingBoundingBox walks an
 * ArrayList of LVGraphicLayer and merges the rectangles that GetLayerBoundingBox returns, and that
 * method in turn merges each object's GetBoundingBox. Both methods take their starting extremes
 * from element 0, so an empty drawing makes aDrawing[0] throw.
 */
using RaltaLia.Drawing;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
	class LVDrawingBoundingBox
	{
		[ComVisible(true)]
		public static RectangleF GetDrawingBoundingBox(ArrayList aDrawing)
		{
			// Starting from layer 0 removes the need for infinite start values. The loop still
			// begins at 0, so that layer is compared with itself, which changes nothing.
			RectangleF boundingBox = GetLayerBoundingBox((LVGraphicLayer)aDrawing[0]);

			float yMin = boundingBox.Y;
			float yMax = boundingBox.Y + boundingBox.Height;
			float xMax = boundingBox.X + boundingBox.Width;
			float xMin = boundingBox.X;

			for(int calquesCount = 0; calquesCount < aDrawing.Count; calquesCount++)
			{
				boundingBox = GetLayerBoundingBox((LVGraphicLayer)aDrawing[calquesCount]);
				if(boundingBox.X < xMin)
				{
					xMin = boundingBox.X;
				}
				if(boundingBox.Y < yMin)
				{
					yMin = boundingBox.Y;
				}
				if(boundingBox.X + boundingBox.Width > xMax)
				{
					xMax = boundingBox.X + boundingBox.Width;
				}
				if(boundingBox.Y + boundingBox.Height > yMax)
				{
					yMax = boundingBox.Y + boundingBox.Height;
				}
			}

			// Turns the extremes back into a location and a size. For boxes (0,0,2,2) and
			// (1,-1,3,1) the result is (0,-1,4,3).
			boundingBox = new RectangleF(xMin, yMin, xMax - xMin, yMax - yMin);

			return boundingBox;
		}

		[ComVisible(true)]
		public static RectangleF GetLayerBoundingBox(LVGraphicLayer aLayer)
		{
			RectangleF boundingBox = aLayer[0].GetBoundingBox();

			float yMin = boundingBox.Y;
			float yMax = boundingBox.Y + boundingBox.Height;
			float xMax = boundingBox.X + boundingBox.Width;
			float xMin = boundingBox.X;

			for(int objectCount = 0; objectCount < aLayer.Count; objectCount++)
			{
				boundingBox = aLayer[objectCount].GetBoundingBox();
				if(boundingBox.X < xMin)
				{
					xMin = boundingBox.X;
				}
				if(boundingBox.Y < yMin)
				{
					yMin = boundingBox.Y;
				}
				if(boundingBox.X + boundingBox.Width > xMax)
				{
					xMax = boundingBox.X + boundingBox.Width;
				}
				if(boundingBox.Y + boundingBox.Height > yMax)
				{
					yMax = boundingBox.Y + boundingBox.Height;
				}
			}

			boundingBox = new RectangleF(xMin, yMin, xMax - xMin, yMax - yMin);

			return boundingBox;
		}
	}
}
