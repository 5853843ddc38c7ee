/*
 * Holds a list of point objects; reading it through GetPointList creates an empty list when none
 * was assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map_Collider : MonoBehaviour {

	public List<GameObject> PointList ;

	//只是获取 ? 
	public List<GameObject> GetPointList()
	{
		if(null == PointList)
		{
			PointList = new List<GameObject>();
		}
		return PointList;
	}

	//赋值
	public void Set(List<GameObject> list)
	{
		this.PointList = list;
	}
}
