using UnityEngine;
using LitJson;
using System;

/// <summary>
/// Syvenex_ loop item data.
/// </summary>
public class Syvenex_LoopItemData {

	public Syvenex_LoopItemData()
    {
	   
	}

}

[System.Serializable]
public class Syvenex_LoopItemObject
{
	public UIWidget widget;
	/// <summary>
	/// -1 is the default before any data index is assigned.
	/// </summary>
	public int dataIndex = -1;
}
