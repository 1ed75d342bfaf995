using UnityEngine;

public class BtnPrivacyPolicy : MonoBehaviour
{	
	public void OpenPolicy() {
		// Read on every press, so a changed policy address applies immediately.
		string policy = ConfigurationVpn.Instance.policy;
		Application.OpenURL(policy);
	}
	
}
