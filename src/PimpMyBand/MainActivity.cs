/*
 * Android activity that previews and changes the paired band's Me tile image and colour theme.
 * OnCreate wires three buttons, then ConnectAsync loads the band's current tile and theme into the
 * original fields, and a composite preview is drawn. The user's picks go into the choosed fields,
 * and each pick redraws the preview through UpdatePreview. A pick can be a gallery image cropped
 * by CropImage, a theme from a three-entry list, or a colour from the picker. The save menu item
 * uploads only what differs from the originals. The client lives in the shared BandModel singleton
 * and is cleared in OnDestroy; when loading fails, a bundled sample tile and the violet theme
 * stand in.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using System.Threading.Tasks;
using Microsoft.Band;
using Microsoft.Band.Personalization;
using Microsoft.Band.Tiles;
using Android.Content.PM;
using Android.Provider;
using Android.Net;
using Android.Database;
using Android.Graphics.Drawables;
using PimpMyBand.Cropper;
using PimpMyBand.ColorPicker;

namespace PimpMyBand
{
    /// <summary>
    /// Fixed portrait orientation means rotating the device does not recreate the activity, so the
    /// loaded and chosen images below are not lost that way.
    /// </summary>
    [Activity(
        Label = "Pimp my Band",
        MainLauncher = true,
        Icon = "@drawable/ic_launcher",
		ScreenOrientation = ScreenOrientation.Portrait
        )]

    public class MainActivity : Activity
    {
        /// <summary>
        /// Request codes passed to StartActivityForResult so OnActivityResult can tell the gallery
        /// pick from the crop step.
        /// </summary>
        private const int CHOOSE_PHOTO = 0;
        private const int CROP_PHOTO = 1;

        private Button mButtonChooseWallpaper;
        private Button mButtonChooseColor;
        private Button mButtonPickColor;

        private ImageView mImageMyBand;

        /// <summary>
        /// Tile and theme as last loaded from the band, or the sample fallbacks when loading
        /// failed; ActionSaveBand compares against these by reference to decide what to upload.
        /// </summary>
        private Bitmap originalBandTile;
        private BandTheme originalBandTheme;

        /// <summary>
        /// Current selection shown in the preview and uploaded on save; a null value makes
        /// UpdatePreview fall back to the originals.
        /// </summary>
        private Bitmap choosedBandTile;
        private BandTheme choosedBandTheme;
        /// <summary>
        /// Last palette made with the colour picker; it stays null until the picker is used, and
        /// until then the theme list offers the violet theme in its place.
        /// </summary>
        private BandTheme customBandTheme;

        /// <summary>
        /// Handlers are attached before the await, so the buttons are live while the band data is
        /// still loading behind the progress dialog.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Main);

            mButtonChooseWallpaper = FindViewById<Button>(Resource.Id.btnChooseWallpaper);
            mButtonChooseWallpaper.Click += OnChooseWallpaperClick;

            mButtonChooseColor = FindViewById<Button>(Resource.Id.btnChooseColor);
            mButtonChooseColor.Click += OnChooseColorClick;

            mButtonPickColor = FindViewById<Button>(Resource.Id.btnPickColor);
            mButtonPickColor.Click += OnPickColorClick;

            mImageMyBand = FindViewById<ImageView>(Resource.Id.imageMyBand);

            await ConnectAsync();

            // Copied only after ConnectAsync finishes, so the selection starts equal to what was
            // loaded. Because it is the same reference, saving right away uploads nothing.
            choosedBandTile = originalBandTile;
            choosedBandTheme = originalBandTheme;

            await UpdatePreview(originalBandTile, originalBandTheme);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.options, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Writes the selected menu id to the console output.
            Console.WriteLine(item.ItemId);
            switch (item.ItemId)
            {
                case Resource.Id.btnSaveBand:
                    ActionSaveBand();
                    return true;

                case Resource.Id.btnRefreshBand:
                    ActionRefreshBand();
                    return true;

                case Resource.Id.btnAbout:
                    ActionAbout();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Connects with refresh off, so the original fields are not reloaded and remain the
        /// baseline for the comparisons below. If no connection results, the progress dialog is
        /// simply hidden.
        /// </summary>
        private async void ActionSaveBand()
        {
            await ConnectAsync(false);

            ProgressDialog mDialog = ProgressDialog.Show(this, "Please wait...", "Changing your background...", true);

            if (BandModel.Instance.Connected)
            {
                try
                {
                    // Reference comparison: choosing the default entry in the theme list assigns
                    // originalBandTheme itself, so that theme is not sent again.
                    if ((choosedBandTheme != null) && (choosedBandTheme != originalBandTheme))
                    {
                        await BandModel.Instance.Client.PersonalizationManager.SetThemeTaskAsync(choosedBandTheme);
                    }
                    if ((choosedBandTile != null) && (choosedBandTile != originalBandTile))
                    {
                        // Copies the 310x102 top-left region into a fresh ARGB bitmap. A cropped
                        // tile is already scaled to exactly 310x102, so the whole image is
                        // uploaded; for a larger bitmap only that corner is kept.
                        Bitmap uploadTile = Bitmap.CreateBitmap(310, 102, Bitmap.Config.Argb8888);
                        Canvas mUploadCanvas = new Canvas(uploadTile);

                        mUploadCanvas.DrawBitmap(choosedBandTile, new Rect(0, 0, 310, 102), new Rect(0, 0, 310, 102), null);
                        await BandModel.Instance.Client.PersonalizationManager.SetMeTileImageTaskAsync(uploadTile);
                    }
                    // The success message is shown even when neither the theme nor the tile
                    // differed and nothing was sent.
                    var builder = new AlertDialog.Builder(this);
                    builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                    {
                        ((Dialog)dialog).Dismiss();
                    });
                    builder.SetTitle("Pimp my Band");
                    builder.SetMessage("Background changed successfully");
                    builder.Show();

                }
                catch
                {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                    {
                        ((Dialog)dialog).Dismiss();
                    });
                    builder.SetTitle("Pimp my Band");
                    builder.SetMessage("An error occurred during the process. Please make sure your Band is nearby and paired to your phone.");
                    builder.Show();

                }
            }

            // Reached on success, on failure and when not connected, so the progress dialog never
            // stays open.
            mDialog.Hide();
        }

        /// <summary>
        /// Reloads the originals from the band but fills the selection only where it is null, so
        /// pending picks survive a refresh; the preview is redrawn here only by ConnectAsync's
        /// failure path.
        /// </summary>
        private async void ActionRefreshBand()
        {
            await ConnectAsync();

            if (choosedBandTheme == null)
            {
                choosedBandTheme = originalBandTheme;
            }
            if (choosedBandTile == null)
            {
                choosedBandTile = originalBandTile;
            }
        }

        /// <summary>
        /// Opens the profile through an app URI scheme first; if starting that activity throws, the
        /// same profile opens as a web page.
        /// </summary>
        private void ActionAbout()
        {
            try
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("twitter://user?screen_name=DalroRia")));
            }
            catch (Exception)
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://twitter.com/DalroRia")));
            }
        }

        /// <summary>
        /// Returns true only when a launch intent exists for the companion package. Otherwise it
        /// shows a non-blocking dialog and returns false at once. The dialog's OK button opens the
        /// store listing, falling back to the web listing when no market handler exists.
        /// </summary>
        private bool CheckHealthInstalled()
        {
            Intent mIntent = PackageManager.GetLaunchIntentForPackage("com.microsoft.kapp");
            if (mIntent == null)
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                {
                    ((Dialog)dialog).Dismiss();
                    try
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.microsoft.kapp")));
                    }
                    catch (ActivityNotFoundException)
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.microsoft.kapp")));
                    }
                });
                builder.SetTitle("Pimp my Band");
                builder.SetMessage("You must install Microsoft Health to use this application.");
                builder.Show();
                return false;
            }
            return true;
        }

        /// <summary>
        /// With refresh on, the original tile and theme are reloaded, or replaced by sample
        /// fallbacks on error. With refresh off, only the connection is ensured. Returning early
        /// when the package check fails leaves every field untouched and shows no progress dialog.
        /// </summary>
        private async Task ConnectAsync(bool refresh = true)
        {
            if (!CheckHealthInstalled())
                return;

            ProgressDialog mDialog = ProgressDialog.Show(this, "Please wait...", "Loading data from your Band...", true);
            // Set by any failed step; it suppresses the reload and, with refresh on, triggers the
            // fallback block.
            bool Error = false;
            // An existing connection is reused; a new client is created only for the first paired
            // band, and it is stored only when the connect result is Ok; else it is released and
            // the error falls back as below.
            if (!BandModel.Instance.Connected)
            {
                try
                {
                    // Only the first paired band is used; with none paired, the error dialog is
                    // shown instead.
                    var pairedBands = BandClientManager.Instance.GetPairedBands();
                    if (pairedBands.Length > 0)
                    {
                        var mNewClient = BandClientManager.Instance.Create(this, pairedBands[0]);
                        var connectionResult = await mNewClient.ConnectTaskAsync();
                        if (connectionResult == ConnectionResult.Ok)
                        {
                            BandModel.Instance.Client = mNewClient;
                        }
                        else
                        {
                            await mNewClient.DisconnectTaskAsync();
                            Error = true;
                            var builder = new AlertDialog.Builder(this);
                            builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                            {
                                ((Dialog)dialog).Dismiss();
                            });
                            builder.SetTitle("Pimp my Band");
                            builder.SetMessage("I can't find your Band. Please make sure your Band is nearby and paired to your phone.");
                            builder.Show();
                        }
                    }
                    else
                    {
                        Error = true;
                        var builder = new AlertDialog.Builder(this);
                        builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                        {
                            ((Dialog)dialog).Dismiss();
                        });
                        builder.SetTitle("Pimp my Band");
                        builder.SetMessage("I can't find your Band. Please make sure your Band is nearby and paired to your phone.");
                        builder.Show();
                    }
                }
                catch
                {
                    Error = true;
                    var builder = new AlertDialog.Builder(this);
                    builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                    {
                        ((Dialog)dialog).Dismiss();
                    });
                    builder.SetTitle("Pimp my Band");
                    builder.SetMessage("An error occurred during the process. Please make sure your Band is nearby and paired to your phone.");
                    builder.Show();
                }
            }
            // Reload only runs with refresh on and when no earlier step failed; Connected is
            // checked again because reaching this point does not prove a client was stored.
            if (refresh && !Error)
            {
                try
                {
                    if (BandModel.Instance.Connected)
                    {
                        originalBandTile = await BandModel.Instance.Client.PersonalizationManager.GetMeTileImageTaskAsync();
                        originalBandTheme = await BandModel.Instance.Client.PersonalizationManager.GetThemeTaskAsync();
                    }
                }
                catch
                {
                    Error = true;
                    var builder = new AlertDialog.Builder(this);
                    builder.SetPositiveButton(Resource.String.ok, (dialog, args) =>
                    {
                        ((Dialog)dialog).Dismiss();
                    });
                    builder.SetTitle("Pimp my Band");
                    builder.SetMessage("An error occurred during the process. Please make sure your Band is nearby and paired to your phone.");
                    builder.Show();

                }
            }
            // Error fallback: both the originals and the selection are reset to the bundled sample
            // tile and the violet theme, and the preview is redrawn. With refresh off, a failure
            // changes no fields.
            if (Error && refresh)
            {
                originalBandTile = await BitmapFactory.DecodeResourceAsync(Resources, Resource.Drawable.sample_tile_icon);
                originalBandTheme = BandTheme.VioletTheme;

                choosedBandTile = originalBandTile;
                choosedBandTheme = originalBandTheme;
                await UpdatePreview(choosedBandTile, choosedBandTheme);
            }

            mDialog.Hide();
        }

        /// <summary>
        /// The picker opens on the current theme's base colour. A selected colour becomes a
        /// generated palette, stored both as the custom theme and as the current choice, and the
        /// preview is redrawn.
        /// </summary>
        private void OnChooseColorClick(object sender, EventArgs e)
        {
			ColorPickerDialog cPickerDialog = new ColorPickerDialog (this);
			cPickerDialog.SetInitialColor (choosedBandTheme.BaseColor);
			cPickerDialog.ColorSelected += async (s, args) => {
				customBandTheme = ColorUtilities.GeneratePalette(args.Color);
				choosedBandTheme = customBandTheme;

				await UpdatePreview (choosedBandTile, choosedBandTheme);
			};
			cPickerDialog.Show ();
        }

        /// <summary>
        /// Builds three options: the theme loaded from the band, a palette made from the dominant
        /// colour of the current tile, and the custom palette. Entry 0 is shown preselected.
        /// </summary>
        private void OnPickColorClick(object sender, EventArgs e)
        {
            using (var mBuilder = new AlertDialog.Builder(this))
            {
                BandTheme palette = ColorUtilities.GeneratePalette(ColorUtilities.GetDominantColor(choosedBandTile));
                BandTheme customTheme = customBandTheme ?? BandTheme.VioletTheme;
                var items = new ThemeOption[]
				    {
					    new ThemeOption(Resource.String.theme_default, DrawTheme(originalBandTheme), originalBandTheme),
					    new ThemeOption(Resource.String.theme_computed, DrawTheme(palette), palette),
					    new ThemeOption(Resource.String.theme_custom, DrawTheme(customTheme), customTheme)
				    };
			    mBuilder.SetSingleChoiceItems(new ThemesAdapter(this, items), 0, async (dialog, args) =>
				    {
					    // Which is the index into items, in the order they were built above.
					    ThemeOption item = items[args.Which];

					    choosedBandTheme = item.Theme;

					    // The chosen entry's swatch and name move onto this button, so it shows
					    // the active theme.
					    mButtonPickColor.SetCompoundDrawables(item.Thumbnail, null, null, null);
					    mButtonPickColor.SetText(item.Name);

					    // Only the custom entry enables the colour button: picking index 2 enables
					    // it, while index 0 or 1 disables it.
					    mButtonChooseColor.Enabled = args.Which == 2;

					    await UpdatePreview(choosedBandTile, choosedBandTheme);
					    ((Dialog)dialog).Dismiss();
				    });
			    mBuilder.SetTitle("Select theme");
			    mBuilder.Show();
            }
        }

        /// <summary>
        /// Opens the system picker on external image storage; the result returns to
        /// OnActivityResult with CHOOSE_PHOTO.
        /// </summary>
        private void OnChooseWallpaperClick(object sender, EventArgs e)
        {
            Intent intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            StartActivityForResult(intent, CHOOSE_PHOTO);

        }

        /// <summary>
        /// A two-step flow. The gallery result is turned into a file path and passed to CropImage
        /// with a 310:102 aspect ratio and return-data set. The crop result carries the bitmap in
        /// its data extra, which becomes the chosen tile. Cancelled results are ignored at both
        /// steps.
        /// </summary>
        protected async override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == CHOOSE_PHOTO)
            {
                if (resultCode == Result.Ok)
                {
                    Android.Net.Uri uri = data.Data;
                    string imagepath = GetPath(uri);

                    Intent i = new Intent(this, typeof(CropImage));
                    i.PutExtra("image-path", imagepath);
                    i.PutExtra("scale", true);
                    i.PutExtra("return-data", true);
                    i.PutExtra("aspectX", 310);
                    i.PutExtra("aspectY", 102);

                    StartActivityForResult(i, CROP_PHOTO);
                }
            }
            else if (requestCode == CROP_PHOTO)
            {
                if (resultCode == Result.Ok)
                {
                    var bitmap = data.GetParcelableExtra("data") as Bitmap;
                    if (bitmap != null)
                    {
                        // Scaled with filtering to exactly 310x102, the tile size used by both the
                        // preview and the upload.
                        choosedBandTile = Bitmap.CreateScaledBitmap(bitmap, 310, 102, true);
                        await UpdatePreview(choosedBandTile, choosedBandTheme);
                    }
                }
            }
        }

        /// <summary>
        /// Queries the _data column for the content URI and reads it from the first row.
        /// LoadInBackground is called directly here, so the query runs synchronously on the calling
        /// thread.
        /// </summary>
        private string GetPath(Android.Net.Uri uri)
        {
            string[] projection = new[] { "_data" };
            var loader = new CursorLoader(this, uri, projection, null, null, null);
            ICursor cursor = (ICursor)loader.LoadInBackground();
            int column_index = cursor.GetColumnIndexOrThrow("_data");
            cursor.MoveToFirst();
            string path = cursor.GetString(column_index);
            cursor.Close();
            return path;
        }

        /// <summary>
        /// Null inputs fall back in order: tile to the original, then the bundled sample; theme to
        /// the original, then violet.
        /// </summary>
        private async Task UpdatePreview(Bitmap tile, BandTheme theme)
        {
            if (tile == null)
            {
                tile = originalBandTile;
            }
            if (tile == null)
            {
                tile = await BitmapFactory.DecodeResourceAsync(Resources, Resource.Drawable.sample_tile_icon);
            }
            if (theme == null)
            {
                theme = originalBandTheme;
            }
            if (theme == null)
            {
                theme = BandTheme.VioletTheme;
            }

            Bitmap mBandScreen = await BitmapFactory.DecodeResourceAsync(Resources, Resource.Drawable.sample_icon_default);
            Bitmap mMessageImage = await BitmapFactory.DecodeResourceAsync(Resources, Resource.Drawable.sample_message_image);

            // A 768x298 canvas matching the band-screen image drawn first.
            Bitmap mBandBackground = Bitmap.CreateBitmap(768, 298, Bitmap.Config.Argb8888);
            Paint mPaintBlack = new Paint();
            mPaintBlack.SetARGB(255, 0, 0, 0);
            mPaintBlack.SetStyle(Paint.Style.Fill);

            Paint mPaintBaseColor = new Paint();
            mPaintBaseColor.SetARGB(theme.BaseColor.A, theme.BaseColor.R, theme.BaseColor.G, theme.BaseColor.B);
            mPaintBaseColor.SetStyle(Paint.Style.Fill);

            Canvas mCanvasPreview = new Canvas(mBandBackground);

            mCanvasPreview.DrawBitmap(mBandScreen, new Rect(0, 0, 768, 298), new Rect(0, 0, 768, 298), null);
            // The black frame spans 225..555 by 108..216, which is 330x108. It leaves a 3-pixel
            // border around the 310x102 tile area at 228..538 by 111..213.
            mCanvasPreview.DrawRect(225, 108, 555, 216, mPaintBlack);
            mCanvasPreview.DrawBitmap(tile, new Rect(0, 0, 310, 102), new Rect(228, 111, 538, 213), null);
            // An 11-pixel strip in the theme's base colour sits right of the tile, between 541 and
            // 552.
            mCanvasPreview.DrawRect(541, 111, 552, 213, mPaintBaseColor);
            // The message image is drawn over the tile in the same rectangle, so it appears on top
            // of the chosen wallpaper.
            mCanvasPreview.DrawBitmap(mMessageImage, new Rect(0, 0, 310, 102), new Rect(228, 111, 538, 213), null);
            mImageMyBand.SetImageBitmap(mBandBackground);

            // The button icon uses the choosedBandTheme field rather than the resolved parameter;
            // DrawTheme applies its own null fallback.
            mButtonPickColor.SetCompoundDrawables(DrawTheme(choosedBandTheme), null, null, null);
        }

        /// <summary>
        /// Draws a 66x50 swatch: base colour across x 0..38 and high-contrast colour across 38..50.
        /// Columns 50..66 are left as the new bitmap's transparent pixels.
        /// </summary>
        private BitmapDrawable DrawTheme(BandTheme theme)
        {
            if (theme == null)
            {
                theme = originalBandTheme;
            }
            if (theme == null)
            {
                theme = BandTheme.VioletTheme;
            }
            Bitmap tile = Bitmap.CreateBitmap(66, 50, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(tile);

            Paint paintBase = new Paint();
            paintBase.SetARGB(theme.BaseColor.A, theme.BaseColor.R, theme.BaseColor.G, theme.BaseColor.B);
            paintBase.SetStyle(Paint.Style.Fill);

            Paint paintHighContrast = new Paint();
            paintHighContrast.SetARGB(theme.HighContrastColor.A, theme.HighContrastColor.R, theme.HighContrastColor.G, theme.HighContrastColor.B);
            paintHighContrast.SetStyle(Paint.Style.Fill);

            canvas.DrawRect(0, 0, 38, 50, paintBase);
            canvas.DrawRect(38, 0, 50, 50, paintHighContrast);

            BitmapDrawable mDrawable = new BitmapDrawable(tile);
            // Bounds must be set because SetCompoundDrawables draws a drawable at its current
            // bounds, which start empty.
            mDrawable.SetBounds(0, 0, 66, 50);

            return mDrawable;
        }

        /// <summary>
        /// The disconnect is started without awaiting it, and the shared client is cleared in
        /// finally whether or not that call throws, so the next activity instance connects anew.
        /// Exceptions raised while starting it are only logged.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                if (BandModel.Instance.Connected)
                {
                    BandModel.Instance.Client.DisconnectTaskAsync();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error disconnecting: " + ex);
            }
            finally
            {
                BandModel.Instance.Client = null;
            }

            base.OnDestroy();
        }
    }
}
