#pragma warning disable 1591

namespace PimpMyBand {
	public partial class Resource {
		
		public partial class Attribute {
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int camera_crop_height = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int camera_crop_width = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ic_action_refresh = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int ic_action_save = 2130837507;
			
			// aapt resource value: 0x7f020005
			public const int indicator_autocrop = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int MyBand = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int MyBandFilled = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int MyBandOverlay = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int MyBandWallpaper = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int MyTheme = 2130837514;
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f06000a
			public const int MyImage = 2131099658;
			
			// aapt resource value: 0x7f060013
			public const int action_about = 2131099667;
			
			// aapt resource value: 0x7f060012
			public const int action_refresh = 2131099666;
			
			// aapt resource value: 0x7f060011
			public const int action_save = 2131099665;
			
			// aapt resource value: 0x7f06000f
			public const int buttonChooseColor = 2131099663;
			
			// aapt resource value: 0x7f06000c
			public const int buttonChooseWallpaper = 2131099660;
			
			// aapt resource value: 0x7f060002
			public const int buttonDiscard = 2131099650;
			
			// aapt resource value: 0x7f06000e
			public const int buttonPickColor = 2131099662;
			
			// aapt resource value: 0x7f060001
			public const int buttonSave = 2131099649;
			
			// aapt resource value: 0x7f060008
			public const int cancel_button = 2131099656;
			
			// aapt resource value: 0x7f060005
			public const int color_area_picker = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int current_color = 2131099654;
			
			// aapt resource value: 0x7f060004
			public const int hue_slider = 2131099652;
			
			// aapt resource value: 0x7f060000
			public const int imageCrop = 2131099648;
			
			// aapt resource value: 0x7f060009
			public const int ok_button = 2131099657;
			
			// aapt resource value: 0x7f060007
			public const int selected_color = 2131099655;
			
			// aapt resource value: 0x7f06000d
			public const int textColor = 2131099661;
			
			// aapt resource value: 0x7f060010
			public const int textTheme = 2131099664;
			
			// aapt resource value: 0x7f06000b
			public const int textWallpaper = 2131099659;
			
			// aapt resource value: 0x7f060003
			public const int view = 2131099651;
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int CropImage = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int DialogColorPicker = 2130903041;
			
			// aapt resource value: 0x7f030003
			public const int TextViewTheme = 2130903043;
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f050000
			public const int MainActivityActions = 2131034112;
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f040001
			public const int ApplicationName = 2130968577;
			
			// aapt resource value: 0x7f040000
			public const int Hello = 2130968576;
			
			// aapt resource value: 0x7f040002
			public const int ThemeModeCurrent = 2130968578;
			
			// aapt resource value: 0x7f040004
			public const int ThemeModeCustom = 2130968580;
			
			// aapt resource value: 0x7f040003
			public const int ThemeModeDominant = 2130968579;
			
			// aapt resource value: 0x7f040007
			public const int action_about = 2130968583;
			
			// aapt resource value: 0x7f040005
			public const int action_refresh = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int action_save = 2130968582;
			
			// aapt resource value: 0x7f040008
			public const int cancel_button_text = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int ok_button_text = 2130968585;
		}
	}
}
#pragma warning restore 1591
