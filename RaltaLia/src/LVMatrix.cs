/*
 * Holds a dense matrix of doubles in a flat row-major array and solves square linear systems by
 * Gaussian elimination with partial pivoting. The constructor sizes the storage through SetSize,
 * which grows the array through SetMaxSize and repacks values when the column count changes. Solve
 * works in place: it overwrites the matrix with its upper-triangular form and changes the caller's
 * right-hand-side vector, so a matrix can be solved only once.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia
{
    internal class LVMatrix
    {
        /// <summary>
        /// Capacity of data in elements, which can exceed nbRows * nbCols.
        /// </summary>
        private long maxSize;
        private long nbRows;
        private long nbCols;
        private Double[] data;

        public LVMatrix(long rows, long cols)
        {
            // Starting with no storage and a 0x0 shape makes SetSize allocate fresh, zeroed
            // storage.
            data = null;
            maxSize = 0;
            nbCols = 0;
            nbRows = 0;
            SetSize(rows, cols);
        }

        ~LVMatrix()
        {

        }

        /// <summary>
        /// Element (row, col) lives at row * nbCols + col; with 3 columns, (1, 2) is index 5.
        /// Indices are checked only against the array length.
        /// </summary>
        [ComVisible(true)]
        public double this[long row, long col]
        {
            [ComVisible(true)]
            get { return data[(nbCols * row) + col]; }
            [ComVisible(true)]
            set { data[nbCols * row + col] = value; }
        }

        [ComVisible(true)]
        public long NbColumns
        {
            [ComVisible(true)]
            get { return nbCols; }
        }

        [ComVisible(true)]
        public long NbRows
        {
            [ComVisible(true)]
            get { return nbRows; }
        }

        [ComVisible(true)]
        public bool Solve(Double[] vector, ref Double[] solution)
        {
            long i = 0;
            // The solution array is allocated before any checks, so a false return still hands
            // back a zero-filled array.
            solution = new Double[nbRows];
            if (nbCols <= 0 || nbRows <= 0)
                return false;

            if (!IsSquare())
                return false;

            // Row permutation: pivoting swaps indices here instead of moving data, so every later
            // row access goes through lookup.
            long[] lookup = new Int64[nbRows];
            for (long j = 0; j < nbRows; j++)
            {
                lookup[j] = j;
            }
            for (long k = 0; k < nbCols; k++)
            {
                // Picks the entry with the largest absolute value in column k among the rows not
                // yet used, which keeps the rounding error from growing.
                Double max = 0;
                for (long l = k; l < nbRows; l++)
                {
                    if (System.Math.Abs(this[lookup[l], k]) > System.Math.Abs(max))
                    {
                        max = this[lookup[l], k];
                        i = l;
                    }
                }
                // An all-zero column means the matrix is singular. The method returns false with
                // the matrix and vector already partly changed.
                if (max == 0)
                    return false;

                if (i != k)
                {
                    long tmp = lookup[i];
                    lookup[i] = lookup[k];
                    lookup[k] = tmp;
                }
                for (long m = k + 1; m < nbRows; m++)
                {
                    // Multiplier that zeroes column k in this row; for example, a pivot of 4 and
                    // an entry of 2 give 0.5.
                    Double tmpVal = this[lookup[m], k] / max;
                    this[lookup[m], k] = 0;
                    for (long n = k + 1; n < nbCols; n++)
                    {
                        this[lookup[m], n] = (this[lookup[m], n] - tmpVal * this[lookup[k], n]);
                    }
                    // The right-hand side gets the same row operation; the caller's array is
                    // changed in place and indexed by original row.
                    vector[lookup[m]] = (vector[lookup[m]] - tmpVal * vector[lookup[k]]);
                }
            }
            // Back substitution from the last row up: solution[j] = (b[j] - sum of the known
            // terms) / diagonal. For [[2,1],[0,3]] and b = (5,6), x1 = 2 and x0 = (5 - 2) / 2 =
            // 1.5.
            for (long j = nbRows - 1; j >= 0; j--)
            {
                Double d1 = 0;
                for (long j1 = j + 1; j1 < nbCols; j1++)
                {
                    d1 = d1 + this[lookup[j], j1] * solution[j1];
                }
                solution[j] = (vector[lookup[j]] - d1) / this[lookup[j], j];
            }
            return true;
        }

        private void SetSize(long rows, long cols)
        {
            // A zero dimension only records the shape; the storage is left as it is.
            if (cols == 0 || rows == 0)
            {
                nbCols = cols;
                nbRows = rows;
                return;
            }

            if (rows * cols > maxSize)
            {
                SetMaxSize(rows * cols);
            }

            // A new column count changes the row stride, so each kept element moves to row * cols
            // + col in a new array, and cells outside the old shape are zeroed.
            if (nbCols != cols)
            {
                double[] newData = new double[maxSize];
                for (long row = 0; row < rows; row++)
                {
                    for (long col = 0; col < cols; col++)
                    {
                        if ((col < nbCols) && (row < nbRows))
                        {
                            newData[row * cols + col] = data[row * nbCols + col];
                        }
                        else
                        {
                            newData[row * cols + col] = 0;
                        }
                    }
                }
                data = newData;
                nbCols = cols;
                nbRows = rows;
            }
            else
            {
                // With an unchanged stride, the existing elements stay in place and only the added
                // rows are zero-filled.
                if (nbRows != rows)
                {
                    for (long row = nbRows; row < rows; row++)
                    {
                        for (long col = 0; col < nbCols; col++)
                        {
                            data[(row * nbCols) + col] = 0;
                        }
                    }
                    nbRows = rows;
                }
            }
        }

        /// <summary>
        /// Reallocates data to exactly aMaxSize elements and copies the old contents back when the
        /// current shape still fits.
        /// </summary>
        private void SetMaxSize(long aMaxSize)
        {
            if (aMaxSize != maxSize)
            {
                double[] p = data;
                if (aMaxSize > 0)
                    data = new double[aMaxSize];
                else
                    data = null;

                maxSize = aMaxSize;

                // If the current shape no longer fits or the capacity is zero, the matrix becomes
                // 0x0.
                if ((nbCols * nbRows > maxSize) || (maxSize == 0))
                {
                    nbCols = 0;
                    nbRows = 0;
                }
                else if (nbCols > 0 && nbRows > 0)
                {
                    p.CopyTo(data, 0);
                }
            }
        }

        private bool IsSquare()
        {
            return (nbRows == nbCols);
        }


    }
}
