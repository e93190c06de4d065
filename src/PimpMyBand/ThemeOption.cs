/*
 * Carries one theme choice: a string resource id for its label, a thumbnail image and the Band
 * theme it applies.
 */
using Android.Runtime;
using Android.Graphics.Drawables;
using Microsoft.Band.Tiles;

namespace PimpMyBand
{
	public class ThemeOption
	{
		public ThemeOption (int name,
		                    BitmapDrawable thumbnail,
		                    BandTheme theme)
		{
			Name = name;
			Thumbnail = thumbnail;
			Theme = theme;
		}

		public int Name{ set; get; }

		public BitmapDrawable Thumbnail{ set; get; }

		public BandTheme Theme{ set; get; }
	}
}
