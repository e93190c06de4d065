#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("PimpMyBand.Resource", IsApplication=false)]
namespace PimpMyBand
{
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int Icon = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ic_launcher = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int sample_01 = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int sample_icon_01 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int sample_icon_02 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int sample_icon_03 = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int sample_icon_default = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int sample_image = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int sample_message_image = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int sample_tile_icon = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int sample_tile_image = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int sample_tile_small_icon_big = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int sample_tile_small_icon_default = 2130837516;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f06000a
			public const int imageMyBand = 2131099658;
			
			// aapt resource value: 0x7f06000c
			public const int btnChooseWallpaper = 2131099660;
			
			// aapt resource value: 0x7f06000e
			public const int btnPickColor = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int btnChooseColor = 2131099663;
			
			// aapt resource value: 0x7f060011
			public const int btnSaveBand = 2131099665;
			
			// aapt resource value: 0x7f060012
			public const int btnRefreshBand = 2131099666;
			
			// aapt resource value: 0x7f060013
			public const int btnAbout = 2131099667;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f030002
			public const int Main = 2130903042;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f050000
			public const int options = 2131034112;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f040002
			public const int theme_default = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int theme_computed = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int theme_custom = 2130968580;
			
			// aapt resource value: 0x7f040009
			public const int ok = 2130968585;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
