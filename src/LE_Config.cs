using UnityEngine;

/// <summary>
/// Layout, skin style names, icons and terrain limits of the level editor. The editor adds one with
/// these defaults when none is set up, so every default must be usable.
/// </summary>
public class LE_Config : MonoBehaviour
{
	// terrain
	public int[] TerrainHeightmapResolutions = new int[] { 65, 129, 257, 513 };
	/// <summary>
	/// Size thresholds: a terrain as large as entry i-1 gets heightmap resolution i.
	/// </summary>
	public int[] TerrainHeightmapResolutionSizes = new int[] { 125, 250, 500, 9999 };
	public int[] TerrainAlphamapResolutions = new int[] { 64, 128, 256, 512 };
	public int[] TerrainAlphamapResolutionSizes = new int[] { 125, 250, 500, 9999 };
	public int InitialTerrainWidth = 100;
	public int InitialTerrainHeight = 50;
	public int InitialTerrainLength = 100;
	public int MaxTerrainTexturesCount = 4;

	// layout in pixels
	public float RightMenuWidth = 300f;
	public float ButtonHeight = 36f;
	public float ButtonWidth = 110f;
	public float Padding = 5f;
	public float MenuGroupNameStyleHeight = 24f;
	public float RightMenuSliderNameWidth = 70f;
	public float PopupHeadlineHeight = 30f;
	public float PopupHeadlineSeparatorOffset = 4f;
	public float PopupHeadlineSeparatorSize = 4f;
	public Rect PopupRectConfirm = new Rect(390f, 260f, 400f, 200f);

	// tab buttons
	public Color TabButtonSelectedColor = Color.white;
	/// <summary>
	/// Not selected tab buttons are drawn with the colour scaled by this factor.
	/// </summary>
	public float TabButtonNotSelectedFactor = 0.6f;

	// skin style names
	public string MenuGroupNameStyle = "label";
	public string RightMenuSliderNameStyle = "label";
	public string InnerBoxStyle = "box";
	public string ColorBoxStyle = "box";
	public string SelectionBoxStyle = "box";
	public string InvisibleStyle = "label";
	public string PopupHeadlineStyle = "label";
	public string PopupHeadlineSeparatorStyle = "box";
	public string PopupTextStyle = "label";
	public string HelpHeadlineStyle = "label";
	public string ObjectNotPlaceableTextStyle = "label";

	// icons
	public Texture2D FocusButtonIcon;
	public Texture2D DuplicateButtonIcon;
	public Texture2D DeleteButtonIcon;
	public Texture2D AddNewIcon;
	public Texture2D SettingsIcon;
	/// <summary>
	/// One icon per LE_ETerrainEditMode, in enum order.
	/// </summary>
	public Texture2D[] TerrainEditTabButtonIcons = new Texture2D[0];
	/// <summary>
	/// One icon per LE_EObjectEditMode (NO_EDIT, MOVE, ROTATE, SCALE), in enum order.
	/// </summary>
	public Texture2D[] ObjectEditTabButtonIcons = new Texture2D[0];
}
