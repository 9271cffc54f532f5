/*
 * Serializable tuning values for one level, read by WorldGenerator when it places patches and
 * holes within a worldWidth by worldHeight area.
 */
using System.Collections.Generic;
using UnityEngine;
#region STRUCT

[System.Serializable]
public struct DifficultySetting
{
    public float patchRadiusFromEachOther;
    public float patchFromHoleAllowance;
    /// <summary>
    /// Only the Count of this list sets how many holes are spawned.
    /// </summary>
    public List<ClothType> numHoles;
    public int numberOfAllowedLinks;
    public float holeBleedFromWorldBound;
    public float holeDistanceFromEachOther;
    public float worldWidth;
    public float worldHeight;
}

#endregion STRUCT
