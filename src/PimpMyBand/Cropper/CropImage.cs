/*
 * An activity that crops a bitmap decoded from a file path given in its intent. OnCreate decodes
 * the file, wires the buttons and the touch, sizes the box from the aspect extras and places it
 * through MoveBox. MoveBox keeps the box inside the bitmap and shows a copy with the box outlined;
 * touches convert view coordinates to bitmap ones and call it again. Save cuts from the unmarked
 * original, and both buttons set a result before finishing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace PimpMyBand.Cropper
{
    /// <summary>
    /// Crops the image at "image-path" to the aspect "aspectX":"aspectY". The box starts as the
    /// largest one of that aspect, centred; a touch moves its centre, keeping it inside the image.
    /// Save returns the crop in the "data" extra.
    /// </summary>
    [Activity(Label = "Crop")]
    public class CropImage : Activity
    {
        private ImageView mImageCrop;
        private Bitmap mBitmap;
        /// <summary>
        /// The crop box in bitmap pixels. Width and height are fixed in OnCreate, while left and
        /// top change with every MoveBox.
        /// </summary>
        private int mLeft, mTop, mWidth, mHeight;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            mBitmap = BitmapFactory.DecodeFile(Intent.GetStringExtra("image-path"));
            // A missing or unreadable file gives a cancelled result before any view exists, so
            // none of the handlers below are wired.
            if (mBitmap == null)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }

            SetContentView(Resource.Layout.CropImage);
            mImageCrop = FindViewById<ImageView>(Resource.Id.imageCrop);
            mImageCrop.Touch += OnImageTouch;
            FindViewById<Button>(Resource.Id.buttonSave).Click += OnSaveClick;
            FindViewById<Button>(Resource.Id.buttonDiscard).Click += OnDiscardClick;

            // Both default to 1, a square box, when the caller puts no aspect extra.
            int aspectX = Intent.GetIntExtra("aspectX", 1);
            int aspectY = Intent.GetIntExtra("aspectY", 1);
            // Cross-multiplying compares the image's width/height with aspectX/aspectY without
            // division, and an image narrower than the aspect keeps its full width. For example,
            // 400x300 at 1:1 fails the test, so the else branch makes a 300x300 box.
            if (mBitmap.Width * aspectY <= mBitmap.Height * aspectX)
            {
                mWidth = mBitmap.Width;
                // Integer division can round a very thin result down to 0, and Math.Max keeps at
                // least one pixel.
                mHeight = Math.Max(1, mBitmap.Width * aspectY / aspectX);
            }
            else
            {
                mWidth = Math.Max(1, mBitmap.Height * aspectX / aspectY);
                mHeight = mBitmap.Height;
            }
            // Placing the box here also draws the first outline, so the image is never shown
            // without one.
            MoveBox(mBitmap.Width / 2, mBitmap.Height / 2);
        }

        /// <summary>
        /// Centres the box on (x, y) in bitmap coordinates, kept inside the image, and shows it.
        /// </summary>
        private void MoveBox(int x, int y)
        {
            // Clamp needs a max of at least the min; the box never exceeds the bitmap, so this
            // holds. With a 400-wide image and a 300-wide box, x 20 gives -130, clamped to 0, and
            // x 380 gives 230, clamped to 100.
            mLeft = Math.Clamp(x - mWidth / 2, 0, mBitmap.Width - mWidth);
            mTop = Math.Clamp(y - mHeight / 2, 0, mBitmap.Height - mHeight);

            // Drawing on a copy keeps the outline out of mBitmap, which Save crops from.
            Bitmap shown = Bitmap.CreateBitmap(mBitmap);
            Paint paint = new Paint();
            paint.SetARGB(255, 255, 255, 255);
            paint.SetStyle(Paint.Style.Stroke);
            // Right and bottom are the last pixels inside the box, hence the -1.
            new Canvas(shown).DrawRect(mLeft, mTop, mLeft + mWidth - 1, mTop + mHeight - 1, paint);
            mImageCrop.SetImageBitmap(shown);
        }

        private void OnImageTouch(object sender, View.TouchEventArgs e)
        {
            // View coordinates are scaled to bitmap ones by the ratio of the two sizes, so a touch
            // at the view's centre maps to the bitmap's centre.
            MoveBox((int)(e.Event.GetX() * mBitmap.Width / mImageCrop.Width),
                    (int)(e.Event.GetY() * mBitmap.Height / mImageCrop.Height));
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            Intent result = new Intent();
            // Cut from the unmarked original at the box's last position.
            result.PutExtra("data", Bitmap.CreateBitmap(mBitmap, mLeft, mTop, mWidth, mHeight));
            SetResult(Result.Ok, result);
            Finish();
        }

        private void OnDiscardClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }
    }
}
