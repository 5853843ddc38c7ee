/*
 * Component with empty Start and Update methods, so it adds no behaviour.
 */
using UnityEngine;

public class OnClick : MonoBehaviour {

	void Start () {
	}
	void Update () {
	}
}
