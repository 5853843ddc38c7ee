/*
 * Pairs a GameState with the JsonData that travels with it.
 */
using UnityEngine;
using LitJson;//json插件

public class GameStateObj {

	public GameState state;
	public JsonData data;

	public GameStateObj(GameState state, JsonData data){
		this.state=state;
		this.data=data;
	}
}
