using System;
using System.IO;
using Android;
using Android.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PimpMyBand.Tests
{
    /// <summary>Each job driven through Phone, as the launcher does.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Violet is the strip colour the tests expect whenever the band's theme is not used, as in
        /// the fallback and the untouched custom theme; BandBlue fills the fixture tile from its
        /// top row.
        /// </summary>
        const string Violet = "#FF8A2BE2", BandBlue = "#FF1478C8";
        readonly StringWriter output = new StringWriter();
        readonly string dir = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// The band's storage as the app is told of it through BAND_DIR; tests delete it to act as
        /// a band that cannot be reached.
        /// </summary>
        string Band => Path.Combine(dir, "band");

        public JobTests()
        {
            // Captures the [band], [dialog] and [view] lines that the asserts search for.
            Console.SetOut(output);
            Directory.CreateDirectory(Band);
            // A tile mostly blue, with a brighter yellow minority.
            Png(Path.Combine(Band, "metile.png"), 310, 102, (0, BandBlue), (80, "#FFFAFA00"));
            // One colour per line; the first, #FF112233, is the base that Start expects on the
            // strip and the swatch, and the save tests check that first line and the count of six.
            File.WriteAllText(Path.Combine(Band, "theme.txt"), "#FF112233\n#FF223344\n#FF000011\n#FF888888\n#FFFFFFFF\n#FF444444\n");
        }

        public void Dispose()
        {
            Phone.Quit();
            Directory.Delete(dir, true);
        }

        void Start(string packages = "com.microsoft.kapp", bool band = true)
        {
            // Packages are comma-separated; a null BAND_DIR stands for an unpaired band. Both are
            // set before Phone.Start creates the main activity.
            Environment.SetEnvironmentVariable("ANDROID_PACKAGES", packages);
            Environment.SetEnvironmentVariable("BAND_DIR", band ? Band : null);
            Phone.Start(typeof(MainActivity).Assembly);
        }

        /// <summary>Horizontal stripes, each from its top row down.</summary>
        static void Png(string path, int width, int height, params (int top, string color)[] stripes)
        {
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            foreach (var (top, color) in stripes)
                new Canvas(bitmap).DrawRect(0, top, width, height, new Paint { Color = Color.ParseColor(color) });
            using var stream = File.Create(path);
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
        }

        string Pixel(string id, int x, int y)
        {
            // The view's bitmap goes through a PNG file and back, so the colour read is what
            // Phone.Save writes: an ImageView's bitmap or a button's left drawable.
            var file = Path.Combine(dir, id + ".png");
            Phone.Save(id, file);
            return new Color(BitmapFactory.DecodeFile(file).GetPixel(x, y)).ToString();
        }

        /// <summary>
        /// The preview point that the tests expect to show the current theme's base colour.
        /// </summary>
        string Strip => Pixel("imageMyBand", 545, 150);

        [Fact]
        public void StartReadsTheBandIntoThePreview()
        {
            Start();
            Assert.Contains("[band] connected", output.ToString());
            Assert.Equal(BandBlue, Pixel("imageMyBand", 300, 150));
            Assert.Equal("#FF112233", Strip);
            // The button's swatch has columns 0-37 in the base colour and, from column 38, the
            // next colour, here the white from the theme file.
            Assert.Equal("#FF112233", Pixel("btnPickColor", 37, 25));
            Assert.Equal("#FFFFFFFF", Pixel("btnPickColor", 38, 25));
        }

        [Theory]
        [InlineData("unpaired", "I can't find your Band.")]
        [InlineData("out of range", "I can't find your Band.")]
        [InlineData("paired", "An error occurred during the process.")]
        public void UnreadableBandFallsBackToTheSample(string band, string message)
        {
            // The tile is removed in every case. For unpaired, BAND_DIR is also left unset; for
            // out of range, the folder is deleted while BAND_DIR still names it; for paired, the
            // theme file stays.
            File.Delete(Path.Combine(Band, "metile.png"));
            if (band == "out of range") Directory.Delete(Band, true);
            Start(band: band != "unpaired");
            Assert.Contains("[dialog] Pimp my Band: " + message, output.ToString());
            Assert.Equal(Violet, Strip);
        }

        [Theory]
        [InlineData("", "https://play.google.com/store/apps/details?id=com.microsoft.kapp")]
        [InlineData("com.android.vending", "market://details?id=com.microsoft.kapp")]
        public void HealthMissingOffersTheStore(string packages, string store)
        {
            Start(packages);
            Assert.Contains("You must install Microsoft Health to use this application.", output.ToString());
            // OK on the missing-Health dialog opens the store: the web page when the Play Store
            // package is not listed, the market: link when it is.
            Phone.Ok();
            Assert.Contains("[view] " + store, output.ToString());
            Assert.Equal(Violet, Strip);
        }

        [Theory]
        [InlineData("com.microsoft.kapp", "https://twitter.com/DalroRia")]
        [InlineData("com.microsoft.kapp,com.twitter.android", "twitter://user?screen_name=DalroRia")]
        public void AboutOpensTheProfile(string packages, string page)
        {
            Start(packages);
            // The Twitter app link is expected only when its package is listed; otherwise the web
            // profile.
            Phone.Menu("btnAbout");
            Assert.Contains("[view] " + page, output.ToString());
        }

        [Fact]
        public void PickThemeOffersComputedAndCustom()
        {
            Start();
            Phone.Click("btnPickColor");
            // Screen lists dialog items as index, check mark and view; item 0, the band theme, is
            // checked at start.
            Assert.Contains("0 (*) TextView \"Band theme\"", Phone.Screen());
            Phone.Choose(1);
            // Item 1, the computed theme, puts BandBlue, the tile's dominant colour, on the swatch
            // and strip.
            Assert.Contains($"btnPickColor Button \"Computed theme\" [66x50: 0-37 {BandBlue}", Phone.Screen());
            Assert.Equal(BandBlue, Strip);
            // Clicking the custom colour button now throws, because Phone.Click throws on a view
            // that is disabled or not found.
            Assert.Throws<InvalidOperationException>(() => Phone.Click("btnChooseColor"));
            Phone.Click("btnPickColor");
            Phone.Choose(2);
            Assert.Equal(Violet, Strip);
            // Choosing the custom theme enables it again, so no view on the screen is disabled.
            Assert.DoesNotContain("disabled", Phone.Screen());
        }

        [Fact]
        public void CustomColourMakesThePalette()
        {
            Start();
            Phone.Click("btnPickColor");
            Phone.Choose(2);
            Phone.Click("btnChooseColor");
            // The colour dialog opens on the current custom colour.
            Assert.Contains("current_color View " + Violet, Phone.Screen());
            Phone.Touch("hue_slider", 10, 0);
            Phone.Touch("color_area_picker", 128, 0);
            // These two touches give the colour below only as the app's picker maps them.
            Assert.Contains("selected_color View #FFFF8080", Phone.Screen());
            Phone.Click("ok_button");
            Assert.Equal("#FFFF8080", Strip);
            Phone.Click("btnChooseColor");
            Phone.Touch("color_area_picker", 0, 255);
            // Cancelling after a move keeps the colour accepted before.
            Phone.Click("cancel_button");
            Assert.Equal("#FFFF8080", Strip);
            Phone.Click("btnPickColor");
            // The custom item's swatch now starts with the new base, followed from column 38 by
            // another colour of its palette.
            Assert.Contains("2 ( ) TextView \"Custom theme\" [66x50: 0-37 #FFFF8080, 38-49 #FFFF0000", Phone.Screen());
        }

        string Photo()
        {
            // Rows 0-159 are red, 160-439 green and 440-599 blue, so a centred crop sees only
            // green, while one moved to the bottom reaches blue.
            var photo = Path.Combine(dir, "photo.png");
            // The largest centred 310:102 box of 800x600 is 800x263, rows 168 or 169 on: all green.
            Png(photo, 800, 600, (0, "#FFFF0000"), (160, "#FF00FF00"), (440, "#FF0000FF"));
            return photo;
        }

        void PickPhoto()
        {
            Phone.Click("btnChooseWallpaper");
            Phone.Pick(Photo());
        }

        [Fact]
        public void WallpaperCropsThePhotoIntoTheTile()
        {
            Start();
            PickPhoto();
            Phone.Click("buttonSave");
            // Both preview points lie inside the tile area and show the green of the centred crop.
            Assert.Equal("#FF00FF00", Pixel("imageMyBand", 228, 111));
            Assert.Equal("#FF00FF00", Pixel("imageMyBand", 537, 212));
            PickPhoto();
            // A touch at the bottom of the crop view moves the box down, so the saved tile ends in
            // blue rows.
            Phone.Touch("imageCrop", 400, 599);
            Phone.Click("buttonSave");
            Assert.Equal("#FF0000FF", Pixel("imageMyBand", 537, 212));
            Phone.Menu("btnSaveBand");
            var tile = BitmapFactory.DecodeFile(Path.Combine(Band, "metile.png"));
            // Saving writes the 310x102 tile into the band folder, and its bottom-right pixel
            // keeps the moved crop's blue.
            Assert.Equal((310, 102, "#FF0000FF"), (tile.Width, tile.Height, new Color(tile.GetPixel(309, 101)).ToString()));
        }

        [Theory]
        [InlineData("pick")]
        [InlineData("discard")]
        [InlineData("not an image")]
        public void CancelledWallpaperChangesNothing(string how)
        {
            Start();
            var notes = Path.Combine(dir, "notes.png");
            File.WriteAllText(notes, "text");
            Phone.Click("btnChooseWallpaper");
            // Three ways to change nothing: cancel the gallery, discard a picked photo, or pick a
            // file that only holds text.
            Phone.Pick(how == "pick" ? null : how == "discard" ? Photo() : notes);
            if (how == "discard") Phone.Click("buttonDiscard");
            // After each, the main activity is on top again and the preview still shows the band's
            // tile.
            Assert.StartsWith("[screen] MainActivity", Phone.Screen());
            Assert.Equal(BandBlue, Pixel("imageMyBand", 300, 150));
        }

        [Fact]
        public void SaveUploadsOnlyWhatWasChosen()
        {
            Start();
            Phone.Menu("btnSaveBand");
            Assert.Contains("Background changed successfully", output.ToString());
            // With nothing chosen, the save reports success yet writes nothing to the band.
            Assert.DoesNotContain("[band] wrote", output.ToString());
            Phone.Click("btnPickColor");
            Phone.Choose(1);
            Phone.Menu("btnSaveBand");
            // After the computed theme is chosen, the save puts BandBlue first and keeps all six
            // lines.
            Assert.StartsWith(BandBlue, File.ReadAllText(Path.Combine(Band, "theme.txt")));
            Assert.Equal(6, File.ReadAllLines(Path.Combine(Band, "theme.txt")).Length);
            Directory.Delete(Band, true);
            Phone.Menu("btnSaveBand");
            // With the folder gone, the save fails and the error dialog with its OK button is the
            // last output.
            Assert.EndsWith("An error occurred during the process. Please make sure your Band is nearby and paired to your phone.\n  [OK]\n", output.ToString());
        }

        [Fact]
        public void RefreshRereadsTheBandAndKeepsTheChoice()
        {
            Start();
            Phone.Click("btnPickColor");
            Phone.Choose(1);
            // The band's base changes behind the app. The refresh reads it, yet the computed theme
            // stays chosen and is what the save writes.
            File.WriteAllText(Path.Combine(Band, "theme.txt"), "#FF445566\n#FF223344\n#FF000011\n#FF888888\n#FFFFFFFF\n#FF444444\n");
            Phone.Menu("btnRefreshBand");
            Assert.Contains("[band] read the theme, base #FF445566", output.ToString());
            Phone.Menu("btnSaveBand");
            Assert.StartsWith(BandBlue, File.ReadAllText(Path.Combine(Band, "theme.txt")));
        }

        [Fact]
        public void QuitDisconnectsTheBand()
        {
            Start();
            Assert.True(BandModel.Instance.Connected);
            // Phone.Quit destroys every activity; the test expects this to disconnect the shared
            // BandModel and clear its client.
            Phone.Quit();
            Assert.Contains("[band] disconnected", output.ToString());
            Assert.Null(BandModel.Instance.Client);
        }
    }
}
