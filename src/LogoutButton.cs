/*
 * Shows the processing panel if one exists, then asks U8Controller to log out.
 */
using UnityEngine;

public class LogoutButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	public void Logout() {
		if (ProcessingPanel.instance != null) {
			ProcessingPanel.instance.Show();
		}
		
		U8Controller.Instance.Logout();
	}
}
