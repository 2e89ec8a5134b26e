/*
 * Shows two enemy models in a share scene as animated display pieces. SetEnemy maps each enemy
 * name to a prefab under Prefabs/enemy, instantiates it under the Enemy1 or Enemy2 anchor found in
 * Awake, disables its EnemyBase and EnemyAIBase components, stops its particles, and then calls
 * SetAnimation. SetAnimation picks a share-scene animator controller for each enemy by a substring
 * of the mapped name and assigns it to the Animator on the instance's model child.
 */
using UnityEngine;

public class ShareSceneEnemyControl : MonoBehaviour
{
    Transform enemy1;
    Transform enemy2;
    RuntimeAnimatorController animControl1;
    RuntimeAnimatorController animControl2;
    Animator mainCharacterAnimator1;
    Animator mainCharacterAnimator2;

    void Awake()
    {
        enemy1 = transform.FindChild("Enemy1");
        enemy2 = transform.FindChild("Enemy2");
    }

    public void SetEnemy(string enemy1Name, string enemy2Name)
    {
        // A trailing "Boss" is cut off so the regular enemy prefab loads; for example, "XBoss"
        // becomes "X". "enemyBossUFO" does not end in "Boss", so it falls through to the next
        // branch and is swapped for "enemyLittleUFO".
        if(enemy1Name.EndsWith("Boss"))
        {
            enemy1Name = enemy1Name.Substring(0, enemy1Name.Length - 4);
        }
        else if(enemy1Name == "enemyBossUFO")
        {
            enemy1Name = "enemyLittleUFO";
        }
        
        // Enemy 2 gets only the suffix cut, so "enemyBossUFO" keeps its name here and is handled
        // by the BossUFO branches below.
        if(enemy2Name.EndsWith("Boss"))
        {
            enemy2Name = enemy2Name.Substring(0, enemy2Name.Length - 4);
        }
        

        string name1 = "Prefabs/enemy/" + enemy1Name;
        string name2 = "Prefabs/enemy/" + enemy2Name;

        GameObject enemy1Prefab = Instantiate(Resources.Load(name1), enemy1.position, enemy1.rotation) as GameObject;
        enemy1Prefab.transform.SetParent(enemy1);
        enemy1Prefab.transform.localScale = Vector3.one;

        // The display copy keeps its model, but these two components are disabled so their
        // per-frame callbacks don't run.
        enemy1Prefab.GetComponent<EnemyBase>().enabled = false;
        enemy1Prefab.GetComponent<EnemyAIBase>().enabled = false;

        foreach (ParticleSystem p in enemy1Prefab.GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }

        GameObject enemy2Prefab = Instantiate(Resources.Load(name2), enemy2.position, enemy2.rotation) as GameObject;
        enemy2Prefab.transform.SetParent(enemy2);
        enemy2Prefab.transform.localScale = Vector3.one;

        enemy2Prefab.GetComponent<EnemyBase>().enabled = false;
        enemy2Prefab.GetComponent<EnemyAIBase>().enabled = false;

        // For the UFO boss, four blackcatUfo children and one group inside the boss model are
        // switched off, and the rest of the model stays shown.
        if (enemy2Name.Contains("BossUFO"))
        {
            enemy2Prefab.transform.FindChild("model/blackcatUfo1").gameObject.SetActive(false);
            enemy2Prefab.transform.FindChild("model/blackcatUfo2").gameObject.SetActive(false);
            enemy2Prefab.transform.FindChild("model/blackcatUfo3").gameObject.SetActive(false);
            enemy2Prefab.transform.FindChild("model/blackcatUfo4").gameObject.SetActive(false);
            enemy2Prefab.transform.FindChild("model/ufoBoss:ufoBoss/ufoBoss:aOnlyGrp").gameObject.SetActive(false);
        }

        foreach(ParticleSystem p in enemy2Prefab.GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }

        SetAnimation(enemy1Name, enemy2Name);
        
    }

    /// <summary>
    /// Reads the first child of each anchor, which is the instance that SetEnemy parented there
    /// when the anchor started empty, and expects the mapped names that SetEnemy passes. Branches
    /// are tested in order and the first substring match wins. A name that matches none leaves the
    /// path as the bare folder.
    /// </summary>
    public void SetAnimation(string enemy1Name, string enemy2Name)
    {
        string animName1 = "ShareAnimation/";
        if (enemy1Name.Contains("Armor"))
        {
            animName1 += "TankEnemyControl1";
        }
        else if (enemy1Name.Contains("Robot"))
        {
            animName1 += "RobotEnemyControl1";
        }
        else if (enemy1Name.Contains("LittleUFO"))
        {
            animName1 += "UFOEnemyControl1";
        }
        else if (enemy1Name.Contains("Black"))
        {
            animName1 += "BlackCatEnemyControl1";
        }

        mainCharacterAnimator1 = enemy1.GetChild(0).FindChild("model").GetComponent<Animator>();
        animControl1 = Resources.Load(animName1) as RuntimeAnimatorController;
        mainCharacterAnimator1.runtimeAnimatorController = animControl1;

        string animName2 = "ShareAnimation/";
        if (enemy2Name.Contains("Armor"))
        {
            animName2 += "TankEnemyControl2";
        }
        else if (enemy2Name.Contains("Robot"))
        {
            animName2 += "RobotEnemyControl2";
        }
        else if (enemy2Name.Contains("LittleUFO"))
        {
            animName2 += "UFOEnemyControl2";
        }
        else if (enemy2Name.Contains("Black"))
        {
            animName2 += "BlackCatEnemyControl2";
        }
        else if (enemy2Name.Contains("BossUFO"))
        {
            animName2 += "BossUFOEnemyControl2";
        }
        mainCharacterAnimator2 = enemy2.GetChild(0).FindChild("model").GetComponent<Animator>();
        animControl2 = Resources.Load(animName2) as RuntimeAnimatorController;
        mainCharacterAnimator2.runtimeAnimatorController = animControl2;


    }
}
