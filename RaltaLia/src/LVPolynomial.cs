namespace RaltaLia
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Least-squares polynomial of a fixed order, fitted to a list of known points; coefficients
    /// are stored highest power first, so coef[0] multiplies x^order and coef[order] is the
    /// constant term.
    /// </summary>
    internal class LVPolynomial
    {
        #region Data

        /// <summary>
        /// Polynome's order
        /// </summary>
        private uint order;
        /// <summary>
        /// The list of known points
        /// </summary>
        private List<PolyPoint> points;
        /// <summary>
        /// The poly coef
        /// </summary>
        private double[] coef;

        #endregion Data

        #region Properties

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        [ComVisible(true)]
        public uint Order
        {
            get
            {
                return this.order; 
            }
            set
            {
                this.order = value;
            }
        }

        /// <summary>
        /// Gets or sets the coefficients.
        /// </summary>
        /// <value>The coefficients.</value>
        [ComVisible(true)]
        public double[] Coefficients
        {
            get
            {
                return this.coef; 
            }
            set
            {
                this.coef = value;
                // Order follows the array length so the evaluation loops stay in bounds; a
                // three-element array gives order 2. An empty array would make the unsigned order
                // wrap around.
                if (this.coef.Length != this.order + 1)
                {
                    this.order = (uint)(this.coef.Length - 1);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Double"/> with the specified x.
        /// </summary>
        [ComVisible(true)]
        public double this[double x]
        {
            get
            {
                double res = 0.0;
                // Held as a double so the exponent can count down from order to 0 without unsigned
                // wrap-around on the last decrement.
                double order = this.order;
                for (uint i = 0; i <= this.order; i++)
                {
                    // Terms are summed highest power first; for coef {2, 3, 1} at x = 2 this gives
                    // 2*4 + 3*2 + 1 = 15.
                    res += this.coef[i] * Math.Pow(x, order);
                    order--;
                }
                return res;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LVPolynomial"/> class.
        /// </summary>
        /// <param name="aOrder">A order.</param>
        public LVPolynomial(uint aOrder)
        {
            this.points = new List<PolyPoint>();
            this.order = aOrder;
            // One coefficient per power from x^order down to x^0, all zero until Solve or
            // Coefficients sets them.
            this.coef = new double[aOrder + 1];
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Value type, so Remove in DeletePoint matches by equal X and Y rather than by reference.
        /// </summary>
        internal struct PolyPoint
        {
            /// <summary>
            /// Gets or sets the X.
            /// </summary>
            /// <value>The X.</value>
            [ComVisible(true)]
            public double X
            {
                get
                {
                    return this.x;
                }
                set
                {
                    this.x = value;
                }
            }
						
            /// <summary>
            /// Gets or sets the Y.
            /// </summary>
            /// <value>The Y.</value>
            [ComVisible(true)]
            public double Y
            {
                get
                {
                    return this.y;
                }
                set
                {
                    this.y = value;
                }
            }

            private double x;
            private double y;
        }

        /// <summary>
        /// Adds a new point to the list of known points.
        /// </summary>
        /// <param name="x">x value</param>
        /// <param name="y">y value</param>
        [ComVisible(true)]
        public void AddPoint(double x, double y)
        {
            PolyPoint p = new PolyPoint();
            p.X = x;
            p.Y = y;
            this.points.Add(p);
        }

        /// <summary>
        /// Deletes a point from the list of known points.
        /// </summary>
        /// <param name="x">x value of the point to delete</param>
        /// <param name="y">y value of the point to delete</param>
        /// <returns>true if found and deleted, false otherwise</returns>
        [ComVisible(true)]
        public bool DeletePoint(double x, double y)
        {
            PolyPoint p = new PolyPoint{X=x, Y=y};
            // Only the first point with exactly equal X and Y is removed; values that differ in
            // the last bit will not match.
            return this.points.Remove(p);
        }

        /// <summary>
        /// Clears the poly.
        /// </summary>
        [ComVisible(true)]
        public void Clear()
        {
            // Coefficients are zeroed in place rather than reallocated, so an array handed out
            // earlier by Solve or Coefficients sees the reset.
            this.points.Clear();
            for (int i = 0; i < this.coef.Length; i++)
            {
                this.coef[i] = 0;
            }
        }

        /// <summary>
        /// Solves the polynomial and returns the coeficients
        /// </summary>
        /// <returns>The coefficients</returns>
        [ComVisible(true)]
        public double[] Solve()
        {
            // The normal equations need sums of x^k for k from 2*order down to 0; for order 2 that
            // is five sums.
            uint order = this.order * 2;
            double[] mx = new double[order + 1];
            double[] mb = new double[this.order + 1];
            LVMatrix matrix = new LVMatrix(this.order + 1, this.order + 1);
            // With no points there is nothing to fit, and null is returned instead of
            // coefficients.
            if (this.points.Count == 0)
            {
                return null;
            }
            for (int i = 0; i < mx.Length - 1; i++)
            {
                for (int j = 0; j < this.points.Count; j++)
                {
                    mx[i] += Math.Pow(this.points[j].X, order);
                }
                order--;
            }
            // The x^0 sum is just the point count, so it is set directly instead of summing Pow(x,
            // 0).
            mx[mx.Length - 1] = this.points.Count;
            for (int i = 0; i < matrix.NbRows; i++)
            {
                for (int j = 0; j < matrix.NbColumns; j++)
                {
                    // Each matrix entry takes the power sum whose index is row plus column, which
                    // builds the symmetric normal matrix with the highest powers in the top-left
                    // corner.
                    matrix[i, j] = mx[i + j];
                }
            }
            order = this.order;
            for (int i = 0; i < mb.Length; i++)
            {
                for (int j = 0; j < this.points.Count; j++)
                {
                    // Right-hand side entry i is the sum of y * x^(order - i), in the same
                    // highest-first order as the coefficients.
                    mb[i] += this.points[j].Y * Math.Pow(this.points[j].X, order);
                }
                order--;
            }
            // The fitted coefficients are written straight into this instance, so the indexer and
            // GenerateTable use them once this returns.
            if (!matrix.Solve(mb, ref this.coef))
            {
                throw new Exception("LVPolynomial: no solution found for the given matrix");
            }
            return this.coef;
        }

        /// <summary>
        /// Generates a polynomial table.
        /// </summary>
        /// <param name="xStart">start x value</param>
        /// <param name="xEnd">end x value</param>
        /// <param name="nbPoints">number of scalar</param>
        /// <returns>the table of values</returns>
        [ComVisible(true)]
        public double[] GenerateTable(double xStart, double xEnd, uint nbPoints)
        {
            double[] array = new double[nbPoints];
            double x = xStart;
            double order = this.order;
            // With nbPoints of 1 the divisor is zero, and with 0 the unsigned subtraction wraps;
            // for 0 to 10 over 6 points the step is 2.
            double step = (xEnd - xStart) / (nbPoints - 1);
            for (uint i = 0; i < nbPoints; i++)
            {
                for (uint j = 0; j <= this.order; j++)
                {
                    array[i] += this.coef[j] * Math.Pow(x, order);
                    order--;
                }
                order = this.order;
                // x builds up by repeated addition, so rounding error can leave the last point
                // slightly off xEnd.
                x += step;
            }
            return array;
        }
    #endregion Methods
    
    }
}
