using UnityEngine;

public class CollideWithOther : MonoBehaviour {
	public LayerMask CollideWithLayer;
	public EventDelegate ListenerCallBack;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other)
	{
		
		int layerMaskValue = CollideWithLayer.value;
		// Tests whether the other object's layer bit is set in the mask; objects on other layers
		// are ignored.
		if ((layerMaskValue & (1 << other.gameObject.layer)) != 0)
		{
			if (ListenerCallBack != null)
			{
				ListenerCallBack.Execute();
			}
		}
	}
}
