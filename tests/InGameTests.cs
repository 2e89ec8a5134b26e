/*
 * Drives the game scene through scripted commands and checks the in-game HUD: the aiming mark, the
 * ball-switch gauge and cooldown, pooled damage labels and effects, the enemy status pop-up and
 * the share scene. Each test sets state directly on singletons or components and advances time
 * with wait commands. It then checks transforms, animator triggers, UI fields and play data.
 * Pooled objects all come from one pool under the screen canvas, so a test that lets an object
 * deactivate can expect that same instance from the next spawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InGameTests : World
{
	const string Canvas = "ScreenUI_Canvas/";

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test: data is reset,
	/// the game scene is loaded, and one second passes so the scene exists before any lookup.
	/// </summary>
	public InGameTests()
	{
		Game.instance.InitData(string.Empty);
		Do("call SceneManager.ChangeScene GameScene");
		Do("wait 1");
	}

	static T At<T>(string path) where T : Component
	{
		return Program.Lookup(path).GetComponent<T>();
	}

	static GameObject Spawn(string prefab)
	{
		// Loads the named prefab from the Prefabs resource folder and asks the canvas pool for an
		// instance, which can be a recycled one.
		return At<ObjectPool>(Canvas + "Pool").Spawn((GameObject)Resources.Load("Prefabs/" + prefab));
	}

	// Job 14: aiming at a screen point locks on there, and unlocks after 1 s.
	[Fact]
	public void AimingMarkLocksOnThenUnlocks()
	{
		// The expected local position below depends on this scale factor, so changing it moves the
		// point the mark lands on.
		At<Canvas>("ScreenUI_Canvas").scaleFactor = 2;
		Do("call AimingMark.AimAt 840,460");
		Animator animator = At<Animator>(Canvas + "AimingMark");
		Assert.Equal(new Vector3(100, 50, 0), Program.Lookup(Canvas + "AimingMark").transform.localPosition);
		Assert.Equal("Trigger_LockOn", animator.lastTrigger);
		// The lock-on trigger is still the last one at 0.8 s and is replaced by unlock by 1.0 s.
		Do("wait 0.8");
		Assert.Equal("Trigger_LockOn", animator.lastTrigger);
		Do("wait 0.2");
		Assert.Equal("Trigger_Unlock", animator.lastTrigger);
	}

	// Job 15: the gauge fills while playing, the button gets ready; a switch sets the cooldown from the ball's level and logs.
	[Fact]
	public void BallSwitchCoolsDownAndSwitches()
	{
		// The second ball id makes a switch possible; wave 3 and level 2 are what the switch logs
		// and uses for its cooldown.
		Game.instance.playerData.secondBallId = 1;
		StageManager.Instance.waveCnt = 3;
		At<BallCtrl>("Player/Ball1").level = 2;
		Image gauge = At<Image>(Canvas + "BallSwitch/Gauge");
		Button button = At<Button>(Canvas + "BallSwitch/Button");
		Do("call BallSwitchIndicator.StartCountDown");
		Do("wait 2.4");
		Assert.InRange(gauge.fillAmount, 0.49f, 0.55f);
		// While paused the gauge holds its value and the button stays disabled, so paused time
		// does not count toward the fill.
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.PAUSED;
		Do("wait 3");
		Assert.InRange(gauge.fillAmount, 0.49f, 0.55f);
		Assert.False(button.interactable);
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.PLAYING;
		Do("wait 2.5");
		// A further 2.5 s of play, 4.9 s in all, fills the gauge to 1.
		Assert.Equal(1, gauge.fillAmount);
		Assert.True(button.interactable);
		Assert.Equal("TRIGGER_BALL_SWITCH", At<Animator>(Canvas + "BallSwitch").lastTrigger);
		Do("click " + Canvas + "BallSwitch/Button");
		Assert.False(button.interactable);
		// With the first ball at level 2 the cooldown is 4 s; the button is still disabled 3.8 s
		// after the click and enabled by 3.9 s.
		Assert.Equal(4f, BallSwitchIndicator.Instance.coolDownTime);
		Assert.Equal(3, Game.instance.stagePlayData.lastSwitchWave);
		Assert.Equal(1, StageManager.Instance.waveLogData.switchCnt);
		Assert.False(MainGameCtrl.instance.canSwipe);
		Do("wait 3.8");
		Assert.False(button.interactable);
		Do("wait 0.1");
		Assert.True(button.interactable);
	}

	// Job 15: no second ball, frozen time or no hp keep the switch; a call back resets the cooldown; the wave-7 tutorial makes it ready.
	[Fact]
	public void BallSwitchRulesAndTutorial()
	{
		Do("call BallSwitchIndicator.StartCountDown");
		// Without a second ball, six seconds of countdown leave the gauge empty.
		Do("wait 6");
		Assert.Equal(0, At<Image>(Canvas + "BallSwitch/Gauge").fillAmount);
		BallSwitchIndicator.Instance.ForceToBeAvailable();
		// Each of the next two presses is refused, one with time frozen and one with no hp, so the
		// switch count stays 0.
		Time.timeScale = 0;
		BallSwitchIndicator.Instance.OnBallSwitchButtonPressed();
		Time.timeScale = 1;
		PlayerCtrl.Instance.hp = 0;
		BallSwitchIndicator.Instance.OnBallSwitchButtonPressed();
		Assert.Equal(0, StageManager.Instance.waveLogData.switchCnt);
		At<BallCtrl>("Player/Ball1").level = 5;
		// At level 5 a callback resets the cooldown to 2.5 s and disables the button.
		BallSwitchIndicator.Instance.OnCallbackBall();
		Assert.Equal(2.5f, BallSwitchIndicator.Instance.coolDownTime);
		Assert.False(At<Button>(Canvas + "BallSwitch/Button").interactable);
		Game.instance.playerData.secondBallId = 1;
		// With a second ball and wave 7 the tutorial makes the button ready, shows tutorial 2,
		// marks it done, and moves to tutorial 19 a second later.
		StageManager.Instance.waveCnt = 7;
		Do("wait 0.1");
		Assert.True(At<Button>(Canvas + "BallSwitch/Button").interactable);
		Assert.Equal(LocalizationManager.dictionary["tutorial_2"], TextAt(Canvas + "TutorialManager/Tutorial/Text"));
		Assert.True(Game.instance.playerData.tutorialDone[2]);
		Do("wait 1");
		Assert.Equal(LocalizationManager.dictionary["tutorial_19"], TextAt(Canvas + "TutorialManager/Tutorial/Text"));
	}

	// Job 16: each label type sets its text, size and colour (a reused staff label shows its title); a faded label goes back to the pool.
	[Fact]
	public void DamageLabelsShowAndRecycle()
	{
		GameObject spawned = Spawn("DamageLabel");
		DamageLabelControl label = spawned.GetComponent<DamageLabelControl>();
		Text number = spawned.transform.GetChild(0).GetComponent<Text>();
		Text title = number.transform.GetChild(0).GetComponent<Text>();
		label.HEAL_COLOR = Color.green;
		label.SKILL_COLOR = Color.blue;
		label.LVUP_COLOR = Color.yellow;
		label.InitiateDamageLabel(Vector3.zero, 12.9f, DamageType.normal);
		// 12.9 shows as 12, so the value is cut to a whole number, not rounded; a normal hit uses
		// size 28 and hides the title.
		Assert.Equal("12", number.text);
		Assert.Equal(28, number.fontSize);
		Assert.False(title.enabled);
		// Critical hits use size 40, show the title and fire the Critical trigger.
		label.InitiateDamageLabel(Vector3.zero, 30f, DamageType.critical);
		Assert.Equal(40, number.fontSize);
		Assert.True(title.enabled);
		Assert.Equal("Critical", spawned.GetComponent<Animator>().lastTrigger);
		label.InitiateDamageLabel(Vector3.zero, 30f, DamageType.skill);
		Assert.Equal(45, number.fontSize);
		Assert.Equal(Color.blue, number.color);
		// Heals get a plus sign, item heals the HP+ prefix, and a fever item shows fixed text
		// whatever the value.
		label.InitiateDamageLabel(Vector3.zero, 5f, DamageType.recover);
		Assert.Equal("+5", number.text);
		Assert.Equal(Color.green, number.color);
		label.InitiateDamageLabel(Vector3.zero, 5f, DamageType.itemRecover);
		Assert.Equal("HP+5", number.text);
		label.InitiateDamageLabel(Vector3.zero, 0f, DamageType.itemFever);
		Assert.Equal("FEVER", number.text);
		// This overload shows a level-up text in the level-up colour and places the label at (10,
		// 20, 0) for the world point (10, 0, 10).
		label.InitiateDamageLabel(new Vector3(10, 0, 10), 4);
		Assert.Equal("ATK+1", number.text);
		Assert.Equal(Color.yellow, number.color);
		Assert.Equal(new Vector3(10, 20, 0), spawned.transform.localPosition);
		label.InitiateDamageLabel(Vector3.zero, "enemyStaffLP");
		Assert.Equal("A. Person", number.text);
		Assert.Equal("Lead Programmer", title.text);
		Assert.Equal(25, title.fontSize);
		Assert.True(title.enabled);
		// A fade-out deactivates the label between 0.1 and 0.2 s, and the pool then hands the same
		// object back.
		label.FadeOutLabel();
		Do("wait 0.1");
		Assert.True(spawned.activeSelf);
		Do("wait 0.1");
		Assert.False(spawned.activeSelf);
		Assert.Same(spawned, Spawn("DamageLabel"));
		// The staff fade lasts longer: the label is still active at 1.8 s and inactive by 2.0 s.
		label.FadeAwayLabel();
		Assert.Equal("Trigger_StaffFade", spawned.GetComponent<Animator>().lastTrigger);
		Do("wait 1.8");
		Assert.True(spawned.activeSelf);
		Do("wait 0.2");
		Assert.False(spawned.activeSelf);
	}

	// Job 17: the status pop-up follows its enemy for 1.5 s, higher over a robot.
	[Fact]
	public void StatusPopUpFollowsEnemy()
	{
		Transform enemy = Program.Lookup("Enemies/enemyRobot").transform;
		Transform status = Program.Lookup(Canvas + "StatusLabel").transform;
		At<StatusLabelControl>(Canvas + "StatusLabel").SetStatus(enemy.GetComponent<EnemyBase>(), EnemyStatus.SpeedUp);
		Assert.Equal("Trigger_BuffPopUp", At<Animator>(Canvas + "StatusLabel").lastTrigger);
		Do("wait 0.1");
		Assert.Equal(new Vector3(2, 93, 0), status.localPosition);
		// Moving the enemy to x = -5 moves the pop-up to (-5, 90, 0) within the 1.5 s window.
		enemy.position = new Vector3(-5, 0, 10);
		Do("wait 1.2");
		Assert.Equal(new Vector3(-5, 90, 0), status.localPosition);
		// By 1.5 s the following has stopped, so moving the enemy back leaves the pop-up where it
		// was.
		Do("wait 0.2");
		enemy.position = Vector3.zero;
		Do("wait 0.1");
		Assert.Equal(new Vector3(-5, 90, 0), status.localPosition);
	}

	// Job 18: an effect stops emitting at 1 s and goes back to the pool at 2 s; spawned again, it emits.
	[Fact]
	public void EffectStopsEmittingThenRecycles()
	{
		GameObject effect = Spawn("Effect");
		ParticleSystem sparks = effect.transform.Find("Sparks").GetComponent<ParticleSystem>();
		// Emission is still on at 0.9 s and off at 1.0 s; the effect stays active until the pool
		// takes it back by 2.0 s.
		Do("wait 0.9");
		Assert.True(sparks.enableEmission);
		Do("wait 0.1");
		Assert.False(sparks.enableEmission);
		Assert.True(effect.activeSelf);
		Do("wait 1");
		Assert.False(effect.activeSelf);
		// The respawned effect emits again, so recycling undoes what the timer turned off.
		Assert.True(Spawn("Effect").transform.Find("Sparks").GetComponent<ParticleSystem>().enableEmission);
	}

	// Job 19: the share scene poses both balls (the second pair only with a second ball) and the two enemies met.
	[Fact]
	public void ShareScenePosesBallsAndEnemies()
	{
		const string share = "ShareScene/";
		// The arguments are the first and second ball ids, with -1 for none. The first ball fills
		// slots 1 and 3 and the second slots 2 and 4, so slot 2 stays empty here.
		Do("call ShareSceneCatballControl.SetCatBalls 1 -1");
		Assert.Equal("BombBall(Clone)", Program.Lookup(share + "Catballs/Catball1").transform.GetChild(0).name);
		Assert.Equal("BombBall(Clone)", Program.Lookup(share + "Catballs/Catball3").transform.GetChild(0).name);
		Assert.Equal(0, Program.Lookup(share + "Catballs/Catball2").transform.childCount);
		Do("call ShareSceneCatballControl.SetCatBalls 0 7");
		Assert.Equal("FighterBall(Clone)", Program.Lookup(share + "Catballs/Catball4").transform.GetChild(0).name);
		// A boss id can pose with another prefab, and each controller name ends with its slot
		// number.
		Do("call ShareSceneEnemyControl.SetEnemy enemyRobotBoss enemyBossUFO");
		GameObject first = Program.Lookup(share + "Enemies/Enemy1/enemyRobot(Clone)");
		GameObject second = Program.Lookup(share + "Enemies/Enemy2/enemyBossUFO(Clone)");
		// Posed enemies have their behaviour and AI scripts off and their smoke stopped.
		Assert.False(first.GetComponent<EnemyBase>().enabled);
		Assert.False(first.GetComponent<EnemyAIBase>().enabled);
		Assert.False(first.transform.Find("model/Smoke").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal("RobotEnemyControl1", first.transform.Find("model").GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.False(second.transform.Find("model/blackcatUfo3").gameObject.activeSelf);
		Assert.Equal("BossUFOEnemyControl2", second.transform.Find("model").GetComponent<Animator>().runtimeAnimatorController.name);
		Object.Destroy(first);
		Object.Destroy(second);
		Do("call ShareSceneEnemyControl.SetEnemy enemyBossUFO enemyArmorBoss");
		first = Program.Lookup(share + "Enemies/Enemy1/enemyLittleUFO(Clone)");
		Assert.Equal("UFOEnemyControl1", first.transform.Find("model").GetComponent<Animator>().runtimeAnimatorController.name);
		second = Program.Lookup(share + "Enemies/Enemy2/enemyArmor(Clone)");
		Assert.Equal("TankEnemyControl2", second.transform.Find("model").GetComponent<Animator>().runtimeAnimatorController.name);
	}
}
