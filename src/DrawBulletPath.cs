using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aim preview: while DrawEnabled, shows PathPoints along the arc a bullet of Mass would fly when
/// pushed by Forces from this object's position, up to the first point touching terrain.
/// </summary>
public class DrawBulletPath : MonoBehaviour
{
    [HideInInspector]
    public bool DrawEnabled;
    [HideInInspector]
    public float Mass = 1f;
    [HideInInspector]
    public Vector3 Forces;
    public PathPoint PointPrefab;
    public int PointCount = 20;
    /// <summary>
    /// Flight time between two points, in seconds.
    /// </summary>
    public float TimeStep = 0.05f;
    public Vector3 Gravity = new Vector3(0, -9.81f, 0);
    List<PathPoint> Points = new List<PathPoint>();

    /// <summary>
    /// Registers itself with the battle as soon as the scene creates it.
    /// </summary>
    void Awake()
    {
        CInstance<BattleFieldManager>.GetInstance().BulletPathDrawer = this;
    }

    void Update()
    {
        if (PointPrefab == null)
        {
            return;
        }
        while (Points.Count < PointCount)
        {
            PathPoint point = Instantiate<GameObject>(PointPrefab.gameObject).GetComponent<PathPoint>();
            point.transform.parent = transform.parent;
            point.dbp = this;
            point.Index = Points.Count;
            Points.Add(point);
        }
        Vector3 velocity = Mass > 0 ? Forces * (1f / Mass) : Forces;
        bool reachedTerrain = false;
        for (int i = 0; i < Points.Count; i++)
        {
            if (!DrawEnabled || reachedTerrain)
            {
                Points[i].ResetState();
                continue;
            }
            float t = (i + 1) * TimeStep;
            Points[i].transform.position = transform.position + velocity * t + Gravity * (0.5f * t * t);
            Points[i].Show();
            reachedTerrain = Points[i].ColliderTerrian;
        }
    }
}
