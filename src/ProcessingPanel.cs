/*
 * A full-screen processing overlay with two looks. Show dims the screen with black at alpha
 * 198/255 and shows the localized "processing" text. ShowTransparentProcessing uses a fully
 * transparent color and hides the text. Awake hides the panel, and each show call refreshes the
 * text first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcessingPanel : MonoBehaviour 
{
	private static ProcessingPanel _instance;
	public static ProcessingPanel instance {
		get { return _instance; }
	}

	private void Awake() {
		_instance = this;
		Hide();
	}

	private void Start() {
		InitPanelProcessing();
	}
	
	private void Update() {
	}


	public void ShowTransparentProcessing()
	{
		InitPanelProcessing();
		
		transform.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		transform.FindChild("Text").gameObject.SetActive(false);
		transform.gameObject.SetActive(true);
	}


	public void HideTransparentProcessing()
	{
		// Turns the text back on before hiding, so it is visible the next time the object becomes
		// active.
		transform.FindChild("Text").gameObject.SetActive(true);
		transform.gameObject.SetActive(false);
	}


	public void InitPanelProcessing()
	{
		transform.FindChild("Text").GetComponent<Text>().text = LocalizationManager.dictionary["processing"];
	}
	

	public void Show()
	{
		InitPanelProcessing();
		
		transform.GetComponent<Image>().color = new Color(0, 0, 0, 198f / 255);
		transform.FindChild("Text").gameObject.SetActive(true);
		transform.gameObject.SetActive(true);
	}
	

	public void Hide()
	{
		transform.gameObject.SetActive(false);
	}
}
