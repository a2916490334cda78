namespace RaltaLia.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Runtime.InteropServices;


	/// <summary>
	///    <para>Cette classe dessine une grille verticale sur le HAxis courant. Cette grille est cale pour les fonctions
	///       temps.</para>
	/// </summary>
	internal class LVGraphicClockGrid : LVGraphicGrid
	{
		/// <summary>
		///    <para>Constructeur : Initialise l'objet.</para>
		/// </summary>
		public LVGraphicClockGrid()
		{
			verticalLinePos = new ArrayList();
		}

		private ArrayList verticalLinePos;


		/// <summary>
		///    <para>Ajuste la liste comprenant les points verticaux  mettre  jour.</para>
		/// </summary>
		[ComVisible(true)]
		public System.Collections.ArrayList VerticalLinePos
		{
			[ComVisible(true)]
			get
			{
				return this.verticalLinePos;
			}
			[ComVisible(true)]
			set
			{
				this.verticalLinePos = value;
			}
		}
		private bool doDrawGrid;


		/// <summary>
		///    <para>Si true, la grille est dessine.</para>
		/// </summary>
		[ComVisible(true)]
		public bool DoDrawGrid
		{
			[ComVisible(true)]
			get
			{
				return this.doDrawGrid;
			}
			[ComVisible(true)]
			set
			{
				this.doDrawGrid = value;
			}
		}
		protected LVGraphicAxis horizontalAxis;


		/// <summary>
		///    <para>Ajuste l'axe de temps courant.</para>
		/// </summary>
		[ComVisible(true)]
		public LVGraphicAxis HorizontalAxis
		{
			[ComVisible(true)]
			get
			{
				return this.horizontalAxis;
			}
			[ComVisible(true)]
			set
			{
				this.horizontalAxis = value;
			}
		}


		/// <summary>
		///    <para>Ajoute un point  dessiner.</para>
		/// </summary>
		[ComVisible(true)]
		public void AddVerticalLine(int linePos)
		{
			// Each addition re-sorts the list, so it stays in ascending order; duplicates are kept
			// and drawn twice.
			verticalLinePos.Add(linePos);
			verticalLinePos.Sort();
		}


		/// <summary>
		///    <para>Efface tous les points.</para>
		/// </summary>
		[ComVisible(true)]
		public void ClearLines()
		{
			verticalLinePos.Clear();
		}

		/// <summary>
		///    <para>Dessine la grille verticale.</para>
		/// </summary>
		protected override void DrawNormal(Graphics g)
		{
			if (!doDrawGrid)
				return;

			for (int i = 0; i < verticalLinePos.Count; i++)
			{
				// The cast requires every entry to be a boxed int; a list set through
				// VerticalLinePos holding another type throws here.
				int verticalLine = (int)verticalLinePos[i];

				lock (mPen)
				{
					// Positions are axis values converted to pixels by horizontalAxis, which must
					// be set before drawing; lines span the full window height from y = 0.
					g.DrawLine(mPen, new Point(horizontalAxis.GetImgDataFromAxisData((float)verticalLine), 0),
						new Point(horizontalAxis.GetImgDataFromAxisData((float)verticalLine), WindowSize.Height));
				}
			}
		}
	}
}
