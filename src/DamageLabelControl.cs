/*
 * Configures a pooled floating UI label for damage numbers, heals, item pickups, stat level-ups or
 * staff credits, places it over a world point and plays an Animator trigger chosen by type. Each
 * InitiateDamageLabel overload takes the main Text from the first child and the secondary Text
 * from that child's child. It sets colour, size and text, converts the world position to a
 * canvas-local offset from the screen centre, and calls PopUp. A label leaves through
 * FadeOutLabel, which lowers alpha in Update over fadeTime and then recycles the object, or
 * through FadeAwayLabel, which plays the staff fade and recycles after two seconds. OnSpawned
 * clears the fade flag so a reused label starts visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DamageLabelControl : MonoBehaviour
{

	/// <summary>
	/// Per-type colours and font sizes, set in the Inspector and applied by the overloads below.
	/// </summary>
	public Color CRITICAL_COLOR = new Color ();
	public Color NORMAL_COLOR = new Color ();
	public Color HEAL_COLOR = new Color ();
	public Color SKILL_COLOR = new Color ();
	public Color FEVER_COLOR = new Color ();
	public Color SP_COLOR = new Color ();
	public Color LVUP_COLOR = new Color ();
	public Color SPEEDUP_COLOR = new Color ();
    
	public int CRITICAL_NUMBER_SIZE = 40;
	public int NORMAL_NUMBER_SIZE = 28;
	public int SKILL_NUMBER_SIZE = 45;

	private RectTransform tr;
	private Text criticalLabel;
	private Text damageLabel;
	[HideInInspector]
	private Animator textAnimator;

	/// <summary>
	/// Animator trigger fired by PopUp. Each overload sets it, and the level-up overload also reads
	/// it to shift the label upward.
	/// </summary>
	private string triggerName;

	/// <summary>
	/// Seconds the alpha fade takes. Only the critical case changes it (to 0.25), and the value
	/// then stays on this pooled object for later uses.
	/// </summary>
	private float fadeTime = 0.1f;
	private bool fadeOutFlag;
	private float fadeStartingTime;

	/// <summary>
	/// Level-up label: lvUpIndex picks the stat text. An index outside 0 to 5 matches no case and
	/// leaves whatever text the label last showed.
	/// </summary>
	public void InitiateDamageLabel (Vector3 worldPos, int lvUpIndex)
	{
		tr = (RectTransform)transform;
		damageLabel = tr.GetChild (0).GetComponent<Text> ();
		criticalLabel = tr.GetChild (0).GetChild (0).GetComponent<Text> ();

		damageLabel.color = LVUP_COLOR;

		damageLabel.fontSize = NORMAL_NUMBER_SIZE;

		criticalLabel.enabled = false;

		triggerName = "Item";

		switch (lvUpIndex) {
		case 0:
			damageLabel.text = "SPD+1";
			break;
		case 4:
			damageLabel.text = "ATK+1";
			break;
		case 2:
			damageLabel.text = "INT+1";
			break;
		case 5:
			damageLabel.text = "CRIT+1";
			break;
		case 3:
			damageLabel.text = "SKL+1";
			break;
		case 1:
			damageLabel.text = "SIZE+1";
			break;
		}
	
		Vector3 screenCenter = new Vector3 (Screen.width / 2f, Screen.height / 2, 0);

		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		// WorldToScreenPoint returns pixels from the bottom-left, so subtracting the centre and
		// dividing by the canvas scale gives local units. Example: screen point (800, 600) on a
		// 1280x720 screen with scaleFactor 2 gives (160, 240), then (80, 120).
		Vector3 offset = Camera.main.WorldToScreenPoint (worldPos) - screenCenter;
		offset.z = 0;
		offset /= damageLabel.canvas.scaleFactor;
		// triggerName was set to Item above, so this branch is always taken here and level-up
		// labels sit 20 units higher.
		if (triggerName == "Item") {
			offset.y += 20;
		}
		tr.localPosition = offset;
		PopUp ();
	}

	/// <summary>
	/// Staff credit label: both Texts are shown, the main one red at size 40 and the secondary one
	/// at size 25, moved to local y 40. enemyName selects the localized title and name keys; an
	/// unlisted name matches no case and keeps the Texts' previous contents.
	/// </summary>
	public void InitiateDamageLabel (Vector3 worldPos, string enemyName)
	{
		tr = (RectTransform)transform;
		damageLabel = tr.GetChild (0).GetComponent<Text> ();
		criticalLabel = tr.GetChild (0).GetChild (0).GetComponent<Text> ();

		// Color is a struct, so changing r after the assignment to damageLabel affects only the
		// copy later given to criticalLabel.
		Color customColor = new Color (1, 0, 0, 1);
		damageLabel.color = customColor;
			customColor.r = (235f / 255f);
		criticalLabel.color = customColor;
		criticalLabel.enabled = true;

		damageLabel.fontSize = 40;
		criticalLabel.fontSize = 25;
		// This moves the secondary Text on the pooled object; the other overloads do not move it
		// back.
		Vector3 localPos = criticalLabel.transform.localPosition;
		localPos.y = 40;
		criticalLabel.transform.localPosition = localPos;

		switch (enemyName) {
		// Some entries show only a title or only a name and blank the other Text. The SZ2D and
		// SZDev pairs share one title key.
		case "enemyStaffTH0":
			criticalLabel.text = LocalizationManager.staffDictionary ["THOTitle"];
			damageLabel.text = string.Empty;
			break;
		case "enemyStaffLP":
			criticalLabel.text = LocalizationManager.staffDictionary ["LPTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["LPName"];
			break;
		case "enemyStaffP1":
			criticalLabel.text = LocalizationManager.staffDictionary ["P1Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["P1Name"];
			break;
		case "enemyStaffP2":
			criticalLabel.text = LocalizationManager.staffDictionary ["P2Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["P2Name"];
			break;
		case "enemyStaffP3":
			criticalLabel.text = LocalizationManager.staffDictionary ["P3Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["P3Name"];
			break;
		case "enemyStaffPlanner":
			criticalLabel.text = LocalizationManager.staffDictionary ["PlannerTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["PlannerName"];
			break;
		case "enemyStaffDirector":
			criticalLabel.text = LocalizationManager.staffDictionary ["DirectorTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["DirectorName"];
			break;
		case "enemyStaffLA":
			criticalLabel.text = LocalizationManager.staffDictionary ["LATitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["LAName"];
			break;
		case "enemyStaff2D1":
			criticalLabel.text = LocalizationManager.staffDictionary ["2D1Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["2D1Name"];
			break;
		case "enemyStaff2D2":
			criticalLabel.text = LocalizationManager.staffDictionary ["2D2Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["2D2Name"];
			break;
		case "enemyStaff3D1":
			criticalLabel.text = LocalizationManager.staffDictionary ["3D1Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["3D1Name"];
			break;
		case "enemyStaff3D2":
			criticalLabel.text = LocalizationManager.staffDictionary ["3D2Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["3D2Name"];
			break;
		case "enemyStaffEXEPD1":
			criticalLabel.text = LocalizationManager.staffDictionary ["EXEPD1Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["EXEPD1Name"];
			break;
		case "enemyStaffEXEPD2":
			criticalLabel.text = LocalizationManager.staffDictionary ["EXEPD2Title"];
			damageLabel.text = LocalizationManager.staffDictionary ["EXEPD2Name"];
			break;
		case "enemyStaffST0":
			criticalLabel.text = LocalizationManager.staffDictionary ["ST0Title"];
			damageLabel.text = string.Empty;
			break;
		case "enemyStaffST1":
			damageLabel.text = LocalizationManager.staffDictionary ["ST1Name"];
			criticalLabel.text = string.Empty;
			break;
		case "enemyStaffST2":
			damageLabel.text = LocalizationManager.staffDictionary ["ST2Name"];
			criticalLabel.text = string.Empty;
			break;
		case "enemyStaffST3":
			damageLabel.text = LocalizationManager.staffDictionary ["ST3Name"];
			criticalLabel.text = string.Empty;
			break;
		case "enemyStaffST4":
			damageLabel.text = LocalizationManager.staffDictionary ["ST4Name"];
			criticalLabel.text = string.Empty;
			break;
		case "enemyStaffST5":
			damageLabel.text = LocalizationManager.staffDictionary ["ST5Name"];
			criticalLabel.text = string.Empty;
			break;
		case "enemyStaffST6":
			damageLabel.text = LocalizationManager.staffDictionary ["ST6Name"];
			criticalLabel.text = string.Empty;
			break;
		case "enemyStaffSE":
			criticalLabel.text = LocalizationManager.staffDictionary ["SETitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["SEName"];
			break;
		case "enemyStaffBGM":
			criticalLabel.text = LocalizationManager.staffDictionary ["BGMTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["BGMName"];
			break;
		case "enemyStaffUI":
			criticalLabel.text = LocalizationManager.staffDictionary ["UITitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["UIName"];
			break;
		case "enemyStaffSound":
			criticalLabel.text = LocalizationManager.staffDictionary ["SoundTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["SoundName"];
			break;
		case "enemyStaffSZ2D1":
			criticalLabel.text = LocalizationManager.staffDictionary ["SZ2DTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["SZ2D1Name"];
			break;
		case "enemyStaffSZ2D2":
			criticalLabel.text = LocalizationManager.staffDictionary ["SZ2DTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["SZ2D2Name"];
			break;
		case "enemyStaffSZDev1":
			criticalLabel.text = LocalizationManager.staffDictionary ["SZDevTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["SZDev1Name"];
			break;
		case "enemyStaffSZDev2":
			criticalLabel.text = LocalizationManager.staffDictionary ["SZDevTitle"];
			damageLabel.text = LocalizationManager.staffDictionary ["SZDev2Name"];
			break;
		}
	
		Vector3 screenCenter = new Vector3 (Screen.width / 2f, Screen.height / 2, 0);

		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		Vector3 offset = Camera.main.WorldToScreenPoint (worldPos) - screenCenter;
		offset.z = 0;
		offset /= damageLabel.canvas.scaleFactor;
		tr.localPosition = offset;
		// The trigger is set after positioning, so no upward shift applies to staff labels.
		triggerName = "Staff";
		PopUp ();

	}

	public void InitiateDamageLabel (Vector3 worldPos, float pNumber, DamageType pType)
	{
		// The value is floored before display, so 12.9 shows 12 and -0.5 shows -1.
		int number = (int)Mathf.Floor (pNumber);

		tr = (RectTransform)transform;
		damageLabel = tr.GetChild (0).GetComponent<Text> ();
		criticalLabel = tr.GetChild (0).GetChild (0).GetComponent<Text> ();

		// The item cases set neither font size nor the secondary Text's active state, so those
		// keep what the previous use of this pooled label left.
		switch (pType) {
		case DamageType.normal:
			damageLabel.color = NORMAL_COLOR;

			damageLabel.fontSize = NORMAL_NUMBER_SIZE;

			criticalLabel.enabled = false;
           
			damageLabel.text = number.ToString ();

			triggerName = "Normal";
			break;
		case DamageType.critical:
			damageLabel.color = CRITICAL_COLOR;

			damageLabel.fontSize = CRITICAL_NUMBER_SIZE;

			criticalLabel.enabled = true;
			// Only the critical case activates the secondary Text's GameObject; the other cases
			// just disable the Text component.
			criticalLabel.gameObject.SetActive (true);
			damageLabel.text = number.ToString ();

			triggerName = "Critical";

			fadeTime = 0.25f;
			break;
		case DamageType.skill:			
			damageLabel.color = SKILL_COLOR;

			damageLabel.fontSize = SKILL_NUMBER_SIZE;
			
			criticalLabel.enabled = false;

			damageLabel.text = number.ToString ();

			triggerName = "Skill";
			break;
		case DamageType.recover:
			damageLabel.color = HEAL_COLOR;

			damageLabel.fontSize = NORMAL_NUMBER_SIZE;

			criticalLabel.enabled = false;
			damageLabel.text = "+" + number.ToString ();
			
			triggerName = "Heal";
			break;
		
		case DamageType.itemRecover:
			damageLabel.color = HEAL_COLOR;
			damageLabel.text = "HP+" + number.ToString ();
			criticalLabel.enabled = false;

			triggerName = "Item";
			break;
		
		case DamageType.itemSkillPoint:
			damageLabel.color = SP_COLOR;
			damageLabel.text = "SKILL";
			criticalLabel.enabled = false;

			triggerName = "Item";
			break;
		
		case DamageType.itemFever:
			damageLabel.color = FEVER_COLOR;
			damageLabel.text = "FEVER";
			criticalLabel.enabled = false;

			triggerName = "Item";
			break;
		
		case DamageType.itemPowerUp:
			damageLabel.color = NORMAL_COLOR;
			damageLabel.text = "ATK UP";
			criticalLabel.enabled = false;

			triggerName = "Item";
			break;
			
		case DamageType.itemHaste:
			damageLabel.color = SPEEDUP_COLOR;
			damageLabel.text = "SPEED UP";
			criticalLabel.enabled = false;

			triggerName = "Item";
			break;
		}
	

		Vector3 screenCenter = new Vector3 (Screen.width / 2f, Screen.height / 2, 0);

		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		Vector3 offset = Camera.main.WorldToScreenPoint (worldPos) - screenCenter;
		offset.z = 0;
		offset /= damageLabel.canvas.scaleFactor;
		tr.localPosition = offset;
		PopUp ();
	}

	void PopUp ()
	{
		GetComponent<Animator> ().SetTrigger (triggerName);
	}

	/// <summary>
	/// Clears the fade flag so a recycled label does not resume a fade from its previous use.
	/// </summary>
	protected virtual void OnSpawned (ObjectPool pool)
	{
		fadeOutFlag = false;
	}

	void Update ()
	{
		if (fadeOutFlag) {
			// This is the remaining fade time. Example: with fadeTime 0.1 and 0.04 s elapsed it is
			// 0.06, then 0.6 after the division. Once it drops below zero, the object is recycled
			// and the frame ends.
			float alpha = fadeTime - Time.time + fadeStartingTime;
			if (alpha < 0) {
				gameObject.Recycle ();
				return;
			}
			alpha /= fadeTime;
			Color color = damageLabel.color;
			color.a = alpha;
			damageLabel.color = color;
			color = criticalLabel.color;
			color.a = alpha;
			criticalLabel.color = color;
		}
	}

	/// <summary>
	/// Starts the fade from the current Time.time; calling it again restarts from full alpha.
	/// </summary>
	public void FadeOutLabel ()
	{
		fadeOutFlag = true;
		fadeStartingTime = Time.time;
	}

	/// <summary>
	/// Recycles after two scaled seconds, regardless of how long the fade animation runs.
	/// </summary>
	public void FadeAwayLabel ()
	{
		GetComponent<Animator> ().SetTrigger ("Trigger_StaffFade");
		StartCoroutine (SelfDestroyCoroutine ());
	}

	IEnumerator SelfDestroyCoroutine ()
	{
		yield return new WaitForSeconds (2);
		gameObject.Recycle ();
	}
}
