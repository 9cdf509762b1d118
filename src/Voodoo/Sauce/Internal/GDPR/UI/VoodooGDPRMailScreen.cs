namespace Voodoo.Sauce.Internal.GDPR.UI {
#if UNITY_STANDALONE || UNITY_IOS || UNITY_ANDROID

	using UnityEngine;
	using UnityEngine.UI;

	public class VoodooGDPRMailScreen : MonoBehaviour {
		private const string TAG = "VoodooGDPRMailScreen";
		private enum MailType {
			Modify,
			Delete
		}

		[SerializeField]    private MailType   _mailType;
		[SerializeField]    private InputField _idfaField;
		[SerializeField]    private InputField _descriptionField;
		[SerializeField]    private InputField _nameField;
		[SerializeField]    private InputField _emailField;
		
		public void SendRequest() {
			string body = "Request: " + _mailType + "\nIDFA: " + _idfaField.text + "\nDescription: " + _descriptionField.text
				+ "\nName: " + _nameField.text + "\nEmail: " + _emailField.text + "\nOS: " + Utils.VoodooGDPRUtils.GetOsType()
				+ "\nApp version: " + Utils.VoodooGDPRUtils.GetAppVersion() + "\nPopup version: " + Utils.VoodooGDPRUtils.GetPopupVersion()
				+ "\nSDKs: " + string.Join(", ", Utils.VoodooGDPRUtils.GetSdksNames()) + "\nNetworks: " + string.Join(", ", Utils.VoodooGDPRUtils.GetNetworksNames());
			Application.OpenURL("mailto:?subject=" + System.Uri.EscapeDataString("GDPR " + _mailType + " request") + "&body=" + System.Uri.EscapeDataString(body));
		}
	}
#endif
}
