// Stand-in for the Microsoft Band SDK and for the band itself, a device. The band is the folder
// named by the environment variable BAND_DIR, out of range while that folder is missing: metile.png is its Me tile, theme.txt its theme
// (six #AARRGGBB lines: base, highlight, lowlight, secondary text, high contrast, muted). Each
// operation prints one "[band] ..." line.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Microsoft.Band.Personalization;
using Microsoft.Band.Tiles;

namespace Microsoft.Band
{
	public enum ConnectionResult { Ok, Timeout }

	public interface IBandInfo { }

	public interface IBandClient
	{
		bool IsConnected { get; }
		IBandPersonalizationManager PersonalizationManager { get; }
		Task<ConnectionResult> ConnectTaskAsync();
		Task DisconnectTaskAsync();
	}

	public class BandClientManager
	{
		public static BandClientManager Instance { get; } = new BandClientManager();

		/// <summary>One band when BAND_DIR is set, else none.</summary>
		public IBandInfo[] GetPairedBands()
		{
			var folder = Environment.GetEnvironmentVariable("BAND_DIR");
			var bands = !string.IsNullOrEmpty(folder) ? new IBandInfo[] { new BandInfo(folder) } : new IBandInfo[0];
			Console.WriteLine($"[band] {bands.Length} paired band(s)");
			return bands;
		}

		public IBandClient Create(Context context, IBandInfo info) => new BandClient(((BandInfo)info).Folder);
	}

	class BandInfo : IBandInfo
	{
		internal BandInfo(string folder) { Folder = folder; }
		internal string Folder { get; }
	}

	class BandClient : IBandClient, IBandPersonalizationManager
	{
		readonly string folder;

		internal BandClient(string folder) { this.folder = folder; }

		public bool IsConnected { get; private set; }

		public IBandPersonalizationManager PersonalizationManager => this;

		string Path(string file) => IsConnected ? System.IO.Path.Combine(folder, file) : throw new InvalidOperationException("the band is not connected");

		public Task<ConnectionResult> ConnectTaskAsync()
		{
			IsConnected = Directory.Exists(folder);
			Console.WriteLine(IsConnected ? "[band] connected" : "[band] connection timed out");
			return Task.FromResult(IsConnected ? ConnectionResult.Ok : ConnectionResult.Timeout);
		}

		public Task DisconnectTaskAsync()
		{
			IsConnected = false;
			Console.WriteLine("[band] disconnected");
			return Task.CompletedTask;
		}

		public Task<Bitmap> GetMeTileImageTaskAsync()
		{
			var tile = BitmapFactory.DecodeFile(Path("metile.png")) ?? throw new IOException("the band's Me tile can't be read");
			Console.WriteLine($"[band] read the Me tile, {tile.Width}x{tile.Height}");
			return Task.FromResult(tile);
		}

		public Task SetMeTileImageTaskAsync(Bitmap image)
		{
			if (image.Width != 310 || image.Height != 102) throw new ArgumentException("the Me tile must be 310x102");
			using (var stream = File.Create(Path("metile.png")))
				image.Compress(Bitmap.CompressFormat.Png, 100, stream);
			Console.WriteLine("[band] wrote the Me tile");
			return Task.CompletedTask;
		}

		public Task<BandTheme> GetThemeTaskAsync()
		{
			var colors = File.ReadAllLines(Path("theme.txt")).Where(l => l.Trim() != "").Select(l => Color.ParseColor(l.Trim())).ToArray();
			if (colors.Length != 6) throw new FormatException("theme.txt must hold six colours");
			Console.WriteLine("[band] read the theme, base " + colors[0]);
			return Task.FromResult(new BandTheme(colors[0], colors[1], colors[2], colors[3], colors[4], colors[5]));
		}

		public Task SetThemeTaskAsync(BandTheme theme)
		{
			File.WriteAllLines(Path("theme.txt"), new[] { theme.BaseColor, theme.HighlightColor, theme.LowlightColor,
				theme.SecondaryTextColor, theme.HighContrastColor, theme.MutedColor }.Select(c => c.ToString()));
			Console.WriteLine("[band] wrote the theme, base " + theme.BaseColor);
			return Task.CompletedTask;
		}
	}
}

namespace Microsoft.Band.Personalization
{
	public interface IBandPersonalizationManager
	{
		Task<Bitmap> GetMeTileImageTaskAsync();
		Task SetMeTileImageTaskAsync(Bitmap image);
		Task<BandTheme> GetThemeTaskAsync();
		Task SetThemeTaskAsync(BandTheme theme);
	}
}

namespace Microsoft.Band.Tiles
{
	public class BandTheme
	{
		public BandTheme(Color baseColor, Color highlightColor, Color lowlightColor, Color secondaryTextColor, Color highContrastColor, Color mutedColor)
		{
			BaseColor = baseColor;
			HighlightColor = highlightColor;
			LowlightColor = lowlightColor;
			SecondaryTextColor = secondaryTextColor;
			HighContrastColor = highContrastColor;
			MutedColor = mutedColor;
		}

		public Color BaseColor { get; }
		public Color HighlightColor { get; }
		public Color LowlightColor { get; }
		public Color SecondaryTextColor { get; }
		public Color HighContrastColor { get; }
		public Color MutedColor { get; }

		public static BandTheme VioletTheme { get; } = new BandTheme(Color.ParseColor("#FF8A2BE2"), Color.ParseColor("#FFA65FEA"),
			Color.ParseColor("#FF6A1FB0"), Color.ParseColor("#FF9A8AA8"), Color.ParseColor("#FFC080FF"), Color.ParseColor("#FF5E4A70"));
	}
}
