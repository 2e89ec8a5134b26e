/*
 * Starts QQ or WeiXin login through U8Controller. For play without an account, it shows a warning
 * dialog whose confirm callback runs WaitToPressStart. That coroutine waits for TitleScene, then
 * for a TouchToStartLabelController, then until that label can be clicked, and then presses it for
 * the player.
 */
using UnityEngine;
using System.Collections;

public class LoginController : MonoBehaviour {

	private static DialogIndicator.DialogCloseDelegate lo;

	public void LoginWithQQ() {
		U8Controller.Instance.LoginWithQQ ();
	}
	
	public void LoginWithWeiXin() {
		U8Controller.Instance.LoginWithWeiXin ();
	}

	public void LoginWithNothing() {
		DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary ["info_title"]);
		DialogIndicator.instance.SetContent (LocalizationManager.dictionary ["login_warning"]);
		
		DialogIndicator.instance.ShowDialog(
			()=>
			{
				StartCoroutine(WaitToPressStart());
			},
			()=>
			{
			}, false);
	}

	IEnumerator WaitToPressStart() {
		// Polls once per frame until the title scene is the loaded level.
		while ((Application.loadedLevelName.CompareTo("TitleScene") != 0)) {
			yield return null;
		}
		
		yield return null;
		
		while (FindObjectOfType<TouchToStartLabelController>() == null) {
			yield return null;
		}
		
		yield return null;
		
		TouchToStartLabelController startController = FindObjectOfType<TouchToStartLabelController>();
		// While the label is not clickable, the processing panel covers the wait; it is hidden
		// once the label becomes clickable.
		if (!startController.CanClick) {
			ProcessingPanel.instance.Show();
			while(!startController.CanClick) {
				yield return null;
			}
			ProcessingPanel.instance.Hide();
		}
		
		if (startController) {
			startController.OnPressed();
		}
	}
}
