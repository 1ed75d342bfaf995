/*
 * Opens the policy address from ConfigurationVpn through Unity's system URL handler.
 */
using UnityEngine;

public class BtnPrivacyPolicy : MonoBehaviour
{	
	public void OpenPolicy() {
		// The address is read on every call, so later configuration changes apply.
		Application.OpenURL(ConfigurationVpn.Instance.policy);
	}
	
}
