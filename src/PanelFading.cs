using UnityEngine;

/// <summary>
/// Full-screen fade overlay that persists across scene loads; only the first instance is kept.
/// </summary>
public class PanelFading : MonoBehaviour
{
	// Instance object
	private static PanelFading _instance = null;
	public static PanelFading Instance { get{ return _instance; }  }
	public float fadeSpeed = 10.0f;
	
	private float alpha = 1.0f;
	/// <summary>
	/// -1 fades out, 1 fades in, 0 is idle; starting at alpha 1 with -1 fades out from opaque.
	/// </summary>
	private int fadeDir = -1;
	
	// Use this for initialization
	void Awake()
	{
		// If the object exists already in the scene,
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}
		
		// Otherwise the object survives the level load,
		DontDestroyOnLoad(gameObject);
		
		// and the static references are made to refer to it.
		_instance = this;
	}
	
	void Update()
	{
		if(fadeDir == 0){
			return;
		}
		GetComponent<UnityEngine.UI.Image>().enabled = true ;
		alpha += fadeDir * fadeSpeed * Time.deltaTime;
		alpha = Mathf.Clamp01(alpha);
		GetComponent<UnityEngine.UI.Image>().color = new Color(GetComponent<UnityEngine.UI.Image>().color.r,GetComponent<UnityEngine.UI.Image>().color.g,GetComponent<UnityEngine.UI.Image>().color.b,alpha);
		
		// When the fade-out finishes, the image is disabled so it no longer covers the screen.
		if(fadeDir < 0  && alpha <=0){
			fadeDir = 0;
			GetComponent<UnityEngine.UI.Image>().enabled = false ;
		}
		else if(fadeDir > 0 && alpha >= 1){
			fadeDir = 0;
		}
	}
	
	/// <summary>
	/// Returns the fade duration in seconds, e.g. 1/10 = 0.1 s at the default speed.
	/// </summary>
	public float BeginFade(int direction)
	{
		fadeDir = direction;
		return (Mathf.Abs (direction)/fadeSpeed);
	}
	
	/// <summary>
	/// Every newly loaded scene fades out from the current alpha.
	/// </summary>
	void OnLevelWasLoaded()
	{
		BeginFade(-1);
	}

	public void SetAlpha(float alpha){
		this.alpha = alpha;
	}
	
}
