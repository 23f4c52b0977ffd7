/*
 * Places a heal tile once at startup. SpawnHeal picks a random cell inside the serialized
 * tilemap's cell bounds. If this object's own tilemap has no tile there, it sets tileBase in that
 * cell; otherwise it only logs a message.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class RandomHeal : MonoBehaviour
{
    [SerializeField]
    Tilemap tilemap;

    [SerializeField]
    TileBase tileBase;

    Tilemap mainTilemap;
    private void Awake()
    {
        mainTilemap = GetComponent<Tilemap>();
    }
    void Start()
    {
        SpawnHeal();
    }

    private void FixedUpdate()
    {
   
    }

    public void SpawnHeal()
    {
        BoundsInt bounds = tilemap.cellBounds;

        // Integer Random.Range excludes the max, which matches the exclusive xMax and yMax of
        // cellBounds, so only cells inside the bounds can be picked.
        Vector3Int spawnCell = new Vector3Int(
            Random.Range(bounds.xMin, bounds.xMax),
            Random.Range(bounds.yMin, bounds.yMax),
            0);

        // Eğer seçilen tile boşsa, oraya tile yerleştir
        if (mainTilemap.GetTile(spawnCell) == null)
        {
            mainTilemap.SetTile(spawnCell, tileBase);
        }
        // Aksi halde pas geç
        else
        {
            Debug.Log("orası doluydu");
        }
    }
}
