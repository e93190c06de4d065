// Stand-in for Android (Mono.Android), the host this app runs in: activities, dialogs, intents,
// resources and the media store, with only the members that the app calls. Phone.cs drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android
{
	public static class Resource
	{
		// The system's list item layouts, each a single TextView.
		public static class Layout
		{
			public const int SimpleListItem1 = 17367043;
			public const int SelectDialogItem = 17367057;
		}
	}
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}

	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
	public class Bundle { }

	public interface IParcelable { }
}

namespace Android.Net
{
	public class Uri
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		/// <summary>
		/// A text without a colon gives the whole text as its scheme here, whereas Android's Uri
		/// gives null for a relative URI.
		/// </summary>
		public string Scheme => text.Split(':')[0];
		public override string ToString() => text;
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Portrait }

	public class PackageManager
	{
		internal static bool Installed(string package) =>
			(Environment.GetEnvironmentVariable("ANDROID_PACKAGES") ?? "").Split(',').Contains(package);

		/// <summary>
		/// Returns an empty intent for a listed package, while Android's carries the package's
		/// launcher activity; both give null otherwise.
		/// </summary>
		public Intent GetLaunchIntentForPackage(string packageName) => Installed(packageName) ? new Intent() : null;
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// An id names the constants of the app's Resource class that hold it; the first of those
	/// names with a file under Resources/ in the app's folder is the resource.
	/// </summary>
	public class Resources
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		readonly Type designer;
		readonly string folder;

		internal Resources(Assembly app)
		{
			designer = app.GetType(app.GetCustomAttribute<Runtime.ResourceDesignerAttribute>().FullName);
			folder = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
		}

		IEnumerable<string> Names(string kind, int id) => designer.GetNestedType(kind).GetFields()
			.Where(f => f.IsLiteral && (int)f.GetRawConstantValue() == id).Select(f => f.Name);

		internal XElement Xml(string kind, string dir, string extension, int id) => XElement.Load(File(kind, dir, extension, id));

		internal string File(string kind, string dir, string extension, int id) =>
			Names(kind, id).Select(name => Path.Combine(folder, dir, name + extension)).FirstOrDefault(System.IO.File.Exists)
			?? throw new NotFoundException($"{kind} resource ID #0x{id:x}");

		internal int Id(string name, string kind = "Id") =>
			(int)(designer.GetNestedType(kind).GetField(name)?.GetRawConstantValue() ?? throw new NotFoundException(kind + " " + name));

		public string GetString(int id)
		{
			var names = Names("String", id).ToList();
			return XElement.Load(Path.Combine(folder, "values", "strings.xml")).Elements("string")
				.FirstOrDefault(e => names.Contains((string)e.Attribute("name")))?.Value
				?? throw new NotFoundException($"String resource ID #0x{id:x}");
		}

		internal string Attribute(XElement element, string name)
		{
			var value = (string)element.Attribute(android + name);
			return value != null && value.StartsWith("@string/") ? GetString(Id(value.Substring(8), "String")) : value;
		}

		/// <summary>The id that android:id="@+id/NAME" declares, and its name.</summary>
		internal (int, string) IdOf(XElement element)
		{
			var name = ((string)element.Attribute(android + "id"))?.Split('/')[1];
			return name == null ? (0, null) : (Id(name), name);
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}

namespace Android.Content
{
	public class Context
	{
		Resources resources;
		public Resources Resources => resources ??= new Resources(GetType().Assembly);
		public PackageManager PackageManager { get; } = new PackageManager();
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionPick = "android.intent.action.PICK";
		readonly Dictionary<string, object> extras = new Dictionary<string, object>();

		public Intent() { }
		public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// Only the class is kept here, and packageContext is ignored, whereas Android uses it for
		/// the component's package.
		/// </summary>
		public Intent(Context packageContext, Type type) { Component = type; }

		public string Action { get; }
		public Net.Uri Data { get; }
		internal Type Component { get; }

		Intent Put(string name, object value) { extras[name] = value; return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable value) => Put(name, value);
		public string GetStringExtra(string name) => extras.GetValueOrDefault(name) as string;
		public int GetIntExtra(string name, int defaultValue) => extras.GetValueOrDefault(name) as int? ?? defaultValue;
		public IParcelable GetParcelableExtra(string name) => extras.GetValueOrDefault(name) as IParcelable;
	}

	/// <summary>Queries the media store: one row, the projection's columns, for a picked image.</summary>
	public class CursorLoader
	{
		readonly Net.Uri uri;
		readonly string[] projection;

		/// <summary>
		/// The selection, selectionArgs and sortOrder arguments are ignored here, whereas Android's
		/// loader passes them on to the content resolver's query.
		/// </summary>
		public CursorLoader(Context context, Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			this.uri = uri;
			this.projection = projection;
		}

		public object LoadInBackground()
		{
			var path = Provider.MediaStore.Files.GetValueOrDefault(uri.ToString());
			return new Database.Cursor(projection, path == null ? null : projection.Select(c => c == "_data" ? path : null).ToArray());
		}
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		/// <summary>The stand-in's media store: content URI to file path.</summary>
		internal static readonly Dictionary<string, string> Files = new Dictionary<string, string>();

		internal static Net.Uri Add(string path)
		{
			var uri = $"{Images.Media.ExternalContentUri}/{Files.Count + 1}";
			Files[uri] = path;
			return Net.Uri.Parse(uri);
		}

		public static class Images
		{
			public static class Media
			{
				public static Net.Uri ExternalContentUri { get; } = Net.Uri.Parse("content://media/external/images/media");
			}
		}
	}
}

namespace Android.Database
{
	public interface ICursor
	{
		int GetColumnIndexOrThrow(string columnName);
		bool MoveToFirst();
		string GetString(int columnIndex);
		void Close();
	}

	/// <summary>One row, or none.</summary>
	class Cursor : ICursor
	{
		readonly string[] columns, row;

		internal Cursor(string[] columns, string[] row) { this.columns = columns; this.row = row; }

		public int GetColumnIndexOrThrow(string columnName) =>
			Array.IndexOf(columns, columnName) is var i && i >= 0 ? i : throw new ArgumentException("column '" + columnName + "' does not exist");

		public bool MoveToFirst() => row != null;

		public string GetString(int columnIndex) => row[columnIndex];

		/// <summary>
		/// Releases nothing here, unlike an Android cursor, which frees its data on close.
		/// </summary>
		public void Close() { }
	}
}

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Activity : Context
	{
		internal View Content;
		internal readonly Menu Menu = new Menu();
		internal Activity Caller;
		internal int RequestCode;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;

		public Intent Intent { get; internal set; }
		public MenuInflater MenuInflater => new MenuInflater(this);

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		protected virtual void OnDestroy() { }

		/// <summary>
		/// The options menu is built straight after OnCreate here, whereas Android calls
		/// OnCreateOptionsMenu later, once the activity's menu is first needed.
		/// </summary>
		internal void Create() { OnCreate(null); OnCreateOptionsMenu(Menu); }
		internal void Destroy() => OnDestroy();
		internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

		public void SetContentView(int layoutResID) => Content = LayoutInflater.From(this).Inflate(layoutResID, null);
		public T FindViewById<T>(int id) where T : View => (T)Content?.Find(id);

		public void StartActivity(Intent intent)
		{
			// Only view intents with an http, https, twitter or market URI are handled here, and
			// they are only printed, whereas Android starts any activity that matches the intent,
			// explicit ones included.
			var uri = intent.Data;
			var app = uri.Scheme switch { "http" or "https" => "", "twitter" => "com.twitter.android", "market" => "com.android.vending", _ => null };
			if (intent.Action != Intent.ActionView || app == null || (app != "" && !PackageManager.Installed(app)))
				throw new ActivityNotFoundException("No Activity found to handle " + uri);
			Console.WriteLine("[view] " + uri);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			if (intent.Action == Intent.ActionPick)
				Phone.AwaitPick(this, requestCode, intent.Data);
			else
				Phone.Launch((Activity)Activator.CreateInstance(intent.Component), intent, this, requestCode);
		}

		public void SetResult(Result resultCode, Intent data = null) { ResultCode = resultCode; ResultData = data; }
		public void Finish() => Phone.Finish(this);
	}

	public class Dialog
	{
		internal View Content;
		internal string Title, Message, ButtonText;
		internal EventHandler<DialogClickEventArgs> ButtonHandler, ItemHandler;
		internal IListAdapter Items;
		internal int CheckedItem;

		public Dialog(Context context) { Context = context; }

		public Context Context { get; }

		public void SetContentView(int layoutResID) => Content = LayoutInflater.From(Context).Inflate(layoutResID, null);
		public T FindViewById<T>(int id) where T : View => (T)Content?.Find(id);

		public void Show()
		{
			if (Phone.Dialogs.Contains(this)) return;
			Phone.Dialogs.Add(this);
			Console.Write(Phone.Describe(this));
		}

		public void Dismiss() => Phone.Dialogs.Remove(this);
		/// <summary>
		/// Hide dismisses the dialog here, whereas Android's Hide only hides it without dismissing
		/// it.
		/// </summary>
		public void Hide() => Dismiss();
	}

	public class AlertDialog : Dialog
	{
		AlertDialog(Context context) : base(context) { }

		public class Builder : IDisposable
		{
			readonly AlertDialog dialog;

			public Builder(Context context) { dialog = new AlertDialog(context); }

			public Builder SetTitle(string title) { dialog.Title = title; return this; }
			public Builder SetMessage(string message) { dialog.Message = message; return this; }

			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.ButtonText = dialog.Context.Resources.GetString(textId);
				dialog.ButtonHandler = handler;
				return this;
			}

			public Builder SetSingleChoiceItems(IListAdapter adapter, int checkedItem, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.Items = adapter;
				dialog.CheckedItem = checkedItem;
				dialog.ItemHandler = handler;
				return this;
			}

			public AlertDialog Show() { dialog.Show(); return dialog; }
			public void Dispose() { }
		}
	}

	public class ProgressDialog : Dialog
	{
		ProgressDialog(Context context) : base(context) { }

		/// <summary>
		/// The indeterminate flag is ignored here; only the title and message are kept.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
		{
			var dialog = new ProgressDialog(context) { Title = title, Message = message };
			dialog.Show();
			return dialog;
		}
	}
}
