/*
 * Sends DIALOG_END with the object's name at once when the object is destroyed.
 */
using UnityEngine;

public class DialogEndEvent : MonoBehaviour
{
	void OnDestroy()
	{
		EventsManager.SendEvent(new GameEventArgs(eEventType.DIALOG_END)
		                        {
									strParam = gameObject.name
		                        });
	}
}
