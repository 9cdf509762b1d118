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
		}
	}
#endif
}
