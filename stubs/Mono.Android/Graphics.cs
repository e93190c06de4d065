// Stand-in for Android (Mono.Android): bitmaps, canvas and colours, with only the members that the
// app calls. The pixels are real: the work is handed on to SkiaSharp.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }

		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public int ToArgb() => A << 24 | R << 16 | G << 8 | B;

		public static Color Argb(int alpha, int red, int green, int blue) =>
			new Color(alpha << 24 | (red & 255) << 16 | (green & 255) << 8 | blue & 255);

		/// <summary>#RRGGBB or #AARRGGBB.</summary>
		public static Color ParseColor(string colorString)
		{
			// Only #RRGGBB and #AARRGGBB are read here; colour names such as red, which Android's
			// parseColor accepts, fail.
			var hex = colorString.Substring(1);
			return new Color((int)uint.Parse(hex.Length == 6 ? "FF" + hex : hex, NumberStyles.HexNumber));
		}

		/// <summary>hsv: hue [0, 360), saturation and value [0, 1].</summary>
		public static void ColorToHSV(Color color, float[] hsv)
		{
			float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
			float max = Math.Max(r, Math.Max(g, b)), delta = max - Math.Min(r, Math.Min(g, b));
			float hue = delta == 0 ? 0 : max == r ? (g - b) / delta : max == g ? 2 + (b - r) / delta : 4 + (r - g) / delta;
			hsv[0] = (hue * 60 + 360) % 360;
			hsv[1] = max == 0 ? 0 : delta / max;
			hsv[2] = max;
		}

		public static int HSVToColor(float[] hsv) => HSVToColor(255, hsv);

		public static int HSVToColor(int alpha, float[] hsv)
		{
			float h = (hsv[0] % 360 + 360) % 360 / 60, s = Math.Clamp(hsv[1], 0, 1), v = Math.Clamp(hsv[2], 0, 1);
			float c = v * s, x = c * (1 - Math.Abs(h % 2 - 1)), m = v - c;
			var (r, g, b) = (int)h switch { 0 => (c, x, 0f), 1 => (x, c, 0f), 2 => (0f, c, x), 3 => (0f, x, c), 4 => (x, 0f, c), _ => (c, 0f, x) };
			return Argb(alpha, (int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255)).ToArgb();
		}

		public override string ToString() => $"#{ToArgb():X8}";
	}

	public class Rect
	{
		public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public int Left { get; }
		public int Top { get; }
		public int Right { get; }
		public int Bottom { get; }
		internal SKRect Sk => new SKRect(Left, Top, Right, Bottom);
	}

	public class Paint
	{
		internal readonly SKPaint Sk = new SKPaint();

		public enum Style { Fill, Stroke }

		public Color Color { set => Sk.Color = (uint)value.ToArgb(); }

		public void SetARGB(int a, int r, int g, int b) => Color = Color.Argb(a, r, g, b);

		public void SetStyle(Style style) => Sk.Style = style == Style.Fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke;
	}

	public sealed class Bitmap : OS.IParcelable
	{
		internal readonly SKBitmap Sk;

		internal Bitmap(SKBitmap sk) { Sk = sk; }

		public enum Config { Argb8888 }

		public enum CompressFormat { Png }

		public int Width => Sk.Width;
		public int Height => Sk.Height;

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			var sk = new SKBitmap(width, height);
			sk.Erase(SKColors.Transparent);
			return new Bitmap(sk);
		}

		/// <summary>
		/// Always gives a fresh copy here, whereas Android may hand back the source bitmap itself.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap src) => new Bitmap(src.Sk.Copy());

		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
		{
			var subset = new SKBitmap();
			if (!source.Sk.ExtractSubset(subset, SKRectI.Create(x, y, width, height)))
				throw new ArgumentException("x + width must be <= bitmap.width()");
			return new Bitmap(subset.Copy());
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
			new Bitmap(src.Sk.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest)));

		public int GetPixel(int x, int y) => (int)(uint)Sk.GetPixel(x, y);

		public void SetPixel(int x, int y, Color color) => Sk.SetPixel(x, y, (uint)color.ToArgb());

		public bool Compress(CompressFormat format, int quality, Stream stream) => Sk.Encode(stream, SKEncodedImageFormat.Png, quality);
	}

	public static class BitmapFactory
	{
		/// <summary>Null when the file is missing or not an image.</summary>
		public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) && SKBitmap.Decode(pathName) is SKBitmap sk ? new Bitmap(sk) : null;

		public static Bitmap DecodeResource(Resources res, int id) => DecodeFile(res.File("Drawable", "drawable", ".png", id));

		public static Task<Bitmap> DecodeResourceAsync(Resources res, int id) => Task.FromResult(DecodeResource(res, id));
	}

	public class Canvas
	{
		readonly SKCanvas sk;

		public Canvas(Bitmap bitmap) { sk = new SKCanvas(bitmap.Sk); }

		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) =>
			sk.DrawImage(SKImage.FromBitmap(bitmap.Sk), src?.Sk ?? bitmap.Sk.Info.Rect, dst.Sk, paint?.Sk);

		public void DrawRect(float left, float top, float right, float bottom, Paint paint) =>
			sk.DrawRect(new SKRect(left, top, right, bottom), paint.Sk);
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable
	{
		// Bounds only place the drawable on a real screen; the stand-in draws no screen.
		public void SetBounds(int left, int top, int right, int bottom) { }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}
}
