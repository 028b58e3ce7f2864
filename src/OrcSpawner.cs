/*
 * Spawns one orcPrefab copy at this object's position and rotation on start; the gizmo marks that
 * spot.
 */
using UnityEngine;

public class OrcSpawner : MonoBehaviour
{
    // locate orc's prefab
    public GameObject orcPrefab;

    private void Start()
    {
        Instantiate(orcPrefab, transform.position, transform.rotation);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, 0.5f);
    }
}
