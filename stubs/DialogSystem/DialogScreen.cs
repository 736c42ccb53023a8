// Stand-in for the dialog package's DialogScreen: one page of a dialog; page 1 shows itself, each page hands on after its seconds, the last ends the dialog.
using UnityEngine;

public class DialogScreen : MonoBehaviour {
	[System.Serializable]
	public class Content {
		public Texture2D portrait;
		public string actorName = string.Empty;
		public string dialogText = string.Empty;
	}

	[System.Serializable]
	public class Navigation {
		public float secondsToDisplay;
		public int screenToLoadOnNext;
		public bool endDialogAfterThis;
		public bool destroyAtEnd;
	}

	public int dialogID;
	public Content screen = new Content();
	public Navigation navigation = new Navigation();

	void Start() {
		if (dialogID == 1) Show();
	}

	void Show() {
		Debug.Log("[dialog " + dialogID + "] " + screen.actorName + ": " + screen.dialogText);
		Invoke("Next", navigation.secondsToDisplay);
	}

	void Next() {
		if (navigation.endDialogAfterThis) {
			if (navigation.destroyAtEnd) Destroy(gameObject);
			return;
		}
		foreach (DialogScreen page in GetComponents<DialogScreen>())
			if (page.dialogID == navigation.screenToLoadOnNext) { page.Show(); return; }
	}
}
