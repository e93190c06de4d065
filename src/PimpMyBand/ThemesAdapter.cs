/*
 * Adapts a list of theme options for display, turning each into a single text row showing its
 * label and thumbnail.
 */
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace PimpMyBand
{
	public class ThemesAdapter : ArrayAdapter<ThemeOption>
	{
		LayoutInflater inflater = null;

		public ThemesAdapter (Context context, IList<ThemeOption> objects)
			: base (context, Android.Resource.Layout.SelectDialogItem, Resource.Layout.TextViewTheme, objects)
		{
			inflater = LayoutInflater.From (context);
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			if (convertView == null) {
				// Rows come from the platform's single-TextView layout rather than the layouts
				// given to the base constructor, so the later TextView cast holds.
				convertView = inflater.Inflate (Android.Resource.Layout.SimpleListItem1, null);
			}
			ThemeOption current = GetItem (position);
			TextView view = (TextView)convertView;
			view.SetText (current.Name);
			// The thumbnail is drawn at whatever bounds it already has, because this call does not
			// set them.
			view.SetCompoundDrawables (current.Thumbnail, null, null, null);
			return convertView;
		}
	}
}
