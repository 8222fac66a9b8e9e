/*
 * Builds and owns the board as a scene singleton. GenerateMap places one tile per cell, choosing
 * the gridPrefab by the cell's value, then a splitter at the centre and a ring of gridPrefab[1]
 * tiles around the edge, and it centres the camera. It then fills three parallel arrays:
 * terrainMap keeps each cell's base value, verboseMap starts as a copy and holds a piece's code
 * while the cell is taken, and objectMap holds the occupying object. The accessors return the
 * arrays themselves, so pieces and spawners edit this shared state directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour
{
    public GameObject[] gridPrefab;
    public GameObject mapSplitter;
    public static MapController instance;
    /// <summary>
    /// col and row bound GenerateMap's loops and the pieces' bounds checks. The arrays below are
    /// allocated at 16 by 9.
    /// </summary>
    public int col = 16;
    public int row = 9;

    /// <summary>
    /// New int arrays start at zero, so this default builds every cell from gridPrefab[0] and
    /// leaves every verboseMap cell at 0.
    /// </summary>
    readonly int[,] defaultMap = new int[16, 9];

    List<GameObject> mapHolder = new List<GameObject>();

    int[,] verboseMap = new int[16, 9];
    int[,] terrainMap = new int[16, 9];
    GameObject[,] objectMap = new GameObject[16, 9];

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
        GenerateMap(defaultMap);
    }

    void GenerateMap(int[,] map)
    {
        // Clear the original map
        foreach (GameObject i in mapHolder)
        {
            // Tiles from an earlier build are destroyed first, so GenerateMap can rebuild the
            // board.
            Destroy(i);
        }
        mapHolder.Clear();
        // The centre of the cell grid: col 16 and row 9 give (7.5, 4). The camera is placed there
        // at z -10.
        Vector3 midPosition = new Vector3((col - 1) / 2.0f, (row - 1) / 2.0f, 0);

        // Instantiate the map
        for (int x = 0; x < col; x++)
        {
            for (int y = 0; y < row; y++)
            {
                GameObject grid = Instantiate(gridPrefab[map[x, y]],
                    new Vector3(x, y, 0),
                    Quaternion.identity);
                grid.transform.parent = transform;
                mapHolder.Add(grid);
            }
        }

        GameObject splitter = Instantiate(mapSplitter, midPosition, Quaternion.identity);
        splitter.transform.parent = transform;
        mapHolder.Add(splitter);
        Camera.main.transform.position = midPosition + new Vector3(0, 0, -10);

        // The ring sits one cell outside the grid: rows -1 and row for x from -1 to col, then
        // columns -1 and col.
        for (int x = -1; x < col + 1; x++)
        {
            GameObject grid = Instantiate(gridPrefab[1],
                new Vector3(x, -1, 0),
                    Quaternion.identity);
            grid.transform.parent = transform;
            mapHolder.Add(grid);

            grid = Instantiate(gridPrefab[1],
                    new Vector3(x, row, 0),
                    Quaternion.identity);
            grid.transform.parent = transform;
            mapHolder.Add(grid);
        }

        for (int y = -1; y < row + 1; y++)
        {
            GameObject grid = Instantiate(gridPrefab[1],
                new Vector3(-1, y, 0),
                    Quaternion.identity);
            grid.transform.parent = transform;
            mapHolder.Add(grid);

            grid = Instantiate(gridPrefab[1],
                    new Vector3(col, y, 0),
                    Quaternion.identity);
            grid.transform.parent = transform;
            mapHolder.Add(grid);
        }

        // Copying resets occupancy. A verboseMap value of 0 is what pieces read as a free cell.
        for (int x = 0; x < col; x++)
        {
            for (int y = 0; y < row; y++)
            {
                terrainMap[x, y] = map[x, y];
                verboseMap[x, y] = map[x, y];
                objectMap[x, y] = null;
            }
        }
    }

    public int[,] TerrainMap()
    {
        return terrainMap;
    }

    public int[,] VerboseMap()
    {
        return verboseMap;
    }

    public GameObject[,] ObjectMap()
    {
        return objectMap;
    }

    /// <summary>
    /// Writes the code and the object together so the two arrays stay in step.
    /// </summary>
    public void ChangeMap(int x, int y, int num, GameObject obj)
    {
        verboseMap[x, y] = num;
        objectMap[x, y] = obj;
    }
}
