namespace KanjiiFinder.Properties {
	/// <summary>
	/// アプリケーション設定 (値は App.config)
	/// </summary>
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default {
			get {
				return defaultInstance;
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Data Source=kanji.db")]
		public string DBConnectString {
			get {
				return ((string)(this["DBConnectString"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool isRuijiRefindDetail {
			get {
				return ((bool)(this["isRuijiRefindDetail"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool isYomiRefindDetail {
			get {
				return ((bool)(this["isYomiRefindDetail"]));
			}
		}
	}
}
