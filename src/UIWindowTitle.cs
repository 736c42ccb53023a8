/*
 * Copies the text of this object's UILabel to up to three other labels each time it changes, in
 * edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWindowTitle : MonoBehaviour {
	private string lastText = null;
	private UILabel title0 = null;
	[SerializeField]
    private UILabel title1 = null;
	[SerializeField]
    private UILabel title2 = null;
	[SerializeField]
    private UILabel title3 = null;
	// Use this for initialization
	void Start () {
		title0 = gameObject.GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		// title0 is only set in Start, so this relies on Start having run and on a UILabel being
		// present on this object.
		if(lastText != title0.text)
		{
			if(title1 != null)
			{
				title1.text = title0.text;
			}
			if(title2 != null)
			{
				title2.text = title0.text;
			}
			if(title3 != null)
			{
				title3.text = title0.text;
			}
		}
		
		lastText = title0.text;
	}
}
