// Stands in for NGUI's UICamera: the event system that turns touches into messages (OnPress,
// OnClick, OnSelect) sent to the touched object. There is no screen here, so the host hands it the
// object touched: Click(go) sends what a tap on go sends.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One touch (or the mouse): the object it went down on and the one under it.</summary>
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject current;
	}

	/// <summary>The touch being handled.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>The object that last received OnSelect(true).</summary>
	public static GameObject selectedObject;

	public LayerMask eventReceiverMask = -1;
	public bool useMouse = true;
	public bool useTouch = true;

	/// <summary>Sends the message to the object's scripts, if it is active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A tap on the object: it is selected, pressed, released and clicked.</summary>
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (selectedObject != go)
		{
			GameObject old = selectedObject;
			selectedObject = go;
			if (old != null) Notify(old, "OnSelect", false);
			Notify(go, "OnSelect", true);
		}
		currentTouch.pressed = go;
		currentTouch.current = go;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouch.pressed = null;
		currentTouch.current = null;
	}
}
