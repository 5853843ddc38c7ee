using UnityEngine;

/// <summary>
/// Spawns PrefabObject at this position as a child when Init is called.
/// </summary>
public class GameObjectCreate : MonoBehaviour {

    //预制物体
    public GameObject PrefabObject;

	// Use this for initialization
	void Start () {


  
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init()
    {
        // Spawns with identity rotation, so this object's rotation is not copied.
        GameObject Temp = Instantiate(PrefabObject,this.transform.position,Quaternion.identity);
        Temp.transform.parent = transform;
    
    }
}
