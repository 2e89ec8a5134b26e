/*
 * Fills a share-scene display with up to four power-up ball models chosen by two ball IDs. Awake
 * finds four anchor children, and SetCatBalls later turns each ID into a Resources path,
 * instantiates the prefab at an anchor and parents it there. The first ID fills anchors 1 and 3
 * and the second fills anchors 2 and 4, so SetCatBalls must run after Awake.
 */
using UnityEngine;

public class ShareSceneCatballControl : MonoBehaviour
{
    /// <summary>
    /// Anchor transforms found by child name in Awake; each one gets at most one new ball per
    /// SetCatBalls call.
    /// </summary>
    Transform ball1;
    Transform ball2;
    Transform ball3;
    Transform ball4;

    void Awake()
    {
        ball1 = transform.FindChild("Catball1");
        ball2 = transform.FindChild("Catball2");
        ball3 = transform.FindChild("Catball3");
        ball4 = transform.FindChild("Catball4");
    }


    public void SetCatBalls(int ballID1, int ballID2)
    {
        // Both paths start at the same folder, and an ID that matches no case below leaves its
        // path as just the folder.
        string ball1Name = "Prefabs/Ball/powerup/";
        string ball2Name = "Prefabs/Ball/powerup/";

        switch (ballID1)
        {
            case (int)CatBall.Normal:
                ball1Name += "Ball";
                break;
            case (int)CatBall.Bomb:
                ball1Name += "BombBall";
                break;
            case (int)CatBall.Magnet:
                ball1Name += "MagnetBall";
                break;
            case (int)CatBall.Slow:
                ball1Name += "SlowBall";
                break;
            case (int)CatBall.Fairy:
                ball1Name += "FairyBall";
                break;
            case (int)CatBall.Rocket:
                ball1Name += "RocketBall";
                break;
            case (int)CatBall.Follow:
                // The Follow ID maps to a prefab named FighterBall.
                ball1Name += "FighterBall";
                break;
            case (int)CatBall.Drill:
                ball1Name += "DrillBall";
                break;
        }


        switch (ballID2)
        {
            case (int)CatBall.Normal:
                ball2Name += "Ball";
                break;
            case (int)CatBall.Bomb:
                ball2Name += "BombBall";
                break;
            case (int)CatBall.Magnet:
                ball2Name += "MagnetBall";
                break;
            case (int)CatBall.Slow:
                ball2Name += "SlowBall";
                break;
            case (int)CatBall.Fairy:
                ball2Name += "FairyBall";
                break;
            case (int)CatBall.Rocket:
                ball2Name += "RocketBall";
                break;
            case (int)CatBall.Follow:
                ball2Name += "FighterBall";
                break;
            case (int)CatBall.Drill:
                ball2Name += "DrillBall";
                break;
        }

        // Each instance is placed at its anchor's pose, then parented and given unit local scale,
        // so its final size follows the anchor's scale.
        GameObject ball1B = Instantiate(Resources.Load(ball1Name), ball1.position, ball1.rotation) as GameObject;
        ball1B.transform.SetParent(ball1);
        ball1B.transform.localScale = Vector3.one;

        GameObject ball3B = Instantiate(Resources.Load(ball1Name), ball3.position, ball3.rotation) as GameObject;
        ball3B.transform.SetParent(ball3);
        ball3B.transform.localScale = Vector3.one;

        // An ID of -1 means no second ball: anchors 2 and 4 stay empty and ball2Name is not used.
        if(ballID2 != -1)
        {
            GameObject ball2B = Instantiate(Resources.Load(ball2Name), ball2.position, ball2.rotation) as GameObject;
            ball2B.transform.SetParent(ball2);
            ball2B.transform.localScale = Vector3.one;

            GameObject ball4B = Instantiate(Resources.Load(ball2Name), ball4.position, ball4.rotation) as GameObject;
            ball4B.transform.SetParent(ball4);
            ball4B.transform.localScale = Vector3.one;
        }
        
    }
}
