/*
 * Checks numeric and utility helpers: LVMatrix solving a linear system, LVPolynomial fitting a
 * curve to points, LVRingBuffer's overwrite order when full, and SymmCrypto's encrypt-decrypt
 * round trip. Results are rounded to 9 places so that floating-point error does not fail exact
 * comparisons.
 */
using RaltaLia.Collections;
using Xunit;

namespace RaltaLia.Tests.Core
{
    public class MathTests
    {
        [Fact]
        public void MatrixSolvesALinearSystem()
        {
            LVMatrix m = new LVMatrix(3, 3);
            double[,] a = { { 0, 2, 1 }, { 1, 1, 1 }, { 2, 1, 3 } };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i, j] = a[i, j];
            double[] x = null;
            // With x = (1, 1, 3), the rows give 0+2+3 = 5, 1+1+3 = 5 and 2+1+9 = 12. The zero in
            // the top-left corner means the first pivot cannot be used without swapping rows.
            Assert.True(m.Solve(new double[] { 5, 5, 12 }, ref x));
            Assert.Equal(new[] { 1.0, 1.0, 3.0 }, new[] { System.Math.Round(x[0], 9), System.Math.Round(x[1], 9), System.Math.Round(x[2], 9) });
        }

        [Fact]
        public void PolynomialFitsPoints()
        {
            LVPolynomial p = new LVPolynomial(2);
            for (int x = -2; x <= 3; x++)
                p.AddPoint(x, 3 * x * x + 2 * x + 1);
            // Six points lie exactly on 3x²+2x+1 for x from -2 to 3, and the coefficients come
            // back highest power first as {3, 2, 1}.
            double[] c = p.Solve();
            Assert.Equal(new[] { 3.0, 2.0, 1.0 }, new[] { System.Math.Round(c[0], 9), System.Math.Round(c[1], 9), System.Math.Round(c[2], 9) });
            // The indexer evaluates the fit: 3·4 + 2·2 + 1 = 17.
            Assert.Equal(17.0, p[2.0], 9);
        }

        [Fact]
        public void RingBufferKeepsOrderAndDropsTheOldest()
        {
            LVRingBuffer buffer = new LVRingBuffer(typeof(object), 3);
            foreach (string s in new[] { "A", "B", "C", "D" })
                buffer.Write(s);
            Assert.True(buffer.IsFull());
            // With capacity 3 and four writes, "A" is dropped. The reads give B, C and D, and a
            // read of the empty buffer gives null.
            Assert.Equal(new object[] { "B", "C", "D", null }, new[] { buffer.Read(), buffer.Read(), buffer.Read(), buffer.Read() });
        }

        [Fact]
        public void SymmCryptoRoundTripsAString()
        {
            foreach (SymmCrypto.SymmProvEnum provider in new[] { SymmCrypto.SymmProvEnum.Rijndael, SymmCrypto.SymmProvEnum.TripleDES })
            {
                SymmCrypto crypto = new SymmCrypto(provider, "a key", "a vector");
                string secret = crypto.Encrypt("Lab 8960, bench 3");
                Assert.NotEqual("Lab 8960, bench 3", secret);
                // Both providers must turn the text into something different and give it back
                // unchanged with the same key and vector.
                Assert.Equal("Lab 8960, bench 3", crypto.Decrypt(secret));
            }
        }
    }
}
