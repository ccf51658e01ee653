/*
 * Each frame aligns the object's facing and up with the main camera's, so it faces the viewer.
 */
using UnityEngine;

public class BillboardUtil : MonoBehaviour
{
    void Update()
    {
        if(gameObject.activeSelf)
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
    }
}
