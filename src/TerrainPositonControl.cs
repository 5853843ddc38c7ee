/*
 * Marks this object's position in the editor with a blue gizmo sphere of size Radius.
 */
using UnityEngine;

public class TerrainPositonControl : MonoBehaviour {

    public float Radius = 0.1f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;   
        Gizmos.DrawSphere(transform.position,Radius);
    }
}
