/*
 * Runs the game loop: builds stairs ahead of the player, moves the player up one stair per kill,
 * puts an enemy on the next stair, and handles scoring, game over and ads. currentPlayerStair
 * indexes allstairs and is read by playerClimbStair, bringNextEnemy and
 * isCurrentStairRightDirection, so their results depend on it being advanced after each climb
 * starts. restartGame reloads the scene while the static ad fields keep their values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    
    public GameObject stairTemplate;
    public Transform firstStairSpawnPoint;
    private Stair highestStair;
    private int indexOfStair;
    public Color[] colorsToCycle;
    private int colorIndex;
    public List<Stair> allstairs = new List<Stair>();
    public Player player;
    public Transform heightNode;
    private int currentPlayerStair;
    public SpriteRenderer beginningBottomImage;

    private int rightOrLeft = 1;
    
    public GameObject enemyPrefab;
    public UIManager uiMngr;

    private int score;

    private Enemy currentEnemy;

    private bool hasStartedGame;

    public string UNITY_ADS_ID;

    //ADS
    public static int advertisementCounter;
    /// <summary>
    /// Static so ads are initialized only once even though restartGame reloads the scene.
    /// </summary>
    public static bool alreadyInitializedAds;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        Application.targetFrameRate = 60;

        if (!alreadyInitializedAds)
        {
            alreadyInitializedAds = true;
            Advertisement.Initialize(UNITY_ADS_ID);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // When the player climbs past heightNode, 13 more stairs are built; heightNode moves to
        // the fourth of them, so the next batch starts once the player passes that stair.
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
        if (!hasStartedGame)
        {
            hasStartedGame = true;
            playerClimbStair();
            uiMngr.pressedStartBTN();
            SoundManager.instance.playMusic();
        }
    }

    public void playerClimbStair()
    {
        player.climbStair(allstairs[currentPlayerStair]);
        // The index moves on right after the climb starts; the climb coroutine yields before
        // endClimbing calls bringNextEnemy, so the enemy is placed on the stair after the one
        // being climbed.
        currentPlayerStair++;

    }

    public void bringNextEnemy()
    {
        GameObject newEnemy = Instantiate(enemyPrefab, allstairs[currentPlayerStair].lastStep.enemyStandingPoint.position, Quaternion.identity);

        if (allstairs[currentPlayerStair].isRightDirectionStair)
        {
            newEnemy.transform.rotation = Quaternion.Euler(0, 180, 0);
            // From() slides the enemy in from x = 10 to its standing point over 0.3 s.
            newEnemy.transform.DOMoveX(10, 0.3f).From();
        }
        else
        {
            newEnemy.transform.rotation = Quaternion.Euler(0, 0, 0);
            newEnemy.transform.DOMoveX(-10, 0.3f).From();
        }
        currentEnemy = newEnemy.GetComponent<Enemy>();
    }

    void generateStair()
    {

        indexOfStair++;
        Vector3 newPosition;

        // indexOfStair is raised first, so only the first call uses the spawn point; later stairs
        // start at the previous stair's top-right corner with x reset to the spawn x.
        if (indexOfStair <= 1)
        {
            beginningBottomImage.color = colorsToCycle[colorIndex];
            newPosition = firstStairSpawnPoint.position;
        }
        else
        {
            newPosition = highestStair.lastStep.topRight.position;
            newPosition.x = firstStairSpawnPoint.position.x;
        }

        GameObject newStair = Instantiate(stairTemplate, newPosition, Quaternion.identity);
        Stair stairScript = newStair.GetComponent<Stair>();
        // Negative sorting order puts each higher stair behind the one below: stair 1 gets -1,
        // stair 2 gets -2.
        stairScript.generateSteps(colorsToCycle[colorIndex], -indexOfStair);
        colorIndex++;

        if (colorIndex > colorsToCycle.Length - 1)
        {
            colorIndex = 0;
        }

        // rightOrLeft starts at 1 and flips each call, so stairs alternate: the first faces left,
        // the second is mirrored and marked right, and so on.
        if (rightOrLeft == -1)
        {
            newStair.transform.localScale = new Vector3(-1, 1, 1);
            stairScript.isRightDirectionStair = true;
        }
        else
        {
            stairScript.isRightDirectionStair = false;
        }

        allstairs.Add(stairScript);
        rightOrLeft = rightOrLeft * -1;
        highestStair = stairScript;

    }


    public void lost()
    {
        currentEnemy.attackPlayer();
        Invoke("doPlayerJumpDeath", 0.3f);
        CameraController.instance.stopFollowingPlayer();

        if(PlayerPrefs.GetInt("highscore") < score)
        {
            PlayerPrefs.SetInt("highscore", score);
        }

        uiMngr.showGameOverUI();
        SoundManager.instance.stopMusic();

        advertisementCounter++;

        // The counter is static, so it carries across restarts and every third loss shows an ad.
        if(advertisementCounter >= 3)
        {
            advertisementCounter = 0;
            Advertisement.Show();
        }

    }

    public void restartGame()
    {
        SceneManager.LoadScene("Main");

    }

    public void headShot()
    {
        score = score + 2;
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
        score = score + 1;
        uiMngr.updateScore(score);
        playerClimbStair();
    }

    public bool isCurrentStairRightDirection()
    {
        return allstairs[currentPlayerStair].isRightDirectionStair;
    }
}
