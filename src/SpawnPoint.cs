/*
 * Marks a spawn position in the Scene view with a 0.2-unit wire cube, red normally and yellow when
 * selected.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SpawnPoint : MonoBehaviour {
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(0.2f, 0.2f, 0.2f));
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, new Vector3(0.2f, 0.2f, 0.2f));
    }
}
