// Stand-in for Android (Mono.Android): views, widgets, layout and menu inflation from the app's
// Resources/ XML, with only the members that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
	public class View
	{
		internal string IdName;
		internal Color? Background;

		public View(Context context) { Context = context; }

		public Context Context { get; }
		public int Id { get; set; }
		public bool Enabled { get; set; } = true;
		public int Width { get; protected set; }
		public int Height { get; protected set; }

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;

		public void SetBackgroundColor(Color color) => Background = color;

		internal void PerformClick()
		{
			if (!Enabled) throw new InvalidOperationException(IdName + " is disabled");
			Click?.Invoke(this, EventArgs.Empty);
		}

		internal void PerformTouch(float x, float y) => Touch?.Invoke(this, new TouchEventArgs(true, new MotionEvent(x, y)));

		internal virtual View Find(int id) => id == Id ? this : null;

		internal virtual IEnumerable<View> All() => new[] { this };

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

		internal override IEnumerable<View> All() => base.All().Concat(Children.SelectMany(c => c.All()));
	}

	public class MotionEvent
	{
		readonly float x, y;
		internal MotionEvent(float x, float y) { this.x = x; this.y = y; }
		public float GetX() => x;
		public float GetY() => y;
	}

	public class LayoutInflater
	{
		readonly Context context;
		LayoutInflater(Context context) { this.context = context; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		/// <summary>
		/// The root argument is ignored: the view is never attached to it, and the new view is
		/// returned. Android, given a non-null root, adds the view to it and returns the root.
		/// </summary>
		public View Inflate(int resource, ViewGroup root)
		{
			// The system's own layouts (ids below the app's 0x7f range) are single TextViews.
			if (resource < 0x7f000000) return new Widget.TextView(context);
			return Build(context.Resources.Xml("Layout", "layout", ".axml", resource), context.Resources);
		}

		View Build(XElement element, Content.Res.Resources res)
		{
			View view = element.Name.LocalName switch
			{
				"Button" => new Widget.Button(context),
				"TextView" => new Widget.TextView(context),
				"ImageView" => new Widget.ImageView(context),
				"View" => new View(context),
				_ => new ViewGroup(context),
			};
			(view.Id, view.IdName) = res.IdOf(element);
			view.Enabled = res.Attribute(element, "enabled") != "false";
			if (view is Widget.TextView text) text.Text = res.Attribute(element, "text");
			if (view is ViewGroup group) group.Children.AddRange(element.Elements().Select(e => Build(e, res)));
			return view;
		}
	}

	public interface IMenuItem
	{
		int ItemId { get; }
	}

	public interface IMenu { }

	class MenuItem : IMenuItem
	{
		public int ItemId { get; set; }
		internal string IdName, Title;
	}

	class Menu : IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();
	}

	public class MenuInflater
	{
		readonly Context context;
		internal MenuInflater(Context context) { this.context = context; }

		public void Inflate(int menuRes, IMenu menu)
		{
			var res = context.Resources;
			foreach (var item in res.Xml("Menu", "menu", ".xml", menuRes).Elements("item"))
			{
				var (id, name) = res.IdOf(item);
				((Menu)menu).Items.Add(new MenuItem { ItemId = id, IdName = name, Title = res.Attribute(item, "title") });
			}
		}
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class TextView : View
	{
		public TextView(Context context) : base(context) { }

		public string Text { get; set; }
		internal Drawable LeftDrawable;

		public void SetText(int resid) => Text = Context.Resources.GetString(resid);

		/// <summary>
		/// Only the left drawable is kept and top, right and bottom are dropped, unlike Android,
		/// which draws all four around the text.
		/// </summary>
		public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => LeftDrawable = left;
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		internal Bitmap Bitmap;

		/// <summary>The view wraps its content: it takes the bitmap's size.</summary>
		public void SetImageBitmap(Bitmap bm)
		{
			Bitmap = bm;
			(Width, Height) = (bm.Width, bm.Height);
		}
	}

	public interface IListAdapter
	{
		int Count { get; }
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public class ArrayAdapter<T> : IListAdapter
	{
		readonly Context context;
		readonly int resource;
		readonly IList<T> objects;

		/// <summary>
		/// textViewResourceId is ignored and GetView casts the whole inflated view to TextView,
		/// whereas Android uses that id to find the TextView inside the layout.
		/// </summary>
		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
		{
			this.context = context;
			this.resource = resource;
			this.objects = objects;
		}

		public int Count => objects.Count;

		public T GetItem(int position) => objects[position];

		public virtual View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = (TextView)(convertView ?? LayoutInflater.From(context).Inflate(resource, parent));
			view.Text = GetItem(position).ToString();
			return view;
		}
	}
}
