// Stand-in for NGUI's UIDragDropItem: a host drag starts, moves the item to the drop point, and releases it.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour {
	protected virtual void OnDragDropStart() { }
	protected virtual void OnDragDropRelease(GameObject surface) { }

	// The release gets no surface: the game places the item itself from its position.
	internal void DragTo(Vector3 worldPosition) {
		OnDragDropStart();
		transform.position = worldPosition;
		OnDragDropRelease(null);
	}
}
