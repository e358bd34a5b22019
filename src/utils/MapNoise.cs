namespace meldenex.utils
{
    /// <summary>
    /// Deterministic terrain noise: the same seed, row and column always give the same index, and
    /// neighbouring tiles give neighbouring indexes, so terrain forms regions rather than speckle.
    /// </summary>
    public static class MapNoise
    {
        // Tiles between two lattice points of the noise.
        private const float Scale = 7f;

        /// <summary>
        /// An index from 0 to count - 1 for the tile at row and col of the map with this seed.
        /// </summary>
        public static int Random(int seed, int row, int col, int count)
        {
            float x = col / Scale;
            float y = row / Scale;
            int x0 = (int)System.Math.Floor(x);
            int y0 = (int)System.Math.Floor(y);
            float tx = Smooth(x - x0);
            float ty = Smooth(y - y0);

            float top = Lerp(Lattice(seed, x0, y0), Lattice(seed, x0 + 1, y0), tx);
            float bottom = Lerp(Lattice(seed, x0, y0 + 1), Lattice(seed, x0 + 1, y0 + 1), tx);
            int index = (int)(Lerp(top, bottom, ty) * count);
            return index < count ? index : count - 1;
        }

        private static float Smooth(float t)
        {
            return t * t * (3f - 2f * t);
        }

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        // A value in [0, 1) hashed from the seed and a lattice point.
        private static float Lattice(int seed, int x, int y)
        {
            unchecked
            {
                uint h = (uint)seed * 374761393u + (uint)x * 668265263u + (uint)y * 2246822519u;
                h = (h ^ (h >> 13)) * 1274126177u;
                h ^= h >> 16;
                return (h & 0xFFFFFF) / 16777216f;
            }
        }
    }
}
