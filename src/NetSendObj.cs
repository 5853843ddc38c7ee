using UnityEngine;
using LitJson;//json插件

/// <summary>
/// Queued outgoing message: raw bytes, its command and the callback for the reply JSON.
/// </summary>
public class NetSendObj {

	public byte[] msg;
	public NetCommand command;
	public System.Action<JsonData>func;

	public NetSendObj(byte[] m, NetCommand c, System.Action<JsonData> f){
		msg=m;
		command=c;
		func=f;
	}
}
