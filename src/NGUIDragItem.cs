/*
 * While the item is dragged, its texture and its first child's are raised in draw depth. On
 * release they are lowered again and the main menu gets a message carrying this transform.
 */
using UnityEngine;

public class NGUIDragItem : UIDragDropItem
{
	protected override void OnDragDropStart ()
	{
		if (transform.childCount > 0) {
			transform.GetComponent<UITexture>().depth = 15;
			Transform child = transform.GetChild(0);
			child.GetComponent<UITexture>().depth = 16;
		}
		base.OnDragDropStart ();
	}
	
	protected override void OnDragDropRelease (GameObject surface)
	{
		if (transform.childCount > 0) {
			transform.GetComponent<UITexture>().depth = 14;
			Transform child = transform.GetChild(0);
			child.GetComponent<UITexture>().depth = 15;
		}
		GameObject menu = FindObjectOfType<MainMenu> ().gameObject;
		menu.SendMessage("OnDragDropRelease", transform);
		base.OnDragDropRelease (surface);
	}

}
