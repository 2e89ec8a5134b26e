/*
 * Runs the title screen tap. Start rolls a random number that chooses between the normal title
 * look and a rare hyper cube variant, starts the title music, and allows tapping after one second.
 * A mouse button release, or a direct OnPressed call, initializes game data once. It then sends
 * the player to the comic, a resumed endless game, a first endless game, or stage select. The
 * Enable and Hide methods switch between the tap prompt and the login objects and turn the tap
 * check in Update on or off.
 */
using UnityEngine;
using System.Collections;

public class TouchToStartLabelController : MonoBehaviour
{
    /// <summary>
    /// Chance in percent of the hyper cube variant, tested against a roll from 0 to 99. A value of
    /// 10 means rolls 0 to 9.
    /// </summary>
    public int specialStartPercentage = 10;
    public bool enableTouchScene = true;
    private bool canClick;

    public bool CanClick
    {
        get
        {
            return this.canClick;
        }
    }

    public Animator camAnimator;
    public Animator whiteCatAnimator;
    public Transform hyperCube1;
    public Transform hyperCube2;
    public Transform hyperCube3;
    int r;
    public GameObject loginObject;
    public GameObject touchObject;
    

    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so r is from 0 to 99.
        r = UnityEngine.Random.Range(0,100);
        if (r < specialStartPercentage)
        {
            // The variant starts with all three cubes hidden. The normal look shows only the third
            // cube.
            hyperCube3.renderer.enabled = false;
            hyperCube2.renderer.enabled = false;
            hyperCube1.renderer.enabled = false;
        }
        else
        {
            hyperCube3.renderer.enabled = true;
            hyperCube2.renderer.enabled = false;
            hyperCube1.renderer.enabled = false;
        }

        AudioManager.Instance.PreloadBgm("main_theme");
        AudioManager.Instance.PlayBgm("main_theme", true, 10.3f, 0.0f, true);


        // Taps are ignored until this coroutine sets canClick after the delay.
        StartCoroutine(TitleSceneWaitCoroutine(1.0f));
        
    }

    protected void Update()
    {
        if (!enableTouchScene)
        {
            return;
        }

        // Only the release of the primary mouse button counts as a tap, and only while the touch
        // prompt is enabled.
        if (Input.GetMouseButtonUp(0) && canClick)
        {
            OnPressed();
            canClick = false;
        }
    }

    public void OnPressed()
    {
        if (!this.canClick)
        {
            return;
        }

        // Cleared before any other work, so a second tap or call during the scene change does
        // nothing.
        this.canClick = false;

        if (U8Controller.hasLogined && U8Controller.Instance.UserInfo != null)
        {
            Game.instance.InitData(U8Controller.Instance.UserInfo.openId);
        }

        else
        {
            // Without a logged-in user that has user info, data is initialized with an empty id.
            Game.instance.InitData(string.Empty);
        }

        // The complement of the Start test: r below specialStartPercentage runs the hyper cube path.
        if (r >= specialStartPercentage)
        {
            if(Game.instance.isFirstTime)
            {
                // First-time players see the losing_data_warning dialog and reach the comic scene
                // only after closing it.
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["info_title"]);
                DialogIndicator.instance.SetContent(LocalizationManager.dictionary["losing_data_warning"]);
                DialogIndicator.instance.ShowDialog(delegate{ SceneManager.Instance.ChangeScene("Comic_Lite"); });
            }
            else 
            {
                if (PlayerPrefs.GetInt("ComicOnce", 0) == 0 ) 
                {
                    // A ComicOnce preference that is 0 or unset sends the player to the comic.
                    SceneManager.Instance.ChangeScene ("Comic_Lite") ;
                }
                else if ( Game.instance.stageSaveData != null && 
                         Game.instance.playerSaveData != null && 
                         Game.instance.stageSaveData.waveCnt <= 3 && 
                         Game.instance.playerData.stageUnlocked[0] <= 3 ) 
                {
                    // Reached when both save objects exist and the saved wave count and first
                    // stageUnlocked entry are each at most 3. The saved run is loaded, its coin
                    // count restored, and the endless stage opened.
                    Game.instance.LoadOnePlayData ();
                    Game.instance.stagePlayData.StageCoin = Game.instance.stageSaveData.coin;
                    Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
                    SceneManager.Instance.ChangeScene ("GameScene");
                }
                else if (Game.instance.playerData.stageCleared[0] < 1)
                {
                    // Players who have not cleared the first stage go straight to the endless
                    // stage. Time scale is reset to 1, and jumpLevel for the current cat is set to
                    // 1 and saved first.
                    Time.timeScale = 1;
                    Game.instance.jumpLevel[Game.instance.playerData.catId] = 1;
                    Game.instance.saveLocalUserData();
                    Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
                    SceneManager.Instance.ChangeScene("GameScene");
                }
                else
                {
                   SceneManager.Instance.ChangeScene("StageSelectScene"); 
                }
                   
            }                   
        }
        else
        {
            // The variant path plays its animation before changing scene, so the change is left to
            // the coroutine.
            StartCoroutine(TouchScreenCoroutine());
        }

    }

    IEnumerator TouchScreenCoroutine()
    {
        hyperCube1.renderer.enabled = true;
        hyperCube2.renderer.enabled = true;
        whiteCatAnimator.enabled = true;
        // The camera animation starts only after the 1.2 second wait, so the cubes and the cat
        // animation play first.
        yield return new WaitForSeconds(1.2f);
        camAnimator.enabled = true;
        if (Game.instance.isFirstTime)
        {
            SceneManager.Instance.ChangeScene("Comic_Lite");
        }
        else
        {
            SceneManager.Instance.ChangeScene("StageSelectScene");
        }
    }

    public void StopTweenAlpha()
    {
    }

    public void HideLabel()
    {
    }

    IEnumerator TitleSceneWaitCoroutine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // From here on, Update and OnPressed accept a tap.
        this.canClick = true;
    }

    public void LoadGameScene()
    {
    }

    public void EnableTouchScreen()
    {
        // Turning enableTouchScene on lets Update detect taps again, and only the touch prompt
        // stays visible.
        enableTouchScene = true;
        touchObject.SetActive(true);
        loginObject.SetActive(false);
    }

    public void EnableLoginButtons()
    {
        // Login mode hides the tap prompt and stops Update from reacting to taps.
        enableTouchScene = false;
        touchObject.SetActive(false);
        loginObject.SetActive(true);
    }

    public void HideAll()
    {
        // Hides both objects and stops tap detection until one of the Enable methods is called.
        enableTouchScene = false;
        touchObject.SetActive(false);
        loginObject.SetActive(false);
    }
}
