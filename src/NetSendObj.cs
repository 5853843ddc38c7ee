/*
 * Bundles an outgoing message's bytes with its NetCommand and a callback that takes JsonData.
 */
using UnityEngine;
using LitJson;//json插件

public class NetSendObj {

	public byte[] msg;
	public NetCommand command;
	public System.Action<JsonData>func;

	public NetSendObj(byte[] msg, NetCommand command, System.Action<JsonData> func){
		this.msg=msg;
		this.command=command;
		this.func=func;
	}
}
