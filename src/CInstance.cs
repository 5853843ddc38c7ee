/*
 * Lazy singleton base for components. GetInstance returns the cached T, else the first active T
 * found in loaded scenes, else adds a T to a persistent GameObject named "Instance", reusing one
 * that already exists. Destroy removes the component and clears the cache.
 */
using UnityEngine;

public class CInstance<T> :MonoBehaviour where T : Component
{
	public static T _instance;

	public static T GetInstance()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType(typeof(T)) as T;

			if (_instance == null)
			{
				var instanceName = "Instance";
				var go = GameObject.Find (instanceName);

				if(!go){
					go = new GameObject();
					go.name = instanceName;
				}

				DontDestroyOnLoad(go);
				_instance = go.AddComponent(typeof(T)) as T;
			}

			if (!_instance)
			{
				Debug.LogError("There needs to be one active MyClass script on a GameObject in your scene."); 
			}
		}
		return _instance;
	}

	public static void Destroy()
	{
		if (_instance)
		{
			Destroy(_instance);
		}
		_instance = null;
	}
}
