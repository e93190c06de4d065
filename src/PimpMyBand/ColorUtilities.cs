using System.Collections.Generic;
using Android.Graphics;
using Microsoft.Band.Tiles;

namespace PimpMyBand
{
    public static class ColorUtilities
    {
        /// <summary>
        /// The most frequent colour of the bitmap, each channel quantized to 8 levels, given as
        /// the average of the pixels in its bucket. Without a bitmap, the violet theme's base colour.
        /// </summary>
        public static Color GetDominantColor(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return BandTheme.VioletTheme.BaseColor;
            }
            var buckets = new Dictionary<int, int[]>();
            int[] best = null;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color pixel = new Color(bitmap.GetPixel(x, y));
                    int key = (pixel.R >> 5) << 6 | (pixel.G >> 5) << 3 | (pixel.B >> 5);
                    if (!buckets.TryGetValue(key, out int[] bucket))
                    {
                        buckets[key] = bucket = new int[4];
                    }
                    bucket[0]++;
                    bucket[1] += pixel.R;
                    bucket[2] += pixel.G;
                    bucket[3] += pixel.B;
                    if (best == null || bucket[0] > best[0])
                    {
                        best = bucket;
                    }
                }
            }
            return Color.Argb(255, best[1] / best[0], best[2] / best[0], best[3] / best[0]);
        }

        /// <summary>
        /// A theme built around the colour in HSV: highlight brighter, lowlight darker, secondary
        /// text and muted desaturated, high contrast fully saturated and bright.
        /// </summary>
        public static BandTheme GeneratePalette(Color color)
        {
            float[] hsv = new float[3];
            Color.ColorToHSV(color, hsv);
            float h = hsv[0], s = hsv[1], v = hsv[2];
            return new BandTheme(color,
                FromHSV(h, s * 0.8f, v + (1 - v) * 0.5f),
                FromHSV(h, s, v * 0.6f),
                FromHSV(h, s * 0.3f, v),
                FromHSV(h, 1, 1),
                FromHSV(h, s * 0.4f, v * 0.7f));
        }

        private static Color FromHSV(float h, float s, float v)
        {
            return new Color(Color.HSVToColor(new[] { h, s, v }));
        }
    }
}
