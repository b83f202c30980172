/*
 * Central game state. It builds stairs above the player, walks the player up them one at a time,
 * places an enemy at each stop, and tracks score, high score and game over. The loop runs as
 * follows: pressedStartBTN climbs the first stair, Player.endClimbing calls bringNextEnemy, a kill
 * calls ScoredPoint, which climbs again, and a failed shot ends in lost. currentPlayerStair
 * indexes allstairs. After each climb it already points at the next, unclimbed stair, and that
 * stair is used for enemy placement and direction checks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class GameManager : MonoBehaviour
{


    public static GameManager instance;

    public List<Stair> allstairs = new List<Stair>();

    public GameObject stairTemplate;

    public Transform firstStairSpawnPoint;

    private Stair highestStair;
    private int indexOfStair;
    public Color[] colorsToCycle;
    private int colorIndex;
    public Player player;
    public Transform heightNode;
    private int currentPlayerStair;
    public SpriteRenderer beginningBottomImage;


    public GameObject enemyPrefab;

    public UIManager uiMngr;

    private int score;

    private Enemy currentEnemy;

    private bool hasStartedGame;

    private int rightOrLeft = 1;
    public String UNITY_ADS_ID;
    
    public static int advertisementCounter;
    
    public static bool alreadyInitializedAds;

    // Start is called before the first frame update
    void Start()
    {

        instance = this;
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {
        // Once the player rises above heightNode, 13 stairs are added in one frame and heightNode
        // moves to the 4th of them. The next batch is therefore triggered while nine newly built
        // stairs remain above the node.
        if (player.transform.position.y > heightNode.transform.position.y)
        {
            for (int i = 0; i < 13; i++)
            {
                generateStair();
                if (i == 3)
                {
                    heightNode.transform.position = highestStair.transform.position;
                }
            }
        }


    }



    public void pressedStartBTN()
    {
        if (hasStartedGame == false)
        {
            hasStartedGame = true;
            playerClimbStair();
            uiMngr.pressedStartBTN();
            SoundManager.instance.playMusic();
            oShowPopup();
        }
    }

    public void playerClimbStair()
    {
        player.climbStair(allstairs[currentPlayerStair]);
        currentPlayerStair++;
    }

    public void bringNextEnemy()
    {
        // The enemy stands on the last step of the stair the player will climb next.
        GameObject enemy = Instantiate(enemyPrefab, allstairs[currentPlayerStair].lastStep.enemyStandingPoint.position, Quaternion.identity);
        if (allstairs[currentPlayerStair].isRightDirectionStair == true)
        {
            enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
            // From starts the enemy at x 10, or -10 on the other branch, and tweens it back to its
            // spawn x over 0.3 s. The side it enters from follows the stair direction.
            enemy.transform.DOMoveX(10, 0.3f).From();

        }
        else
        {
            enemy.transform.rotation = Quaternion.Euler(0, 0, 0);
            enemy.transform.DOMoveX(-10, 0.3f).From();
        }
        currentEnemy = enemy.GetComponent<Enemy>();
    }



    void generateStair()
    {
        // The counter is incremented first, so the first stair gets 1 and uses the fixed spawn
        // point and colours the bottom image. Every later stair starts at the previous stair's
        // last-step topRight, with x reset to the spawn column.
        indexOfStair++;

        Vector3 stairPos;

        if (indexOfStair <= 1)
        {
            beginningBottomImage.color = colorsToCycle[colorIndex];
            stairPos = firstStairSpawnPoint.position;
        }
        else
        {
            stairPos = highestStair.lastStep.topRight.position;
            stairPos.x = firstStairSpawnPoint.position.x;
        }
        GameObject stairObj = Instantiate(stairTemplate, stairPos, Quaternion.identity);

        Stair stair = stairObj.GetComponent<Stair>();
        // The negative index is used as sorting order, so each higher stair draws behind the ones
        // below it; stair 3 gets -3.
        stair.generateSteps(colorsToCycle[colorIndex], -indexOfStair);

        colorIndex++;
        // colorIndex wraps, so with 4 colours the stairs cycle 0, 1, 2, 3, 0.
        if (colorIndex > colorsToCycle.Length - 1)
        {
            colorIndex = 0;
        }

        // rightOrLeft starts at 1 and flips after each stair. The first stair is therefore
        // unmirrored and not right-direction, the second is mirrored and right-direction, and so
        // on.
        if (rightOrLeft == -1)
        {
            stairObj.transform.localScale = new Vector3(-1, 1, 1);
            stair.isRightDirectionStair = true;

        }
        else
        {
            stair.isRightDirectionStair = false;
        }

        allstairs.Add(stair);
        rightOrLeft *= -1;
        highestStair = stair;
    }




    public void lost()
    {
        oShowAds();
        // currentEnemy is set only by bringNextEnemy, so an enemy must have been spawned before
        // lost runs. The player's death follows 0.3 s later so the shot happens first.
        currentEnemy.attackPlayer();
        Invoke("doPlayerJumpDeath", 0.3f);

        CameraController.instance.stopFollowingPlayer();

        // PlayerPrefs.GetInt gives 0 when no high score is stored, so any positive first score is
        // saved.
        if (PlayerPrefs.GetInt("highscore") < score)
        {
            PlayerPrefs.SetInt("highscore", score);
        }

        uiMngr.showGameOverUI();
        SoundManager.instance.stopMusic();
    }
    
    


    public void restartGame()
    {
        SceneManager.LoadScene("Main");
    }

    public void headShot()
    {
        // A headshot is worth 3 in total: these 2 plus the 1 that ScoredPoint adds right after in
        // Enemy.die. The displayed score is refreshed by that ScoredPoint call.
        score += 2;
        uiMngr.doFlashScreen();
        uiMngr.showHeadShotFX();
    }

    void doPlayerJumpDeath()
    {
        SoundManager.instance.playDiedSound();
        player.die();
    }

    public void ScoredPoint()
    {
        score++;
        uiMngr.updateScore(score);
        playerClimbStair();
    }


    public bool isCurrentlyRightOrLeft()
    {

        // Returns the direction of the stair at currentPlayerStair, which after a climb is the
        // next stair rather than the one just climbed.
        return allstairs[currentPlayerStair].isRightDirectionStair;
    }

    /// <summary>
    /// Both ad methods load the same Android Java class by name through AndroidJavaClass and call
    /// one of its static methods.
    /// </summary>
    public void oShowAds()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.hatred.regret.Ryze");
        up.CallStatic("oShowAd", "");
    }
  
    public void oShowPopup()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.hatred.regret.Ryze");
        up.CallStatic("oPopupFull");
    }
}
