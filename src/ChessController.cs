/*
 * Drives one game piece on the grid. GameController calls TikTok once per clock tick, and the
 * piece then attacks a target within attackRange, looks for a target, or steps one cell.
 * Initialize sets posX, posY and chessCode, and these must match the shared MapController arrays,
 * which Move and OnDestroy edit in place so other pieces see which cells are taken. An attack
 * applies damage at once and starts a cooldown that blocks every action for attackInterval
 * seconds; a saber or archer component, if present, only adds the visual. At zero hit points
 * Update spawns an optional tinted blast and destroys the object, and OnDestroy frees the cell and
 * pays the other side a bounty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChessController : MonoBehaviour
{
    public AudioClip attackSound;
    public bool isTower;
    public GameObject deathBlastPrefab;
    public Vector3 deathBlastColor;

    HPManager hPManager;
    Rigidbody2D rb;
    /// <summary>
    /// Set in Start, so TikTok does nothing until Start has run.
    /// </summary>
    bool ready;
    bool isCold;
    GameObject target;
    /// <summary>
    /// True while AttackCounter's cooldown runs; TikTok skips the whole tick meanwhile.
    /// </summary>
    bool attacking;

    /// <summary>
    /// Grid indices into the map arrays. Move updates them when it books a step, before the slide
    /// animation finishes.
    /// </summary>
    int posX;
    int posY;

    /// <summary>
    /// World units per second. A one-unit step takes about 1/3.5 ≈ 0.29 s.
    /// </summary>
    float movementSpeed = 3.5f;

    public int damage = 2;
    public float attackInterval = 1f;
    public int searchRange = 3;
    public int attackRange = 3;

    /// <summary>
    /// Written into verboseMap for the occupied cell. On death, chessCode % 100 indexes the gold
    /// cost table.
    /// </summary>
    int chessCode;
    private SaberController saberController;
    private ArcherController archerController;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        hPManager = GetComponent<HPManager>();
        ready = true;
        saberController = GetComponent<SaberController>();
        archerController = GetComponent<ArcherController>();
    }

    void Update()
    {
        // Hurt clamps hit points at 0, so this catches death. Destroy then triggers OnDestroy,
        // which does the map and bounty bookkeeping.
        if (hPManager.CurrentHP() <= 0)
        {
            if (deathBlastPrefab != null)
            {
                var deathBlast = Instantiate(
                    deathBlastPrefab, rb.transform.position, Quaternion.identity
                    );
                // The x, y and z of deathBlastColor become red, green and blue.
                deathBlast.GetComponent<DeathBlastController>().SetColor(deathBlastColor);
            }
            Destroy(gameObject);
        }
    }

    public int ChessCode()
    {
        return chessCode;
    }

    public void TikTok()
    {
        if (ready && !attacking)
        {
            if (target != null)
            {
                // An existing target inside attackRange is hit at once, with no new search.
                if (ChessDistance(target) <= attackRange)
                {
                    Attack();
                    return;
                }
                else
                {
                    // If the target is out of range, any enemy within attackRange replaces it.
                    // Otherwise the piece keeps its old target and steps toward it.
                    GameObject t = SearchForTarget(attackRange);
                    if (t != null)
                    {
                        target = t;
                        Attack();
                        return;
                    }
                    Move();
                    return;
                }
            }
            else
            {
                // With no target it searches the wider searchRange. On a hit it recurses once:
                // target is now set, so the call goes through the in-range check above and cannot
                // recurse again.
                GameObject t = SearchForTarget(searchRange);
                if (t != null)
                {
                    target = t;
                    TikTok();
                    return;
                }
                Move();
            }
        }
    }

    void Attack()
    {
        // The archer clip plays at volume 0.3 at the piece's position. Any other clip plays at
        // volume 2, shifted 10 toward negative z.
        if (attackSound.name == "archer_attack") {
            AudioSource.PlayClipAtPoint(attackSound, transform.position, 0.3f);
        }
        else
        {
            AudioSource.PlayClipAtPoint(attackSound, transform.position - new Vector3(0, 0, 10), 2);
        }
        // Starting the cooldown sets attacking at once, so any TikTok within attackInterval is
        // skipped.
        StartCoroutine(AttackCounter());
        if (saberController)
        {
            saberController.SaberAttack(target.transform.position - transform.position);
        }
        if (archerController)
        {
            archerController.ArcherAttack(target.transform.position - transform.position);
        }
        // Damage lands immediately, not when the animation ends. The target's own Update handles
        // its death.
        target.GetComponent<HPManager>().Hurt(damage);
    }

    void Move()
    {
        // Towers never change cell. They only attack or search.
        if (isTower) { return; }
        int[,] verboseMap = MapController.instance.VerboseMap();
        GameObject[,] objectMap = MapController.instance.ObjectMap();
        int[,] terrainMap = MapController.instance.TerrainMap();
        // With no target, cold pieces step toward +x and warm pieces toward -x. They move only if
        // the next cell is inside the map and verboseMap reads 0 there; otherwise they stay put.
        if (target == null)
        {
            if (isCold)
            {
                if (posX + 1 < MapController.instance.col && verboseMap[posX + 1, posY] == 0)
                {
                    StartCoroutine(MoveToward(new Vector2(1, 0)));
                    // The map is booked at once while the coroutine animates. The old cell goes
                    // back to its terrain value and the new cell takes chessCode, so other pieces
                    // treat the destination as occupied during the slide.
                    verboseMap[posX, posY] = terrainMap[posX, posY];
                    verboseMap[posX + 1, posY] = chessCode;
                    objectMap[posX, posY] = null;
                    objectMap[posX + 1, posY] = this.gameObject;
                    posX += 1;
                }
            }
            else
            {
                if (posX - 1 >= 0 && verboseMap[posX - 1, posY] == 0)
                {
                    StartCoroutine(MoveToward(new Vector2(-1, 0)));
                    verboseMap[posX, posY] = terrainMap[posX, posY];
                    verboseMap[posX - 1, posY] = chessCode;
                    objectMap[posX, posY] = null;
                    objectMap[posX - 1, posY] = this.gameObject;
                    posX -= 1;
                }
            }
        }
        else
        {
            int xDiff;
            int yDiff;
            if (target.CompareTag("Base"))
            {
                // Base targets use fixed cells: pieces with a code under 200 aim at (14,4), all
                // others at (1,4).
                if (chessCode < 200)
                {
                    xDiff = 14 - posX;
                    yDiff = 4 - posY;
                }
                else
                {
                    xDiff = 1 - posX;
                    yDiff = 4 - posY;
                }
            }
            else
            {
                xDiff = target.GetComponent<ChessController>().posX - posX;
                yDiff = target.GetComponent<ChessController>().posY - posY;
            }
            int decision = -1;
            // An axis is a candidate only if its difference is nonzero and the next cell along it
            // reads 0. Example: at (5,5) with xDiff 3 and yDiff -2, the code checks (6,5) and
            // (5,4).
            bool xAvailable = xDiff != 0 && verboseMap[posX + (int)Mathf.Sign(xDiff), posY] == 0;
            bool yAvailable = yDiff != 0 && verboseMap[posX, posY + (int)Mathf.Sign(yDiff)] == 0;
            if (xAvailable && yAvailable)
            {
                // If both axes are free, Random.Range(0, 2) returns 0 (x) or 1 (y) with equal
                // chance. If neither is free, decision stays -1 and the piece waits this tick.
                decision = Random.Range(0, 2);
            }
            else
            {
                if (xAvailable)
                {
                    decision = 0;
                }
                else
                {
                    if (yAvailable)
                    {
                        decision = 1;
                    }
                }
            }
            if (decision == 0)
            {
                StartCoroutine(MoveToward(new Vector2(Mathf.Sign(xDiff), 0)));
                verboseMap[posX, posY] = terrainMap[posX, posY];
                verboseMap[posX + (int)Mathf.Sign(xDiff), posY] = chessCode;
                objectMap[posX, posY] = null;
                objectMap[posX + (int)Mathf.Sign(xDiff), posY] = this.gameObject;
                posX += (int)Mathf.Sign(xDiff);
                return;
            }
            if (decision == 1)
            {
                StartCoroutine(MoveToward(new Vector2(0, Mathf.Sign(yDiff))));
                verboseMap[posX, posY] = terrainMap[posX, posY];
                verboseMap[posX, posY + (int)Mathf.Sign(yDiff)] = chessCode;
                objectMap[posX, posY] = null;
                objectMap[posX, posY + (int)Mathf.Sign(yDiff)] = this.gameObject;
                posY += (int)Mathf.Sign(yDiff);
            }
        }
    }

    /// <summary>
    /// Scans every cell within Manhattan distance range: i is the x offset, j the y offset, and the
    /// sign loops mirror them into all four quadrants. It returns the object in the nearest enemy
    /// cell. At equal distance the first one found wins, because only a strictly smaller distance
    /// replaces output. When i or j is 0 the same cell is visited more than once, which changes
    /// nothing.
    /// </summary>
    GameObject SearchForTarget(int range)
    {
        int[,] verboseMap = MapController.instance.VerboseMap();
        GameObject[,] objectMap = MapController.instance.ObjectMap();
        // Starting at 100, any ranges below 100 let the first enemy found qualify.
        int foundRange = 100;
        GameObject output = null;
        for (int i = 0; i <= range; i++)
        {
            for (int j = 0; j <= range - i; j++)
            {
                for (int xSign = -1; xSign <= 1; xSign += 2)
                {
                    for (int ySign = -1; ySign <= 1; ySign += 2)
                    {
                        if (posX + i * xSign >= 0 && posX + i * xSign < MapController.instance.col
                            && posY + j * ySign >= 0 && posY + j * ySign < MapController.instance.row)
                        {
                            // Enemies are told apart by code: cold searchers accept codes of 200
                            // and up, warm searchers accept codes from 100 to 199.
                            if ((isCold && verboseMap[posX + i * xSign, posY + j * ySign] >= 200) || 
                                (!isCold && verboseMap[posX + i * xSign, posY + j * ySign] >= 100 && 
                                verboseMap[posX + i * xSign, posY + j * ySign] < 200))
                            {
                                if (i + j < foundRange) {
                                    foundRange = i + j;
                                    output = objectMap[posX + i * xSign, posY + j * ySign];
                                }
                            }
                        }
                    }
                }
            }
        }
        return output;
    }

    IEnumerator AttackCounter()
    {
        attacking = true;
        yield return new WaitForSeconds(attackInterval);
        attacking = false;
    }

    /// <summary>
    /// Must be called before the first TikTok, with the cell the piece occupies in the map arrays,
    /// because every map read and write uses these indices.
    /// </summary>
    public void Initialize(bool cold, int positionX, int positionY, int codeForChess)
    {
        isCold = cold;
        posX = positionX;
        posY = positionY;
        chessCode = codeForChess;
    }

    /// <summary>
    /// Frees the cell the piece last booked and gives the other side a bounty. For example, code
    /// 102 yields cost index 2.
    /// </summary>
    private void OnDestroy()
    {
        SpawnController.instance.RemoveChess(isCold, this.gameObject);
        MapController.instance.ObjectMap()[posX, posY] = null;
        MapController.instance.VerboseMap()[posX, posY] = MapController.instance.TerrainMap()[posX, posY];
        ResourceController.instance.KillForResource(!isCold, chessCode % 100);
    }

    /// <summary>
    /// Manhattan distance in cells. For a base, the distance goes to the fixed base cell, and
    /// vertical gaps above 1 shrink by one. Example: a piece with code under 200 at (10,7) gets
    /// xDist 4 and yDist 3 → 2, so it returns 6.
    /// </summary>
    int ChessDistance(GameObject chess)
    {
        if (chess.CompareTag("Base"))
        {
            if (chessCode < 200)
            {
                int xDist = Mathf.Abs(posX - 14);
                int yDist = Mathf.Abs(posY - 4);
                if (yDist > 1) { yDist--; }
                return xDist + yDist;
            }
            else
            {
                int xDist = Mathf.Abs(posX - 1);
                int yDist = Mathf.Abs(posY - 4);
                if (yDist > 1) { yDist--; }
                return xDist + yDist;
            }
        }
        ChessController chessController = chess.GetComponent<ChessController>();

        return Mathf.Abs(posX - chessController.posX) + Mathf.Abs(posY - chessController.posY);
    }

    /// <summary>
    /// Sets a velocity along one axis and waits each frame until the position passes aim on that
    /// axis. It then stops and snaps exactly to aim, so overshoot never builds up over many steps.
    /// A zero direction skips every wait.
    /// </summary>
    IEnumerator MoveToward(Vector2 direction)
    {
        Vector3 aim = rb.transform.position + new Vector3(direction.x, direction.y, 0);

        rb.velocity = direction * movementSpeed;

        if (direction.x < -0.1f)
        {
            while (rb.transform.position.x > aim.x)
            {
                yield return null;
            }
        }
        else if (direction.x > 0.1f)
        {
            while (rb.transform.position.x < aim.x)
            {
                yield return null;
            }
        }
        else if (direction.y < -0.1f)
        {
            while (rb.transform.position.y > aim.y)
            {
                yield return null;
            }
        }
        else if (direction.y > 0.1f)
        {
            while (rb.transform.position.y < aim.y)
            {
                yield return null;
            }
        }
        rb.velocity = Vector2.zero;
        rb.transform.position = aim;
        yield return null;
    }
}
