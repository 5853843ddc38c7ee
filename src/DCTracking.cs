/*
 * Sends an effect point id and its string dictionary to a static method on an Android Java class.
 * A null id is ignored, and the Java map is disposed after the call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCTracking
{
	private static string JAVA_CLASS = "com.dataeye.tracking.DCTracking";
	private static AndroidJavaObject task = new AndroidJavaClass(JAVA_CLASS);

	public static void setEffectPoint(string pointId,Dictionary<string,string> dictionary) {
		if(pointId==null)
			return;
		using(AndroidJavaObject map = DCEvent.dicToMap(dictionary)){
			task.CallStatic ("setEffectPoint", pointId,map);
		}
	}

}
