// Stand-in for Android (Mono.Android): the phone itself, as the launcher and the tests use it.
// It holds the activity stack and the dialogs shown, and acts as the user: clicks, touches, menu
// items, dialog choices, the gallery's pick and the back key. All of it runs on the caller's
// thread; there is one phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Android
{
	public static class Phone
	{
		static readonly List<Activity> activities = new List<Activity>();
		internal static readonly List<Dialog> Dialogs = new List<Dialog>();
		static (Activity caller, int requestCode, Net.Uri media)? pick;

		static Activity Top => activities.LastOrDefault() ?? throw new InvalidOperationException("no activity is running");
		static Dialog TopDialog => Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is shown");

		/// <summary>Launches the app's activity whose [Activity] has MainLauncher = true.</summary>
		public static void Start(Assembly app)
		{
			Quit();
			var main = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Launch((Activity)Activator.CreateInstance(main), new Intent(), null, 0);
		}

		internal static void Launch(Activity activity, Intent intent, Activity caller, int requestCode)
		{
			activity.Intent = intent;
			activity.Caller = caller;
			activity.RequestCode = requestCode;
			activities.Add(activity);
			activity.Create();
		}

		internal static void Finish(Activity activity)
		{
			if (!activities.Remove(activity)) return;
			Dialogs.RemoveAll(d => d.Context == activity);
			activity.Caller?.ActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
			activity.Destroy();
		}

		internal static void AwaitPick(Activity caller, int requestCode, Net.Uri media)
		{
			pick = (caller, requestCode, media);
			Console.WriteLine("[gallery] pick a photo");
		}

		/// <summary>Picks FILE, a photo on external storage, in the gallery, or cancels the pick when it is null.</summary>
		public static void Pick(string file)
		{
			var (caller, requestCode, media) = pick ?? throw new InvalidOperationException("the gallery is not open");
			if (file != null && !File.Exists(file)) throw new FileNotFoundException("no such photo", file);
			if (file != null && media.ToString() != Provider.MediaStore.Images.Media.ExternalContentUri.ToString())
				throw new FileNotFoundException("the gallery lists " + media + " only", file);
			pick = null;
			if (file == null)
				caller.ActivityResult(requestCode, Result.Canceled, null);
			else
				caller.ActivityResult(requestCode, Result.Ok, new Intent(null, Provider.MediaStore.Add(Path.GetFullPath(file))));
		}

		/// <summary>The view with that Resource.Id name, in the top dialog first.</summary>
		public static View Find(string id)
		{
			int value = Top.Resources.Id(id);
			return Dialogs.Select(d => d.Content?.Find(value)).LastOrDefault(v => v != null) ?? Top.Content?.Find(value)
				?? throw new InvalidOperationException("no view " + id + " on the screen");
		}

		public static void Click(string id) => Find(id).PerformClick();

		public static void Touch(string id, float x, float y) => Find(id).PerformTouch(x, y);

		public static void Menu(string id)
		{
			var item = Top.Menu.Items.FirstOrDefault(i => i.ItemId == Top.Resources.Id(id)) ?? throw new InvalidOperationException("no menu item " + id);
			Top.OnOptionsItemSelected(item);
		}

		/// <summary>Chooses item N of the top dialog's list.</summary>
		public static void Choose(int n)
		{
			var dialog = TopDialog;
			if (dialog.Items == null || n < 0 || n >= dialog.Items.Count) throw new InvalidOperationException("no item " + n);
			dialog.ItemHandler?.Invoke(dialog, new DialogClickEventArgs(n));
		}

		/// <summary>The top dialog's positive button; the dialog closes after it.</summary>
		public static void Ok()
		{
			var dialog = TopDialog;
			if (dialog.ButtonText == null) throw new InvalidOperationException("the dialog has no OK button");
			dialog.ButtonHandler?.Invoke(dialog, new DialogClickEventArgs(-1));
			dialog.Dismiss();
		}

		/// <summary>Closes the top dialog, else finishes the top activity.</summary>
		public static void Back()
		{
			if (Dialogs.Count > 0) TopDialog.Dismiss();
			else Top.Finish();
		}

		/// <summary>Destroys every activity, the top first.</summary>
		public static void Quit()
		{
			Dialogs.Clear();
			pick = null;
			for (int i = activities.Count - 1; i >= 0; i--)
			{
				var activity = activities[i];
				activities.RemoveAt(i);
				activity.Destroy();
			}
		}

		/// <summary>Writes an ImageView's bitmap, or a TextView's left compound drawable, as PNG.</summary>
		public static void Save(string id, string file)
		{
			var bitmap = Find(id) switch
			{
				ImageView image => image.Bitmap,
				TextView text => (text.LeftDrawable as BitmapDrawable)?.Bitmap,
				_ => null,
			} ?? throw new InvalidOperationException(id + " shows no bitmap");
			using var stream = File.Create(file);
			bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
		}

		public static string Screen()
		{
			var text = new StringBuilder("[screen] " + Top.GetType().Name + "\n");
			foreach (var view in Top.Content?.All() ?? Enumerable.Empty<View>())
				if (view.IdName != null) text.Append("  " + Describe(view) + "\n");
			foreach (var item in Top.Menu.Items)
				text.Append($"  menu {item.IdName} \"{item.Title}\"\n");
			foreach (var dialog in Dialogs)
				text.Append(Describe(dialog));
			return text.ToString();
		}

		internal static string Describe(Dialog dialog)
		{
			var text = new StringBuilder("[dialog] " + string.Join(": ", new[] { dialog.Title ?? dialog.GetType().Name, dialog.Message }.Where(s => s != null)) + "\n");
			foreach (var view in dialog.Content?.All() ?? Enumerable.Empty<View>())
				if (view.IdName != null) text.Append("  " + Describe(view) + "\n");
			for (int i = 0; i < (dialog.Items?.Count ?? 0); i++)
				text.Append($"  {i} ({(i == dialog.CheckedItem ? "*" : " ")}) {Describe(dialog.Items.GetView(i, null, null))}\n");
			if (dialog.ButtonText != null) text.Append($"  [{dialog.ButtonText}]\n");
			return text.ToString();
		}

		static string Describe(View view)
		{
			var text = new StringBuilder(view.IdName == null ? "" : view.IdName + " ").Append(view.GetType().Name);
			if (view is TextView textView)
			{
				text.Append($" \"{textView.Text}\"");
				if (textView.LeftDrawable is BitmapDrawable drawable) text.Append(" " + Describe(drawable.Bitmap));
			}
			if (view is ImageView image && image.Bitmap != null) text.Append(" " + Describe(image.Bitmap));
			if (view.Background is Color color) text.Append(" " + color);
			if (!view.Enabled) text.Append(" disabled");
			return text.ToString();
		}

		/// <summary>Its size and, when its middle row has few colours, their runs.</summary>
		static string Describe(Bitmap bitmap)
		{
			var runs = new List<(int from, int color)>();
			for (int x = 0; x < bitmap.Width && runs.Count <= 4; x++)
				if (bitmap.GetPixel(x, bitmap.Height / 2) is var color && (runs.Count == 0 || runs[^1].color != color))
					runs.Add((x, color));
			var colors = runs.Count > 4 ? "" : ": " + string.Join(", ", runs.Select((r, i) =>
				$"{r.from}-{(i + 1 < runs.Count ? runs[i + 1].from : bitmap.Width) - 1} {new Color(r.color)}"));
			return $"[{bitmap.Width}x{bitmap.Height}{colors}]";
		}
	}
}
