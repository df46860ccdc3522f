/*
 * Builds the level at startup from a CSV grid loaded for the current level. Each non-empty cell
 * gets one prefab: a wall, a cracked tile, grass, the player, a random enemy or a random boss,
 * with grass also placed under each actor. The grid's first index steps X by one tile width and
 * its second steps Y by one tile height. Y is negated, so the map grows downward. After placement,
 * the camera follows the spawned player and the enemy counter is set from tagged objects.
 */
using UnityEngine;
using Rooster;
using System.Collections.Generic;
public class MapGenerator : SingletonGame<MapGenerator> {

    public GameObject[] thickTiles;
    public GameObject crackedTile;
    public GameObject[] grassTiles;
    public int startX;
    public int startY;
    public List<GameObject> enemies;
    public List<GameObject> bossList;
    public GameObject player;

    private float tileWidth;
    private float tileHeight;
    private float currentX;
    private float currentY;
    private string[,] grid;

    public PlayerController Player { get; set; }

    public GameObject placeHolder { get; set; }
    void Awake()
    {
        grid = CVSReader.SplitCsvGrid(JsonUtils.ParserContentDataToText("map" + GameSharePref.GetCurrentLevel()));
        // One wall and one grass prefab are picked per load and reused for every matching cell.
        GameObject theThickTile = thickTiles[Random.Range(0, thickTiles.Length)];
        GameObject theGrassTile = grassTiles[Random.Range(0, grassTiles.Length)];
        placeHolder = theGrassTile;
        // The cell step is scale times collider size; for example, scale 2 with collider size 0.5
        // gives a 1-unit step in each direction.
        tileWidth = theThickTile.transform.localScale.x * theThickTile.GetComponent<BoxCollider2D>().size.x;
        tileHeight = theThickTile.transform.localScale.y * theThickTile.GetComponent<BoxCollider2D>().size.y;

        currentX = startX;
        currentY = startY;

        for (int i = 0; i < grid.GetLength(0); i++)
        {
            for (int j = 0; j < grid.GetLength(1); j++)
            {
                if (string.IsNullOrEmpty(grid[i, j]))
                    continue;
                // int.Parse throws on non-numeric cell text, and numbers other than 0 to 5 place
                // nothing but still advance Y.
                if (int.Parse(grid[i, j]) == 4)
                {
                    var playerGameObject =
                        Instantiate(player, new Vector2(currentX, currentY*-1),
                            Quaternion.identity);

                    Instantiate(theGrassTile, new Vector2(currentX, currentY*-1),
                            Quaternion.identity);
                    Player = playerGameObject.GetComponent<PlayerController>();
                }
                else if (int.Parse(grid[i, j]) == 0)
                {
                    Instantiate(theThickTile, new Vector2(currentX, currentY*-1),
                            Quaternion.identity);
                }
                else if (int.Parse(grid[i, j]) == 2)
                {
                    Instantiate(theGrassTile, new Vector2(currentX, currentY*-1),
                            Quaternion.identity);
                }
                else if (int.Parse(grid[i, j]) == 1)
                {
                    Instantiate(crackedTile,
                        new Vector2(currentX, currentY*-1), Quaternion.identity);
                }
                else if (int.Parse(grid[i, j]) == 3)
                {
                    GameObject theEnemy = enemies[(Random.Range(0, enemies.Count))];
                    Instantiate(theEnemy, new Vector2(currentX, currentY*-1), Quaternion.identity);
                    Instantiate(theGrassTile, new Vector2(currentX, currentY * -1),
                            Quaternion.identity);
                }else if (int.Parse(grid[i, j]) == 5)
                {
                    Instantiate(bossList[(Random.Range(0, bossList.Count))],
                        new Vector2(currentX, currentY*-1), Quaternion.identity);
                    Instantiate(theGrassTile, new Vector2(currentX, currentY * -1),
                            Quaternion.identity);
                }
                currentY += tileHeight;
            }
            currentX += tileWidth;
            // Resetting Y starts the next column back at the top row.
            currentY = startY;
        }
        // At least one cell must hold 4; with several, Player holds the last one spawned.
        CameraController.Instance.FollowPlayer(Player.gameObject);
        BeginTextEnemy();
    }

    public int GetWidthMap()
    {
        // Width is the grid's first dimension, the one that advances X.
        return grid.GetLength(0);
    }

    public int GetHeightMap()
    {
        return grid.GetLength(1);
    }
    private void BeginTextEnemy()
    {
        // Counts every object tagged Enemy at this point, so the text starts as, for example,
        // "0/3" for three.
        GameManager.Instance.totalEnemy = GameObject.FindGameObjectsWithTag("Enemy").Length;
        GameManager.Instance.txtEnemy.text = "0/" + GameManager.Instance.totalEnemy;
    }
}
