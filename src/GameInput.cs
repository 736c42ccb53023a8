/*
 * Turns touch swipes and pinches into camera axes. Gesture callbacks from the touch library add
 * scaled deltas into swipeCumul and pinchCumul, and the static getters drain those totals through
 * the single Instance. Each getter should therefore be read once per frame, and only after Awake
 * has run. Sensitivity is kept in PlayerPrefs and multiplied by a factor based on screen size.
 */
using UnityEngine;

public class GameInput : MonoBehaviour {
	
	static bool USE_MOBILE_INPUT = true;
	
	public float sensitivityFactor = 0.5f;
	private Vector2 swipeCumul = new Vector2 (0f, 0f);
	private float pinchCumul = 0;
	private float screenFactor = 1.0f;

	private static GameInput Instance;
	
	public static bool CameraControlEnabled = false;

	/// <summary>
	/// On mobile, a 5-inch diagonal gives 0.5, which stays below 1 and ends as 0.225, while 12
	/// inches gives 1.2, squared to 1.44 and ending as 0.648. On desktop, 1920 by 1080 gives 1500
	/// times 0.0002, or 0.3.
	/// </summary>
	private void CalculateScreenFactor() {
		if ((Application.platform==RuntimePlatform.Android) || (Application.platform==RuntimePlatform.IPhonePlayer)) {
			float width =  (Screen.width / Screen.dpi); // should be the actual screen width in inches
			float height = (Screen.height / Screen.dpi); // should be the actual screen height in inches
			float diagonal = Mathf.Sqrt (Mathf.Pow (width, 2) + Mathf.Pow (height, 2));    // use the Pythagorean theorem to riddle out the diagonal screen size
			screenFactor = diagonal / 10f;
			
			if (screenFactor > 1f) {
				screenFactor *= screenFactor;
				screenFactor = Mathf.Clamp(screenFactor, 0.25f, 2f);
			} 
			
			screenFactor *= 0.45f;
		} else {
			screenFactor = ((Screen.width + Screen.height) * 0.5f) * 0.0002f;
		}
		
	}
	
	void Awake () {
		Instance = this;
		ReloadSensitivity();
		CalculateScreenFactor ();
	}
	
	/// <summary>
	/// Reads the stored value, falls back to 0.5 when none is set, and keeps it at 0.01 or more.
	/// </summary>
	public static void ReloadSensitivity() {
		if (Instance) 
		{
			if (PlayerPrefs.HasKey("Sensitivity")) {
				Instance.sensitivityFactor = PlayerPrefs.GetFloat("Sensitivity", 0.5f);
			} else {
				Instance.sensitivityFactor = 0.5f;
			}
			
			if (Instance.sensitivityFactor < 0.01f)
				Instance.sensitivityFactor = 0.01f;
		}
	}
	
	public static void SetSensitivity(float _sensitivity) {
		if (Instance)
		{
			Debug.Log("Set custom sensitivity " + _sensitivity);
			PlayerPrefs.SetFloat("Sensitivity", _sensitivity);
			ReloadSensitivity();
		}
	}
	
	public static float GetSensitivity() {
		if (Instance)
		{
			return Instance.sensitivityFactor;
		}
		
		return 0f;
	}
	
	void OnEnable ()
	{
		SubscribeEvent ();
	}
	
	void OnDisable ()
	{
		UnsubscribeEvent ();
	}

	/// <summary>
	/// Removing handlers that are not attached does nothing, so unsubscribing again after OnDisable
	/// is harmless.
	/// </summary>
	void OnDestroy ()
	{
		UnsubscribeEvent ();		
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (EasyTouch.instance!=null) {	
			EasyTouch.SetStationnaryTolerance(1f);
		}
	}
	
	void OnGUI() {
	}
	
	void SubscribeEvent(){
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
	}
	void UnsubscribeEvent(){		
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
	}
	
	void On_SwipeStart( Gesture gesture){
	}	
	
	/// <summary>
	/// Swipes are ignored when they start on a picked object, use more than one finger, or happen
	/// while time is scaled to 0.1 or less.
	/// </summary>
	void On_Swipe( Gesture gesture){
		if (gesture.pickObject!=null)
			return;

		if (gesture.touchCount!=1)
			return;

		if (Time.timeScale<=0.1f)
			return;
		swipeCumul += gesture.deltaPosition * sensitivityFactor * screenFactor;
	}
	
	void On_SwipeEnd( Gesture gesture){
	}
	
	/// <summary>
	/// Pinching in adds and pinching out subtracts, so GetZoom is negative for pinch-in.
	/// </summary>
	void On_PinchIn( Gesture gesture){
		pinchCumul += gesture.deltaPinch * sensitivityFactor * screenFactor;
	}	
	void On_PinchOut( Gesture gesture){
		pinchCumul -= gesture.deltaPinch * sensitivityFactor * screenFactor;
	}
	
	public static float GetMoveAxisVertical() { 
		return 0;
	}
	
	public static float GetMoveAxisHorizontal() { 
		return 0;
	}
	
	public static float GetSwipeAxisX() 
	{
		if (USE_MOBILE_INPUT) {
			
			// At 60 fps the factor is about 0.5, so half of the stored swipe is returned and half
			// kept, and the swipe eases out over several frames. For example, 10 stored gives 5
			// and leaves 5. Below 30 fps the factor passes 1, and the whole scaled amount is
			// returned and the store cleared.
			float deltaTime = Time.unscaledDeltaTime * 30;
			
			float cumulTemp = Instance.swipeCumul.x * deltaTime;
			
			if (deltaTime > 1) {
				Instance.swipeCumul = new Vector2(0f, Instance.swipeCumul.y);
			} else {
				Instance.swipeCumul = new Vector2(Instance.swipeCumul.x - cumulTemp, Instance.swipeCumul.y);
			}
			
			// Keyboard or pad axes are added with the opposite sign to the swipe.
			return cumulTemp - Input.GetAxis("Horizontal") - Input.GetAxis("Horizontal2");
		} else {
			return Input.GetAxis("Mouse X");
		}
	}
	
	public static float GetSwipeAxisY()
	{
		if (USE_MOBILE_INPUT) {
			
			float deltaTime = Time.unscaledDeltaTime * 30;
			
			float cumulTemp = Instance.swipeCumul.y * deltaTime;
			
			if (deltaTime > 1) {
				Instance.swipeCumul = new Vector2(Instance.swipeCumul.x, 0f);
			} else {
				Instance.swipeCumul = new Vector2(Instance.swipeCumul.x, Instance.swipeCumul.y - cumulTemp);
			}
			
			return cumulTemp - Input.GetAxis("Vertical") - Input.GetAxis("Vertical2");
		} else {
			return Input.GetAxis("Mouse Y");
		}
	}
	
	public static bool GetButtonJump() { 
		return false;
	}
	
	public static float GetActivateAxis() {
		return 0f;
	}
	
	public static float GetZoom() {
		// Returns the whole pinch total times the frame time and clears it, so a second call in
		// the same frame returns zero.
		float cumulTemp = Instance.pinchCumul * Time.unscaledDeltaTime;
		
		Instance.pinchCumul = 0;
		
		return -cumulTemp;
	}	
}
