/*
 * A dialog for choosing a colour in HSV. The constructor inflates the layout and paints a fixed
 * hue strip once. It then wires touch handlers, each writing one or two parts of the shared mHsv
 * array before calling Update, which repaints the saturation/value square for the current hue and
 * the selected-colour swatch. SetInitialColor seeds mHsv and the current-colour swatch, and OK
 * passes the colour rebuilt from mHsv to ColorSelected subscribers.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace PimpMyBand.ColorPicker
{
    public class ColorSelectedEventArgs : EventArgs
    {
        public ColorSelectedEventArgs(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    /// <summary>
    /// Picks a colour in HSV: the hue slider sets the hue (top to bottom), the area beside it the
    /// saturation (left to right) and the value (top to bottom). OK raises ColorSelected.
    /// </summary>
    public class ColorPickerDialog : Dialog
    {
        /// <summary>
        /// Side of the saturation/value square and height of the hue strip, in bitmap pixels;
        /// touches are mapped through the views' own sizes, not this one.
        /// </summary>
        private const int SIZE = 256;

        private ImageView mHueSlider;
        private ImageView mColorArea;
        private View mCurrentColor;
        private View mSelectedColor;

        /// <summary>
        /// Hue in degrees, saturation and value in [0, 1]. Until SetInitialColor or a touch writes
        /// it, it is all zero, which gives black, and the square stays undrawn.
        /// </summary>
        private float[] mHsv = new float[3];

        public event EventHandler<ColorSelectedEventArgs> ColorSelected;

        public ColorPickerDialog(Context context) : base(context)
        {
            SetContentView(Resource.Layout.DialogColorPicker);

            mHueSlider = FindViewById<ImageView>(Resource.Id.hue_slider);
            mColorArea = FindViewById<ImageView>(Resource.Id.color_area_picker);
            mCurrentColor = FindViewById<View>(Resource.Id.current_color);
            mSelectedColor = FindViewById<View>(Resource.Id.selected_color);

            Bitmap hues = Bitmap.CreateBitmap(32, SIZE, Bitmap.Config.Argb8888);
            for (int y = 0; y < SIZE; y++)
            {
                // Row y gets hue y * 360 / 256, so row 0 is red and row 128 is hue 180.
                Color hue = new Color(Color.HSVToColor(new[] { y * 360f / SIZE, 1f, 1f }));
                for (int x = 0; x < 32; x++)
                {
                    hues.SetPixel(x, y, hue);
                }
            }
            mHueSlider.SetImageBitmap(hues);

            mHueSlider.Touch += (s, e) =>
            {
                // The touch's fraction of the slider height is clamped so drags past either end
                // stay in range, then scaled to stay below 360: halfway down gives hue 179.95.
                mHsv[0] = Math.Clamp(e.Event.GetY() / mHueSlider.Height, 0f, 1f) * 359.9f;
                Update();
            };
            mColorArea.Touch += (s, e) =>
            {
                // Saturation runs from 0 to 1 left to right; value is inverted so the top edge is
                // brightest. A touch a quarter across and a quarter down gives s 0.25, v 0.75.
                mHsv[1] = Math.Clamp(e.Event.GetX() / mColorArea.Width, 0f, 1f);
                mHsv[2] = 1f - Math.Clamp(e.Event.GetY() / mColorArea.Height, 0f, 1f);
                Update();
            };
            FindViewById<Button>(Resource.Id.ok_button).Click += (s, e) =>
            {
                // Raised only on OK, with the colour rebuilt from mHsv; with no subscriber the
                // dialog still closes.
                ColorSelected?.Invoke(this, new ColorSelectedEventArgs(SelectedColor));
                Dismiss();
            };
            FindViewById<Button>(Resource.Id.cancel_button).Click += (s, e) => Dismiss();
        }

        private Color SelectedColor
        {
            get { return new Color(Color.HSVToColor(mHsv)); }
        }

        /// <summary>
        /// Only here does the current-colour swatch change, so it keeps this colour for comparison
        /// while touches change only the selected one.
        /// </summary>
        public void SetInitialColor(Color color)
        {
            Color.ColorToHSV(color, mHsv);
            mCurrentColor.SetBackgroundColor(color);
            Update();
        }

        /// <summary>
        /// Redraws the saturation/value area for the current hue and shows the selected colour.
        /// </summary>
        private void Update()
        {
            // A fresh bitmap on each call. Dividing by SIZE - 1 makes column 255 fully saturated
            // and row 255 value 0.
            Bitmap area = Bitmap.CreateBitmap(SIZE, SIZE, Bitmap.Config.Argb8888);
            for (int y = 0; y < SIZE; y++)
            {
                for (int x = 0; x < SIZE; x++)
                {
                    area.SetPixel(x, y, new Color(Color.HSVToColor(new[] { mHsv[0], x / (SIZE - 1f), 1f - y / (SIZE - 1f) })));
                }
            }
            mColorArea.SetImageBitmap(area);
            mSelectedColor.SetBackgroundColor(SelectedColor);
        }
    }
}
