/*
 * Runs the match clock as a scene singleton. Every clockInterval seconds it advances the enemy
 * spawn counter, tries a scheduled warm spawn, then ticks every cold piece and then every warm
 * piece. GameEnd, which a base calls when its hit points reach zero, shows the result panel once
 * and stops the clock; any key then loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController instance;
    public Image endPanel;
    public Text endText;

    public float clockInterval = 1f;
    public int enemySpawnInterval = 3;

    float clockCounter;
    int enemySpawnCounter;
    bool gameEnded;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second copy destroys its own object, so instance keeps pointing at the first one.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        if (gameEnded)
        {
            if (Input.anyKeyDown)
            {
                endPanel.gameObject.SetActive(false);
                SceneManager.LoadScene(SceneManager.GetSceneByName("Main").buildIndex);
            }
        }
        else
        {
            clockCounter += Time.deltaTime;
            if (clockCounter >= clockInterval)
            {
                // The counter resets to zero instead of subtracting the interval, so leftover
                // frame time is dropped and each tick lands slightly past clockInterval.
                clockCounter = 0;
                ExecuteChess();
            }
        }
    }

    void ExecuteChess()
    {
        enemySpawnCounter += 1;
        // With the default of 3, an enemy spawn is attempted on every third tick.
        if (enemySpawnCounter == enemySpawnInterval)
        {
            enemySpawnCounter = 0;
            // Makes up to 11 attempts. Each uses a random order of 1 or 2 and a random cell with x
            // from 8 to 14 and y from 0 to 7, since the integer Random.Range excludes its upper
            // bound. The loop stops at the first success.
            for (int retry = 0; retry <= 10; retry++)
            {
                if (SpawnController.instance.SpawnChess(
                    false,
                    Random.Range(1, 3),
                    new Vector3(Random.Range(8, 15), Random.Range(0, 8), 0))
                    == true)
                {
                    break;
                }
            }
        }

        // Cold pieces act before warm ones each tick, so cold moves claim free cells first. Null
        // entries are skipped.
        foreach (GameObject i in SpawnController.instance.GetChessList(true))
        {
            if (i != null)
            {
                i.GetComponent<ChessController>().TikTok();
            }
        }
        foreach (GameObject i in SpawnController.instance.GetChessList(false))
        {
            if (i != null)
            {
                i.GetComponent<ChessController>().TikTok();
            }
        }
    }

    public void GameEnd(bool coldWon)
    {
        // Only the first call sets the text, so a second base reaching zero cannot change the
        // result.
        if (!gameEnded)
        {
            if (coldWon)
            {
                endText.text = "You won!";
            }
            else
            {
                endText.text = "You lost!";
            }
            endPanel.gameObject.SetActive(true);
            gameEnded = true;
        }
    }
}
