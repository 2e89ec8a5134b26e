/*
 * Floats a status pop-up over an enemy on a UI canvas for a short time. SetStatus records the
 * enemy, fires an animator trigger for the status and starts a 1.5 s timer. While both the enemy
 * and show are set, Update moves the label above the enemy each frame, and the timer clears both
 * to stop the tracking. Start must run before SetStatus because it caches the animator.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StatusLabelControl : MonoBehaviour {
    float offSet = 60;
    public bool show = false;
    Transform enemy = null;
    Transform tr;

    Animator animator;
    Image statusIcon;
    public Sprite SpeedDownIcon;
    bool showing = false;
    Canvas canvas;

	void Start () {
        tr = transform;
        animator = GetComponent<Animator>();
        statusIcon = tr.GetChild(0).GetComponent<Image>();
        canvas = statusIcon.canvas;
    }
	
	void Update () 
    {
        if (enemy && show)
        {
            // Converts the enemy's position to canvas units measured from the screen centre. On a
            // 1920x1080 screen, an enemy at screen (1200, 700) gives (240, 160); the 60 offset
            // makes it (240, 220), and a scaleFactor of 2 makes it (120, 110).
            Vector3 ScreenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Vector3 pos = Camera.main.WorldToScreenPoint(enemy.position) - ScreenCenter;
            pos.z = 0;
            pos.y += offSet;
            pos = pos / canvas.scaleFactor;
            
            tr.localPosition = pos;
            
        }
    }

    public void SetStatus(EnemyBase pEnemy, EnemyStatus pStat)
    {
        enemy = pEnemy.transform;
        show = true;
        switch (pStat)
        {
            case EnemyStatus.SpeedDown:
                animator.SetTrigger("Trigger_DebuffPopUp");
                break;
            case EnemyStatus.SpeedUp:
                animator.SetTrigger("Trigger_BuffPopUp");
                break;
            case EnemyStatus.AttackUp:
                animator.SetTrigger("Trigger_BebuffPopUp");
                break;
            case EnemyStatus.AttackDown:
                animator.SetTrigger("Trigger_DebuffPopUp");
                break;

        }

        // A newer status restarts the 1.5 s.
        StopAllCoroutines();
        StartCoroutine(StatusIconHideCoroutine());

        // The height is set after the trigger and takes effect from the next Update; Robot enemies
        // get 90 instead of 60.
        if(pEnemy.name.Contains("Robot"))
        {
            offSet = 90;
        }
        else
        {
            offSet = 60;
        }


    }




    IEnumerator StatusIconHideCoroutine()
    {
        yield return new WaitForSeconds(1.5F);
        enemy = null;
        show = false;
    }




}
