// NGUI's click callback, void (GameObject go), under the name SDKPayDialog uses, so it can be
// added to UIEventListener.onClick.
global using VoidDelegateGameObject = UIEventListener.VoidDelegate;
