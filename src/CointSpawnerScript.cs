using UnityEngine;

/// <summary>
/// Lays a row of coins from this object's position in a fixed direction when the scene starts.
/// </summary>
public class CointSpawnerScript : MonoBehaviour
{
    // coin prefab to be spawned
    public GameObject coinPrefab;

    
    // setup gap between each coins
    private const float coinGap = 0.75f;
    // this variable datermines the number of coins spawning
    public int numberOfCoin;
    // this variable determines which direction the coin will be spawing (for x axis)
    public int horizontalDirect;
    // this variable determines which direction the coin will be spawing (for y axis)
    public int verticalDirect;
    // Start is called before the first frame update
    void Start()
    {
        // make the coins along a line depending on the coorditates of coin spawner and direction
        for (int i=0; i<numberOfCoin; i++) {
            // Coin i sits i * 0.75 units from the spawner, so with 4 coins the last one lands 2.25
            // units away.
            float gap = coinGap * i;
            // Direction values are multiplied in as they are, so 1 and -1 give unit steps, and
            // both set together give a diagonal with wider spacing.
            Instantiate(coinPrefab, new Vector3(transform.position.x + gap * horizontalDirect, transform.position.y + gap * verticalDirect, transform.position.z), transform.rotation);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // drawing a line from the coin spawner for designer to see how far the coins will be spawning
        Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + coinGap * (numberOfCoin-1) * horizontalDirect, transform.position.y + coinGap * (numberOfCoin-1) * verticalDirect, transform.position.z));
    }
}
