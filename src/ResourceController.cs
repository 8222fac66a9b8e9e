/*
 * Tracks gold for both sides as a scene singleton. Each side gains one gold every 1/goldPerSecond
 * seconds, pays chessGoldCost[order] when a spawn succeeds, and earns a share of a killed piece's
 * cost. Only the cold side's total is shown on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceController : MonoBehaviour
{
    public int[] chessGoldCost;
    public Text coldGoldText;
    public float coldGoldPerSecond = 1;
    public float warmGoldPerSecond = 1;
    public float killingBountyPercentage = 0.5f;

    public static ResourceController instance;

    int coldGold = 20;
    int warmGold = 20;

    float coldCounter;
    float warmCounter;

    /// <summary>
    /// order indexes chessGoldCost and must be inside that array. The bounty is floored: cost 5 at
    /// 0.5 gives 2.
    /// </summary>
    public void KillForResource(bool isCold, int order)
    {
        if (isCold)
        {
            coldGold += Mathf.FloorToInt(chessGoldCost[order] * killingBountyPercentage);
        }
        else
        {
            warmGold += Mathf.FloorToInt(chessGoldCost[order] * killingBountyPercentage);
        }
    }

    public bool SpawnWithResource(bool isCold, int order, Vector3 pos)
    {
        if (isCold)
        {
            // Gold is checked before spawning but only deducted when SpawnChess reports success,
            // so a refused spawn costs nothing. The method returns true in every case.
            if (coldGold >= chessGoldCost[order])
            {
                if(SpawnController.instance.SpawnChess(isCold, order, pos) == true)
                {
                    coldGold -= chessGoldCost[order];
                }
            }
            else
            {
                NotEnoughGold();
            }
        }
        else
        {
            if (warmGold >= chessGoldCost[order])
            {
                if (SpawnController.instance.SpawnChess(isCold, order, pos) == true)
                {
                    warmGold -= chessGoldCost[order];
                }
            }
            else
            {
                NotEnoughGold();
            }
        }
        return true;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        GoldGrow();
        // The label is rewritten every frame with the cold total.
        coldGoldText.text = "Gold: " + coldGold;
    }

    void GoldGrow()
    {
        coldCounter += Time.deltaTime;
        warmCounter += Time.deltaTime;
        // Subtracting the period keeps the leftover time. At rate 1, a counter of 1.02 adds one
        // gold and leaves 0.02. Each side gains at most one gold per frame.
        if (coldCounter > 1 / coldGoldPerSecond)
        {
            coldGold++;
            coldCounter -= 1 / coldGoldPerSecond;
        }
        if (warmCounter > 1 / warmGoldPerSecond)
        {
            warmGold++;
            warmCounter -= 1 / warmGoldPerSecond;
        }
    }

    void NotEnoughGold()
    {

    }
}
