using System.Collections.Generic;
using UnityEngine;

public class SpawnController : MonoBehaviour
{
    /// <summary>
    /// Each side's prefabs by order: 0 base, 1 saber, 2 archer.
    /// </summary>
    public GameObject[] coldChessPrefabs;
    public GameObject[] warmChessPrefabs;
    public static SpawnController instance;

    List<GameObject> coldChessList = new List<GameObject>();
    List<GameObject> warmChessList = new List<GameObject>();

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
        // The bases stand at the cells that ChessController aims at; they are not in the lists,
        // so the clock does not tick them.
        SpawnBase(true, 1, 4);
        SpawnBase(false, 14, 4);
    }

    void SpawnBase(bool isCold, int x, int y)
    {
        int code = isCold ? 100 : 200;
        GameObject chessBase = Instantiate(ChessPrefabs(isCold)[0], new Vector3(x, y, 0), Quaternion.identity);
        chessBase.GetComponent<BaseController>().Initialize(isCold, code);
        MapController.instance.ChangeMap(x, y, code, chessBase);
    }

    /// <summary>
    /// Places a unit of that order at pos rounded to a cell. Fails, changing nothing, on a cell off
    /// the map, on the other side's half, or not free.
    /// </summary>
    public bool SpawnChess(bool isCold, int order, Vector3 pos)
    {
        MapController map = MapController.instance;
        int x = Mathf.RoundToInt(pos.x);
        int y = Mathf.RoundToInt(pos.y);
        if (x < 0 || x >= map.col || y < 0 || y >= map.row)
        {
            return false;
        }
        // The cold side owns the left half, the warm side the right half.
        if (isCold != (x < map.col / 2) || map.VerboseMap()[x, y] != 0)
        {
            return false;
        }
        // The code tells the side (below 200 is cold) and the order (code % 100).
        int code = (isCold ? 100 : 200) + order;
        GameObject chess = Instantiate(ChessPrefabs(isCold)[order], new Vector3(x, y, 0), Quaternion.identity);
        chess.GetComponent<ChessController>().Initialize(isCold, x, y, code);
        map.ChangeMap(x, y, code, chess);
        GetChessList(isCold).Add(chess);
        return true;
    }

    public void RemoveChess(bool isCold, GameObject chess)
    {
        GetChessList(isCold).Remove(chess);
    }

    public List<GameObject> GetChessList(bool isCold)
    {
        return isCold ? coldChessList : warmChessList;
    }

    GameObject[] ChessPrefabs(bool isCold)
    {
        return isCold ? coldChessPrefabs : warmChessPrefabs;
    }
}
