/*
 * Component with empty Start and Update. Its OnClick method logs a fixed "name : " line.
 */
using UnityEngine;
using DG.Tweening;

public class MyOnClick : MonoBehaviour {

	void Start () {
	}
	void Update () {
	}

	void OnClick() {
		Debug.Log ("name : " );
	}
}
