/*
 * Holds a single maximum-distance value that defaults to zero.
 */
using UnityEngine;

public class BattleLevelData {
    public float MaxDistance = 0;
}
