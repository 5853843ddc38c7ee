/*
 * Marks a point that can show or hide its sprite and uses physics trigger callbacks to track
 * whether it overlaps any collider on the terrain layer.
 */
using UnityEngine;

public class PathPoint : MonoBehaviour
{
    [HideInInspector]
    public bool ColliderTerrian;

    /// <summary>
    /// 例外情況使用的假線資訊相關紀錄
    /// </summary>
    [HideInInspector]
    public DrawBulletPath dbp;
    public int Index = -1;
   

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns the point to its default state by clearing the terrain flag and hiding the sprite.
    /// </summary>
    public void ResetState()
    {
        this.ColliderTerrian = false;
        this.Hide();
    }

    public void Show()
    {
        this.transform.GetComponent<SpriteRenderer>().enabled = true;
    }

    public void Hide()
    {
        this.transform.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            this.ColliderTerrian = true;

        }
    }

    /// <summary>
    /// Setting the flag here too means a point reset while still inside terrain is flagged again on
    /// the next physics step.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            this.ColliderTerrian = true;
        }

    }

    /// <summary>
    /// One terrain collider leaving clears the flag, even if another still overlaps, until Stay
    /// sets it again.
    /// </summary>
    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(DefineLayerName.TerrainLayerName))
        {
            this.ColliderTerrian = false;
        }
    }
}
