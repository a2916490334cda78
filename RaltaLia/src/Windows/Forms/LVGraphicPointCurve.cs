/*
 * Extends a curve with a dot at each data point and a text tag beside it. Tags and their positions
 * sit in two lists parallel to the base mData, kept index-aligned by AddData, CopyDataFrom and
 * ClearData. Draw lets the base draw the lines when ShowCurves is set. It then maps each point
 * through the horizontal and vertical axes, drawing a dot and tag only when the pixel falls inside
 * WindowSize. Each shared list and pen is locked around its use.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// LVGraphicPointCurve
	/// </summary>
	internal class LVGraphicPointCurve : LVGraphicCurve
	{
		/// <summary>
		/// Text per point, the empty string for points added without one.
		/// </summary>
		protected ArrayList mTags;
		/// <summary>
		/// Dot radius in pixels; it also offsets each tag from its dot.
		/// </summary>
		protected float mDotRadius;
		protected Pen mDotPen;
		protected Pen mTagPen;
		protected Font mFont;

		/// <summary>
		/// TextPosition per point, choosing the corner its tag is drawn at.
		/// </summary>
		protected ArrayList mTagsPosition;

		protected bool showCurves;
		protected bool showPoints;

		public LVGraphicPointCurve()
		{
			this.mDotRadius = 4.0f;
			this.showCurves = true;
			this.showPoints = true;
			this.mTags = new ArrayList();
			this.mTagsPosition = new ArrayList();
			this.mDotPen = new Pen(Color.Red,1.0f);
			this.mTagPen = new Pen(Color.Red,1.0f);
			this.mFont = new Font(FontFamily.GenericSerif,14);
		}
		/// <summary>
		/// Releases both pens when the object is finalized.
		/// </summary>
		~LVGraphicPointCurve()
		{
			this.mDotPen.Dispose();
			this.mTagPen.Dispose();
		}
		[ComVisible(true)]
		public void CopyDataFrom(LVGraphicPointCurve origin)
		{
			// Clears first so the copy replaces the old points; a tag or position is copied only
			// where origin has one at that index.
			this.ClearData();
			ArrayList originData = origin.CloneData();
			for (int i=0;i<originData.Count;i++)
			{
				lock(this.mData)
				{
					this.mData.Add(originData[i]);
				}
				lock(this.mTags)
				{
					if (origin.mTags.Count>i)
					{
						this.mTags.Add(origin.mTags[i]);
					}
				}
				lock(this.mTagsPosition)
				{
					if (origin.mTagsPosition.Count>i)
					{
						this.mTagsPosition.Add(origin.mTagsPosition[i]);
					}
				}
			}
		}
		[ComVisible(true)]
		public void AddData(float x, float y, string aTag)
		{
			// Untitled placement defaults to below and right of the dot.
			this.AddData(x, y, aTag, TextPosition.BottomRight);
		}
		[ComVisible(true)]
		public void AddData(float x, float y, string aTag, TextPosition aPosition)
		{
			base.AddData(x, y);
			// Tags of the points that MaxDataNumber dropped go with them.
			lock(this.mTags)
			{
				this.mTags.Add(aTag);
				if (this.mTags.Count > this.mData.Count) this.mTags.RemoveRange(0, this.mTags.Count - this.mData.Count);
			}
			lock(this.mTagsPosition)
			{
				this.mTagsPosition.Add(aPosition);
				if (this.mTagsPosition.Count > this.mData.Count) this.mTagsPosition.RemoveRange(0, this.mTagsPosition.Count - this.mData.Count);
			}
		}
		[ComVisible(true)]
		public override void AddData(float x, float y)
		{
			// A point added without a tag gets an empty one, keeping the tag lists aligned with
			// mData.
			this.AddData(x, y, "", TextPosition.BottomRight);
		}
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			if (this.showCurves==true)
			{
				base.Draw(g);
			}
			if (this.showPoints==true)
			{
				lock(this.mData)
				{
					for(int i=0; i<this.mData.Count; i++)
					{
						Point p=new Point(this.mHorizontalAxis.GetImgDataFromAxisData(((PointF)this.mData[i]).X), this.mVerticalAxis.GetImgDataFromAxisData(((PointF)this.mData[i]).Y));
						// Points outside 0..Width by 0..Height, edges included, are skipped.
						if ( p.X >= 0 )
						{
							if (  p.X <= this.WindowSize.Width )
							{
								if ( p.Y >= 0 )
								{
									if (p.Y <= this.WindowSize.Height)
									{
										lock(this.mDotPen)
										{
											// Outline and fill share a square box of side 2*radius
											// centered on the pixel.
											g.DrawEllipse(this.mDotPen,p.X-this.mDotRadius,p.Y-this.mDotRadius,this.mDotRadius*2,this.mDotRadius*2);
											g.FillEllipse(this.mDotPen.Brush,p.X-this.mDotRadius,p.Y-this.mDotRadius,this.mDotRadius*2,this.mDotRadius*2);
										}

										lock(this.mTags)
										{
											lock(this.mTagsPosition)
											{
												// Skips the tag when the lists are shorter than
												// mData.
												if (this.mTags.Count>i && this.mTagsPosition.Count>i)
												{
													// The text size moves left and top tags clear of the
													// dot: with p (100,50), radius 4 and text 30x12,
													// TopLeft starts at (66,34) and BottomRight at
													// (104,54).
													SizeF mTextSize = g.MeasureString((string)this.mTags[i],this.mFont);
													// A position outside the four cases draws no tag.
													switch ((TextPosition)this.mTagsPosition[i])
													{
														case TextPosition.BottomLeft:
															lock(this.mTagPen)
															{
																g.DrawString((string)this.mTags[i],this.mFont,this.mTagPen.Brush,
																	p.X-this.mDotRadius-mTextSize.Width,
																	p.Y+this.mDotRadius);
															}
															break;
														case TextPosition.BottomRight:
															lock(this.mTagPen)
															{
																g.DrawString((string)this.mTags[i],this.mFont,this.mTagPen.Brush,
																	p.X+this.mDotRadius,
																	p.Y+this.mDotRadius);
															}
															break;
														case TextPosition.TopLeft:
															lock(this.mTagPen)
															{
																g.DrawString((string)this.mTags[i],this.mFont,this.mTagPen.Brush,
																	p.X-this.mDotRadius-mTextSize.Width,
																	p.Y-this.mDotRadius-mTextSize.Height);
															}
															break;
														case TextPosition.TopRight:
															lock(this.mTagPen)
															{
																g.DrawString((string)this.mTags[i],this.mFont,this.mTagPen.Brush,
																	p.X+this.mDotRadius,
																	p.Y-this.mDotRadius-mTextSize.Height);
															}
															break;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		[ComVisible(true)]
		public Color DotColor
		{
			[ComVisible(true)]
			get
			{
				lock(this.mDotPen)
				{
					return this.mDotPen.Color;
				}
			}
			[ComVisible(true)]
			set
			{
				lock(this.mDotPen)
				{
					this.mDotPen.Color = value;
				}
			}
		}
		[ComVisible(true)]
		public Color TagColor
		{
			[ComVisible(true)]
			get
			{
				lock(this.mTagPen)
				{
					return this.mTagPen.Color;}
			}
			[ComVisible(true)]
			set
			{
				lock(this.mTagPen)
				{
					this.mTagPen.Color = value;
				}
			}
		}
		[ComVisible(true)]
		public float DotRadius
		{
			[ComVisible(true)]
			get
			{
				return this.mDotRadius;
			}
			[ComVisible(true)]
			set
			{
				// Accepts any value without a check.
				this.mDotRadius = value;
			}
		}
		[ComVisible(true)]
		public override void ClearData()
		{
			// Clears the points, then both tag lists, so none keep stale entries.
			base.ClearData();
			lock(this.mTags)
			{
				this.mTags.Clear();
			}
			lock(this.mTagsPosition)
			{
				this.mTagsPosition.Clear();
			}
		}
		[ComVisible(true)]
		public bool ShowCurves
		{
			[ComVisible(true)]
			get{return this.showCurves;}
			[ComVisible(true)]
			set{this.showCurves = value;}
		}
		[ComVisible(true)]
		public bool ShowPoints
		{
			[ComVisible(true)]
			get{return this.showPoints;}
			[ComVisible(true)]
			set{this.showPoints = value;}
		}
	}
}
