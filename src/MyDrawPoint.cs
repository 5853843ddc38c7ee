/*
 * Draws an editor gizmo sphere of Radius at this object's position, coloured by ColorType 1 to 4;
 * any other value keeps the previous gizmo colour.
 */
using UnityEngine;

public class MyDrawPoint : MonoBehaviour {

	public float Radius = 0.1f;

	public int ColorType = 1;  //1--> green  , 2--> red ,3--> white,4--> blue

	void OnDrawGizmos()
	{
		if(ColorType == 1)
		{
			Gizmos.color = Color.green;
		}else if(ColorType == 2){
			Gizmos.color = Color.red;
		}else if(ColorType == 3){
			Gizmos.color = Color.white;
		}else if(ColorType == 4){
			Gizmos.color = Color.blue;
		}
		
		Gizmos.DrawSphere(this.transform.position , Radius);
	}

}
