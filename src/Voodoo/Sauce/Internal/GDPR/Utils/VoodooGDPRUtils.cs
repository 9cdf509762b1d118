namespace Voodoo.Sauce.Internal.GDPR.Utils {
#if UNITY_STANDALONE || UNITY_IOS || UNITY_ANDROID

	using UnityEngine;

	public static class VoodooGDPRUtils {
		private class Info {
			public string Name;
			public string PrivacyPolicyUrl;
		}


		static readonly Info[] _sdks = new[] {
			new Info {
				Name             = "GamePublisher",
				PrivacyPolicyUrl = "https://www.publisher.example/app-privacy-policy",
			},
			new Info {
				Name             = "Crashlytics",
				PrivacyPolicyUrl = "https://try.crashlytics.com/terms/privacy-policy.pdf",
			},
			new Info {
				Name             = "Mixpanel",
				PrivacyPolicyUrl = "https://mixpanel.com/legal/privacy-policy/",
			},
			new Info {
				Name             = "Tenjin",
				PrivacyPolicyUrl = "https://www.tenjin.io/privacy/",
			},
			new Info {
				Name             = "GameAnalytics",
				PrivacyPolicyUrl = "https://gameanalytics.com/privacy",
			},
			new Info {
				Name             = "SafeDK",
				PrivacyPolicyUrl = "https://www.safedk.com/privacy",
			},
		};

		static readonly Info[] _networks = new[] {
			new Info {
				Name             = "AdColony",
				PrivacyPolicyUrl = "https://www.adcolony.com/privacy-policy/",
			},
			new Info {
				Name             = "AdMob",
				PrivacyPolicyUrl = "https://policies.google.com/privacy",
			},
			new Info {
				Name             = "AOL",
				PrivacyPolicyUrl = "https://policies.oath.com/us/en/oath/privacy/index.html",
			},
			new Info {
				Name             = "AppLovin",
				PrivacyPolicyUrl = "https://applovin.com/privacy/",
			},
			new Info {
				Name             = "AppOnboard",
				PrivacyPolicyUrl = "https://www.apponboard.com/privacy-policy/",
			},
			new Info {
				Name             = "Chartboost",
				PrivacyPolicyUrl = "https://chartboost.zendesk.com/hc/en-us/articles/200780269-Privacy-Policy?mobile_site=true",
			},
			new Info {
				Name             = "Facebook",
				PrivacyPolicyUrl = "https://www.facebook.com/about/privacy",
			},
			new Info {
				Name             = "InMobi",
				PrivacyPolicyUrl = "https://www.inmobi.com/privacy-policy/",
			},
			new Info {
				Name             = "IQZone",
				PrivacyPolicyUrl = "https://iqzone.com/about/privacy/",
			},
			new Info {
				Name             = "IronSource",
				PrivacyPolicyUrl = "https://developers.ironsrc.com/ironsource-mobile/air/ironsource-mobile-privacy-policy/",
			},
			new Info {
				Name             = "Mintegral",
				PrivacyPolicyUrl = "https://www.mintegral.com/en/privacy",
			},
			new Info {
				Name             = "Mopub",
				PrivacyPolicyUrl = "https://www.mopub.com/legal/privacy/",
			},
			new Info {
				Name             = "Ogury",
				PrivacyPolicyUrl = "https://www.ogury.com/privacy/",
			},
			new Info {
				Name             = "Tapjoy",
				PrivacyPolicyUrl = "https://www.tapjoy.com/legal/#privacy-policy",
			},
			new Info {
				Name             = "UnityAds",
				PrivacyPolicyUrl = "https://unity3d.com/fr/legal/privacy-policy",
			},
			new Info {
				Name             = "Vungle",
				PrivacyPolicyUrl = "https://vungle.com/privacy/",
			},
		};


		public static string GetOsType() {
#if UNITY_IOS
			return "ios";
#else
			return "android";
#endif
		}

		public static string GetAppVersion() {
			return Application.version;
		}

		public static string GetPopupVersion() {
			return "1.0";
		}

		public static string[] GetSdksNames() {
			string[] names = new string[_sdks.Length];
			for (int i = 0; i < names.Length; ++i) {
				names[i] = _sdks[i].Name;
			}
			return names;
		}

		public static string[] GetAllPrivacyPolicies() {
			string[] allUrls = new string[_sdks.Length + _networks.Length];
			for (int i = 0; i < _sdks.Length; ++i) {
				allUrls[i] = _sdks[i].PrivacyPolicyUrl;
			}
			for (int i = 0; i < _networks.Length; ++i) {
				allUrls[i + _sdks.Length] = _networks[i].PrivacyPolicyUrl;
			}
			return allUrls;
		}

		public static string[] GetNetworksNames() {
			string[] names = new string[_networks.Length];
			for (int i = 0; i < names.Length; ++i) {
				names[i] = _networks[i].Name;
			}
			return names;
		}
	}
#endif
}
