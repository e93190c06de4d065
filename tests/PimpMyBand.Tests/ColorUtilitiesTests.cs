/*
 * Checks that a tile's dominant colour follows pixel count rather than brightness, and that a
 * palette keeps its base colour between a brighter highlight and a darker lowlight, measured by
 * HSV value.
 */
using Android.Graphics;
using Xunit;

namespace PimpMyBand.Tests
{
    public class ColorUtilitiesTests
    {
        static float Value(Color color)
        {
            var hsv = new float[3];
            Color.ColorToHSV(color, hsv);
            return hsv[2];
        }

        [Fact]
        public void MajorityColourWinsOverBrighterMinority()
        {
            var tile = Bitmap.CreateBitmap(10, 10, Bitmap.Config.Argb8888);
            // Pixels 0-59, the top six rows, get the first colour and the other 40 the brighter
            // second one.
            for (int i = 0; i < 100; i++)
                tile.SetPixel(i % 10, i / 10, Color.ParseColor(i < 60 ? "#FF203040" : "#FFFFFF80"));
            Assert.Equal("#FF203040", ColorUtilities.GetDominantColor(tile).ToString());
        }

        [Fact]
        public void PaletteKeepsTheBaseBetweenHighlightAndLowlight()
        {
            var color = Color.ParseColor("#FF3366AA");
            var theme = ColorUtilities.GeneratePalette(color);
            Assert.Equal(color, theme.BaseColor);
            Assert.True(Value(theme.HighlightColor) > Value(color));
            Assert.True(Value(theme.LowlightColor) < Value(color));
        }
    }
}
