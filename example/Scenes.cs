/*
 * Builds each scene's objects in code for the host. Start starts the ApiServer and registers the
 * prefabs once, gives Build to Player as its scene loader, loads TitleScene and runs a frame.
 * Build chooses a builder by scene name. Each builder makes roots through Root, which keeps them
 * inactive in roots, reaches nodes by path with Node, adds components with Add and button
 * listeners with Wire, and ends with ActivateRoots. PlayClips, which Program.Run calls between
 * frames, reads the home canvas Animator's triggers. Once each clip's length has passed on
 * Time.time, it switches that clip's panel, and pending clips are kept in playing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's scene files would play: for each scene, the objects the scripts
/// need, with their project components at the paths the scripts look up, the inspector fields
/// they read and the buttons' persistent calls. Each root is built inactive and then switched on,
/// so Awake sees the fields set, as in Unity.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by ApiServer.Start and given to RemoteRequestNorvovex.serverRoot; once it is non-null,
	/// later Start calls skip starting the server and registering prefabs.
	/// </summary>
	public static string ServerRoot;

	/// <summary>
	/// Starts the game's server (once), registers the scenes and prefabs, and loads the title.
	/// </summary>
	public static void Start ()
	{
		if (ServerRoot == null) {
			ServerRoot = ApiServer.Start ();
			AddPrefabs ();
		}
		// Build is handed to Player as its scene loader before the first LoadLevel.
		Player.SceneLoader = Build;
		Application.LoadLevel ("TitleScene");
		Player.Frame (1f / 30);
	}

	public static void Build (string scene)
	{
		// Scene names not listed here build nothing.
		switch (scene) {
		case "TitleScene":
			BuildTitle ();
			break;
		case "StageSelectScene":
			BuildHome ();
			break;
		case "GameScene":
			BuildGame ();
			break;
		}
	}

	/// <summary>
	/// The home canvas's animation clips, which show and hide its panels (the shop's content), with
	/// their lengths: the rate panel's store link waits 0.3 s on the panel while its hide plays.
	/// </summary>
	static readonly (string trigger, string panel, bool shown, float seconds)[] clips = {
		("Trigger_show_config", "Config", true, 0), ("Trigger_hide_config", "Config", false, 0),
		("Trigger_hide_achievements", "Achievements", false, 0), ("Trigger_hide_shop", "Shop", false, 0),
		("Trigger_hide_rate", "Rate", false, 0.5f),
	};

	/// <summary>
	/// The clips now playing: the Time.time at which each ends, the panel it switches and whether
	/// that panel ends up shown.
	/// </summary>
	static readonly System.Collections.Generic.List<(float end, Transform panel, bool shown)> playing = new System.Collections.Generic.List<(float, Transform, bool)> ();

	/// <summary>
	/// Starts the clips of the triggers set on the home canvas's Animator since the last call, and
	/// ends those whose length has passed.
	/// </summary>
	public static void PlayClips ()
	{
		// Outside the home scene there is no canvas, so pending clips are dropped rather than kept
		// for panels of another scene.
		GameObject canvas = Program.Lookup ("GameUI/Canvas");
		if (canvas == null) {
			playing.Clear ();
			return;
		}
		Animator animator = canvas.GetComponent<Animator> ();
		foreach (var clip in clips) {
			// Each trigger is reset so that the next call does not start its clip again. E.g.
			// Trigger_hide_rate set at Time.time 10 ends at 10.5, and Rate is switched off on the
			// first call at or after 10.5. Clips of length 0 end in the same call.
			if (animator.GetBool (clip.trigger)) {
				animator.ResetTrigger (clip.trigger);
				playing.Add ((Time.time + clip.seconds, canvas.transform.Find (clip.panel), clip.shown));
			}
		}
		// FindAll returns a copy, so removing entries from playing inside this loop does not
		// disturb the iteration.
		foreach (var clip in playing.FindAll (c => c.end <= Time.time)) {
			playing.Remove (clip);
			// Shop itself stays active; only its children are shown or hidden.
			if (clip.panel.name == "Shop") {
				foreach (Transform child in clip.panel) {
					child.gameObject.SetActive (clip.shown);
				}
			} else {
				clip.panel.gameObject.SetActive (clip.shown);
			}
		}
	}

	/// <summary>
	/// The roots of the scene being built, kept until ActivateRoots switches them on and empties
	/// the list.
	/// </summary>
	static readonly System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject> ();

	/// <summary>
	/// A root of the scene being built, inactive until the scene is switched on.
	/// </summary>
	static GameObject Root (string name)
	{
		GameObject go = new GameObject (name);
		// An inactive object does not run Awake when components are added to it. Awake is held
		// back until the builder has set the fields, and it runs only when ActivateRoots switches
		// the root on.
		go.SetActive (false);
		roots.Add (go);
		return go;
	}

	/// <summary>
	/// Switches the built roots on in the order they were made.
	/// </summary>
	static void ActivateRoots ()
	{
		// Roots are switched on in the order they were made, so in the title scene the Game root's
		// managers come before the Canvas controllers.
		foreach (GameObject go in roots) {
			go.SetActive (true);
		}
		roots.Clear ();
	}

	static GameObject Node (GameObject root, string path)
	{
		// The path is relative to the root, e.g. "Footer/HomeButton" under the canvas.
		return root.transform.Find (path).gameObject;
	}

	static T Add<T> (GameObject root, string path) where T : Component
	{
		return Node (root, path).AddComponent<T> ();
	}

	static void Wire (GameObject root, string path, UnityAction call)
	{
		// The node must already carry a Button; the call becomes a listener added at run time to
		// its onClick.
		Node (root, path).GetComponent<Button> ().onClick.AddListener (call);
	}

	static void BuildTitle ()
	{
		GameObject game = Root ("Game");
		game.AddComponent<Game> ();
		game.AddComponent<AtlasManager> ();
		game.AddComponent<SceneManager> ();
		game.AddComponent<SquaishPersistence> ();
		Root ("AudioManager").AddComponent<AudioManager> ();
		Root ("RemoteRequest").AddComponent<RemoteRequest> ();
		// Receives the address the server was started at.
		Root ("RemoteRequestNorvovex").AddComponent<RemoteRequestNorvovex> ().serverRoot = ServerRoot;
		Root ("U8Controller").AddComponent<U8Controller> ();
		Root ("PanelFading").AddComponent<PanelFading> ();

		GameObject camera = Root ("Main Camera");
		camera.AddComponent<Camera> ();
		Animator camAnimator = camera.AddComponent<Animator> ();
		// The camera and white cat Animators are added switched off.
		camAnimator.enabled = false;

		GameObject canvas = Root ("Canvas");
		canvas.AddComponent<Canvas> ();
		TouchToStartLabelController title = Add<TouchToStartLabelController> (canvas, "Title");
		title.camAnimator = camAnimator;
		title.whiteCatAnimator = Add<Animator> (canvas, "Title/WhiteCat");
		title.whiteCatAnimator.enabled = false;
		title.hyperCube1 = Node (canvas, "Title/HyperCube1").transform;
		title.hyperCube2 = Node (canvas, "Title/HyperCube2").transform;
		title.hyperCube3 = Node (canvas, "Title/HyperCube3").transform;
		title.touchObject = Node (canvas, "Title/TouchToStart");
		// Login is both the title controller's loginObject and the host of LoginController.
		title.loginObject = Node (canvas, "Login");

		LoginController login = Add<LoginController> (canvas, "Login");
		Wire (canvas, "Login/QQButton", login.LoginWithQQ);
		Wire (canvas, "Login/WeiXinButton", login.LoginWithWeiXin);
		Wire (canvas, "Login/GuestButton", login.LoginWithNothing);
		// Adds the LogoutButton component and wires its Logout to the same node's button in one
		// step.
		Wire (canvas, "LogoutButton", Add<LogoutButton> (canvas, "LogoutButton").Logout);
		AddDialog (canvas);
		AddProcessing (canvas);
		ActivateRoots ();
	}

	/// <summary>
	/// Used by all three scenes, each time as "Dialog" under the given canvas with its four
	/// buttons.
	/// </summary>
	static void AddDialog (GameObject canvas)
	{
		DialogIndicator dialog = Add<DialogIndicator> (canvas, "Dialog");
		Wire (canvas, "Dialog/OkButton", dialog.OnOkButtonPressed);
		Wire (canvas, "Dialog/CancelButton", dialog.OnCancelButtonPressed);
		Wire (canvas, "Dialog/ShopButton", dialog.OnShopButtonPressed);
		Wire (canvas, "Dialog/AdButton", dialog.OnAdButtonPressed);
	}

	static void AddProcessing (GameObject canvas)
	{
		Add<ProcessingPanel> (canvas, "Panel_process");
		Add<Text> (canvas, "Panel_process/Text");
	}

	/// <summary>
	/// The home menu: every panel under one animated canvas ("GameUI/Canvas").
	/// </summary>
	static void BuildHome ()
	{
		// The home scene's roots are made in this order, so they switch on in it: HomeCamera,
		// Home3d, Powerup3d, GameUI.
		Root ("HomeCamera").AddComponent<Camera> ();
		GameObject cat = Root ("Home3d");
		Add<HomeCatCtrl> (cat, "Cats");
		for (int i = 0; i < HomeCatCtrl.CAT_NUM; i++) {
			// Reaches Cats/Cat0 onward, one per HomeCatCtrl.CAT_NUM, and adds nothing to them.
			Node (cat, "Cats/Cat" + i);
		}
		GameObject powerup3d = Root ("Powerup3d");
		Node (powerup3d, "Root");

		GameObject ui = Root ("GameUI");
		Node (ui, "Canvas_bg/home_bg");
		GameObject canvas = Node (ui, "Canvas");
		canvas.AddComponent<Canvas> ();
		// PlayClips reads its triggers from this Animator through the path "GameUI/Canvas".
		canvas.AddComponent<Animator> ();

		FooterScript footer = Add<FooterScript> (canvas, "Footer");
		Wire (canvas, "Footer/HomeButton", footer.HomeButtonPressed);
		Wire (canvas, "Footer/StageButton", footer.StageButtonPressed);
		Wire (canvas, "Footer/PowerupButton", footer.PowerupButtonPressed);
		Wire (canvas, "Footer/ShopButton", footer.ShowShop);

		Add<HeaderConfigScript> (canvas, "Header");
		// Header carries two components, HeaderConfigScript and HeaderUIManager.
		Add<HeaderUIManager> (canvas, "Header");
		foreach (string n in new[] { "Coin", "Stamina", "Ruby" }) {
			Add<HeaderNumberIndicator> (canvas, "Header/" + n);
		}

		ConfigScript config = Add<ConfigScript> (canvas, "Config");
		config.enabledColor = Color.white;
		config.disabledColor = Color.grey;
		Wire (canvas, "Header/ConfigButton", config.ShowPanel);
		Wire (canvas, "Config/CloseBtn", config.HidePanel);
		Wire (canvas, "Config/SettingBtnBGM", config.SwitchBGM);
		Wire (canvas, "Config/SettingBtnSFX", config.SwitchSFX);
		Wire (canvas, "Config/SettingBtnPush", config.SwitchPush);
		Wire (canvas, "Config/SettingBtnTutorial", config.ResetTutorial);
		Wire (canvas, "Config/LanguageSelector/Left", config.OnClickLeftLanguage);
		Wire (canvas, "Config/LanguageSelector/Right", config.OnClickRightLanguage);
		Wire (canvas, "Config/SupportBtn", config.ShowCustomerSupportPanel);
		Wire (canvas, "Config/SupportDetail/FacebookBtn", config.OnClickFacebookBtn);
		Wire (canvas, "Config/SupportDetail/WechatBtn", config.OnClickSupportBtn);
		Wire (canvas, "Config/WeiboBtn", config.OnClickWeiboBtn);
		Wire (canvas, "Config/StaffBtn", config.TransitToStaffRoll);
		Wire (canvas, "Config/ComicBtn", config.OnPlayComicButtonPressed);
		Wire (canvas, "Config/LeadboardBtn", config.ShowLeadboard);

		CoinShop shop = Add<CoinShop> (canvas, "Shop");
		ShopUI shopUI = Add<ShopUI> (canvas, "Shop");
		Wire (canvas, "Shop/Base/CloseButton", shop.HideShopMenu);
		string[] tabs = { "Fragment", "Item", "Ruby", "Coin" };
		for (int i = 0; i < tabs.Length; i++) {
			// The copy gives each lambda its own index; a capture of the loop variable i would see
			// 4 in every lambda once the loop is done.
			int tab = i;
			Wire (canvas, "Shop/Base/Header/" + tabs [i], () => shopUI.OnTabSelected (tab));
		}
		Wire (canvas, "Shop/ScrollRect/Content/Fragments/Refresh/Button", shop.RefreshFragments);
		Wire (canvas, "Shop/ScrollRect/Content/Fragments/Refresh/AdButton", shop.RefreshFragmentsByViewAd);
		for (int i = 1; i <= 3; i++) {
			int id = i;
			// Purchase ids: Items boxes 11 to 13, Rubys 31 to 33, Coins 1 to 3.
			Wire (canvas, "Shop/ScrollRect/Content/Items/Box" + i, () => shop.Purchase (10 + id));
			Wire (canvas, "Shop/ScrollRect/Content/Rubys/Box" + i, () => shop.Purchase (30 + id));
			Wire (canvas, "Shop/ScrollRect/Content/Coins/Box" + i, () => shop.Purchase (id));
		}

		PanelAchievements achievements = Add<PanelAchievements> (canvas, "Achievements");
		Wire (canvas, "Header/AchievementButton", achievements.PopupPanel);
		Wire (canvas, "Achievements/CloseButton", achievements.HidePanel);
		for (int i = 0; i < 3; i++) {
			int tab = i;
			Wire (canvas, "Achievements/Tabs/Tab" + (i + 1), () => achievements.TabPressed (tab));
			// Daily mission items get indexes 0 to 2.
			Add<DailyMissionItem> (canvas, "Achievements/ScrollRect2/Mission" + i).index = i;
		}
		for (int i = 0; i < 7; i++) {
			LoginAchievementItem item = Add<LoginAchievementItem> (canvas, "Achievements/ScrollRect1/LoginItem" + i);
			item.index = i;
			// The sprite arrays are sized, one slot per fragment id and four icons, but their
			// slots are left null.
			item.fragmentsSprite = new Sprite[ShopScript.ballFragmentIds.Length];
			item.iconSprite = new Sprite[4];
		}
		// One item per achievement config; this reads AchievementManager.Instance, which creates
		// the manager if none exists yet. The items get no AchievementId here.
		achievements.items = new AchievementItem[AchievementManager.Instance.dictConfig.Count];
		for (int i = 0; i < achievements.items.Length; i++) {
			achievements.items [i] = Add<AchievementItem> (canvas, "Achievements/ScrollRect3/Content/Grid/AchievementItem" + i);
		}

		RateScript rate = Add<RateScript> (canvas, "Rate");
		Wire (canvas, "Rate/YesButton", rate.OnClickYes);
		Wire (canvas, "Rate/NoButton", rate.OnClickNo);

		Node (canvas, "Panel_fade");
		Add<HomeManager> (canvas, "Panel_home");
		Add<BallSelectorPanelCtrl> (canvas, "Panel_ball");
		BallSelectShop ballShop = Add<BallSelectShop> (canvas, "Panel_ball");
		for (int i = 0; i < ShopScript.ballItemIds.Length; i++) {
			int id = i;
			Wire (canvas, "Panel_ball/Balls/Ball" + i + "/BuyButton", () => ballShop.OnBuyBallButtonPressed (id));
			Wire (canvas, "Panel_ball/Balls/Ball" + i + "/UpgradeButton", () => ballShop.OnUpgradeBallButtonPressed (id));
		}
		Add<EndlessTransport> (canvas, "Panel_transport");
		Add<CatShopScript> (canvas, "Panel_catshop");
		// Resume is switched off before activation, so it stays hidden when GameUI switches on.
		Add<EndlessResumeMenu> (canvas, "Resume").gameObject.SetActive (false);
		Add<EndlessWaveMap> (canvas, "Panel_wavemap");
		Node (canvas, "Panel_wavemap/Map").SetActive (false);

		PowerupUIManager powerup = Add<PowerupUIManager> (canvas, "Panel_powerup");
		// The powerup panel's 3D root is the Root node under Powerup3d.
		powerup.root3d = Node (powerup3d, "Root").transform;
		Add<PlusButtonScript> (canvas, "Panel_powerup/Plus");
		Add<MinusButtonScript> (canvas, "Panel_powerup/Minus");
		Wire (canvas, "Panel_powerup/PowerupButton", powerup.OnPowerupButtonPressed);
		for (int i = 0; i < ShopScript.ballItemIds.Length; i++) {
			int id = i;
			Wire (canvas, "Panel_powerup/Balls/Ball" + i, () => powerup.OnBallSelected (id));
		}
		Add<PanelUpgradeConfirm> (canvas, "Panel_upgradeConfirm");
		Add<NotificationCtrl> (canvas, "Notification");
		AddProcessing (canvas);
		AddDialog (canvas);
		ActivateRoots ();
		// Powerup3d is switched on with the other roots and then off again, so the scene starts
		// with it hidden.
		powerup3d.SetActive (false);
	}

	/// <summary>
	/// The in-game UI pieces and managers, an enemy met, a pool for damage labels and effects, and
	/// the share scene's two stands.
	/// </summary>
	static void BuildGame ()
	{
		// The game scene's roots, in creation order: GameCtrl, Player, Enemies, UISpaceholder1,
		// EditorOnly, ScreenUI_Canvas, ShareScene.
		GameObject ctrl = Root ("GameCtrl");
		ctrl.AddComponent<MainGameCtrl> ();
		ctrl.AddComponent<StageManager> ();
		GameObject player = Root ("Player");
		player.AddComponent<PlayerCtrl> ();
		Add<BallCtrl> (player, "Ball1");
		Add<BallCtrl> (player, "Ball2");
		GameObject enemies = Root ("Enemies");
		// A single enemy is placed at (2, 3, 10) in the Enemies root.
		Add<EnemyBase> (enemies, "enemyRobot").transform.localPosition = new Vector3 (2, 3, 10);
		Root ("UISpaceholder1");
		Add<OnlyShowInEditor> (Root ("EditorOnly"), "Marker");

		GameObject canvas = Root ("ScreenUI_Canvas");
		canvas.AddComponent<Canvas> ();
		// AimingMark carries an Animator besides its AimingMark script.
		Add<Animator> (canvas, "AimingMark");
		Add<AimingMark> (canvas, "AimingMark");
		BallSwitchIndicator ballSwitch = Add<BallSwitchIndicator> (canvas, "BallSwitch");
		Wire (canvas, "BallSwitch/Button", ballSwitch.OnBallSwitchButtonPressed);
		Add<Image> (canvas, "StatusLabel/Icon");
		Add<StatusLabelControl> (canvas, "StatusLabel");
		TutorialManager tutorial = Add<TutorialManager> (canvas, "TutorialManager");
		Wire (canvas, "TutorialManager/Tutorial/CloseButton", tutorial.OnTutorialClosed);
		// The tutorial panel starts hidden under an active TutorialManager.
		Node (canvas, "TutorialManager/Tutorial").SetActive (false);
		ObjectPool pool = Add<ObjectPool> (canvas, "Pool");
		AddDialog (canvas);

		GameObject share = Root ("ShareScene");
		Add<ShareSceneCatballControl> (share, "Catballs");
		Add<ShareSceneEnemyControl> (share, "Enemies");
		ActivateRoots ();
		// Spawns after ActivateRoots, once the pool's Awake has run; the loaded object is the
		// "Prefabs/Effect" that AddPrefabs registered.
		pool.Spawn ((GameObject)Resources.Load ("Prefabs/Effect"));
	}

	/// <summary>
	/// The prefabs the scripts load or spawn: balls and enemies for the share scene, the damage
	/// label and an effect.
	/// </summary>
	static void AddPrefabs ()
	{
		// Each of the eight ball prefabs gets a BallModelScript and nothing else.
		string[] balls = { "Ball", "BombBall", "SlowBall", "DrillBall", "RocketBall", "FairyBall", "MagnetBall", "FighterBall" };
		foreach (string name in balls) {
			Prefab ("Prefabs/Ball/powerup/" + name).AddComponent<BallModelScript> ();
		}
		// Each enemy prefab gets EnemyBase and EnemyAIBase, an Animator on "model" and a
		// ParticleSystem on "model/Smoke".
		foreach (string name in new[] { "enemyArmor", "enemyRobot", "enemyLittleUFO", "enemyBlackCat", "enemyBossUFO" }) {
			GameObject enemy = Prefab ("Prefabs/enemy/" + name);
			enemy.AddComponent<EnemyBase> ();
			enemy.AddComponent<EnemyAIBase> ();
			Add<Animator> (enemy, "model");
			Add<ParticleSystem> (enemy, "model/Smoke");
		}
		GameObject label = Prefab ("Prefabs/DamageLabel");
		label.AddComponent<Animator> ();
		DamageLabelControl labelControl = label.AddComponent<DamageLabelControl> ();
		// Plain visible colours, as the prefab's inspector would set them.
		labelControl.NORMAL_COLOR = Color.white;
		labelControl.CRITICAL_COLOR = Color.yellow;
		labelControl.HEAL_COLOR = Color.green;
		labelControl.SKILL_COLOR = Color.blue;
		labelControl.FEVER_COLOR = new Color (1, 0.5f, 0);
		labelControl.SP_COLOR = new Color (0, 1, 1);
		labelControl.LVUP_COLOR = new Color (1, 0, 1);
		labelControl.SPEEDUP_COLOR = Color.grey;
		// The label shows its number in two Text nodes, "Number" and "Number/Critical".
		Add<Text> (label, "Number");
		Add<Text> (label, "Number/Critical");
		GameObject effect = Prefab ("Prefabs/Effect");
		Add<ParticleSystem> (effect, "Sparks");
		// The effect has a ParticleSystem under "Sparks" and a SelfDestroyCoroutine on its own
		// object.
		effect.AddComponent<SelfDestroyCoroutine> ();
	}

	static GameObject Prefab (string path)
	{
		// Created outside Root, so a prefab is not added to roots and not switched by
		// ActivateRoots; Player.AddResource registers it under its resource path.
		GameObject go = new GameObject ();
		Player.AddResource (path, go);
		return go;
	}
}
