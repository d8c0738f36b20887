/// <summary>
/// Three-dimensional gradient noise (improved Perlin noise). Noise is smooth, about -1..1, 0 at
/// whole-number points, and repeats every 256 units. The permutation is shuffled from a fixed seed,
/// so every instance gives the same values.
/// </summary>
public class Perlin
{
    private const int Seed = 0;

    /// <summary>
    /// A permutation of 0..255, stored twice so that sums of two entries need no wrapping.
    /// </summary>
    private readonly int[] _permutation = new int[512];

    public Perlin()
    {
        int[] values = new int[256];
        for (int i = 0; i < 256; i++)
        {
            values[i] = i;
        }

        System.Random random = new System.Random(Seed);
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int swap = values[i];
            values[i] = values[j];
            values[j] = swap;
        }

        for (int i = 0; i < 512; i++)
        {
            _permutation[i] = values[i & 255];
        }
    }

    public float Noise(float x, float y, float z)
    {
        // Unit cube that holds the point, and the point's place inside it.
        float floorX = (float)System.Math.Floor(x);
        float floorY = (float)System.Math.Floor(y);
        float floorZ = (float)System.Math.Floor(z);
        int cubeX = (int)floorX & 255;
        int cubeY = (int)floorY & 255;
        int cubeZ = (int)floorZ & 255;
        x -= floorX;
        y -= floorY;
        z -= floorZ;

        float u = Fade(x);
        float v = Fade(y);
        float w = Fade(z);

        // Hashes of the cube's eight corners.
        int[] p = _permutation;
        int a = p[cubeX] + cubeY;
        int aa = p[a] + cubeZ;
        int ab = p[a + 1] + cubeZ;
        int b = p[cubeX + 1] + cubeY;
        int ba = p[b] + cubeZ;
        int bb = p[b + 1] + cubeZ;

        // Blends the corner gradients' contributions.
        return Lerp(w,
            Lerp(v,
                Lerp(u, Grad(p[aa], x, y, z), Grad(p[ba], x - 1, y, z)),
                Lerp(u, Grad(p[ab], x, y - 1, z), Grad(p[bb], x - 1, y - 1, z))),
            Lerp(v,
                Lerp(u, Grad(p[aa + 1], x, y, z - 1), Grad(p[ba + 1], x - 1, y, z - 1)),
                Lerp(u, Grad(p[ab + 1], x, y - 1, z - 1), Grad(p[bb + 1], x - 1, y - 1, z - 1))));
    }

    /// <summary>
    /// 6t^5 - 15t^4 + 10t^3: eases 0..1 with zero first and second derivatives at both ends.
    /// </summary>
    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }

    private static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    /// <summary>
    /// Dot product of the offset with one of 12 cube-edge gradient directions picked by the hash
    /// (16 cases, four of them repeated).
    /// </summary>
    private static float Grad(int hash, float x, float y, float z)
    {
        int h = hash & 15;
        float u = h < 8 ? x : y;
        float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
