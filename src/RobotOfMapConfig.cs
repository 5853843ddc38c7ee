using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Robot spawning along one map, split into distance ranges.
/// </summary>
public class RobotOfMapConfig
{
    /// <summary>
    /// Per range: x = start distance, y = end distance.
    /// </summary>
    public List<Vector2> Range = new List<Vector2>();
    /// <summary>
    /// Per range: distance between two spawns.
    /// </summary>
    public List<float> Interval = new List<float>();
    /// <summary>
    /// Per range: entries of x = cumulative chance out of 10000, y = robot id.
    /// </summary>
    public List<List<Vector2>> RobotList = new List<List<Vector2>>();
}
