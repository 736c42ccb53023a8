/*
 * Builds and runs the right-hand panel of a level editor. The panel has four tabs (terrain,
 * objects, level save/load and help), laid out from LE_Config sizes and the current screen size.
 * Rebuild clears all elements and recreates every tab. Update runs each frame: it applies deferred
 * terrain creation, rebuilds the terrain tab when flagged, and refreshes the object tab from the
 * selected object. Button, slider and field callbacks write straight into the shared
 * LE_GUI3dTerrain and LE_GUI3dObject. Saving and loading go through LE_EventInterface as byte
 * arrays, and a load replaces every terrain and LE_Object in the scene.
 */
using UnityEngine;
using System.Collections;

public class LE_GUIWindowRight : GUIMyWindowBase
{
    /// <summary>
    /// Receives the index into the icon array that the clicked icon row was built from.
    /// </summary>
    private delegate void OnIconSelected(int p_index);

	private readonly GUISkin m_skin;
	private readonly LE_Config m_conf;

    /// <summary>
    /// The panel rectangle grown by 2 pixels on every side. It is set at the end of Rebuild and
    /// read by IsOverGUI, so a position on the panel's edge also counts as over the GUI.
    /// </summary>
    private Rect m_GUIRect;
    /// <summary>
    /// The tab content area: the right menu rectangle minus one ButtonHeight at the top for the tab
    /// buttons. Rebuild sets it before any tab is created, because GetNewTab and every layout
    /// helper read it.
    /// </summary>
    private Rect m_tabRect;

    private LE_EEditMode m_editMode;
    public LE_EEditMode EditMode { get { return m_editMode; } }
    private GUIMyTabBox m_tabBox;
    /// <summary>
    /// The setter writes the index and then calls OnTabBoxChanged directly. A tab chosen from code
    /// therefore gets the same edit mode switch, cursor hiding and deselection as a tab clicked by
    /// the user.
    /// </summary>
    public LE_EGUIWindowRightTabs SelectedTab { get { return (LE_EGUIWindowRightTabs)m_tabBox.mSelectedTab; } set { m_tabBox.mSelectedTab = (int)value; OnTabBoxChanged(this, System.EventArgs.Empty); } }

    private LE_GUI3dTerrain m_GUI3dTerrain;

    private Texture2D[] m_brushes;
    private Texture2D[] m_textures;
    /// <summary>
    /// The icons of the texture paint row: the terrain's current splat textures in order, followed
    /// by the config's add-new icon while another texture may still be added.
    /// </summary>
    private Texture2D[] m_usedTextures;
    private Vector2[] m_textureSizes;
    private Vector2[] m_textureOffsets;
    /// <summary>
    /// When true, the terrain creation tab shows a row for choosing the base texture. Otherwise the
    /// index stays 0 and CreateTerrain uses the first entry of m_textures.
    /// </summary>
    private bool m_allowBaseTerrainTexSelection;

    private int m_selectedBrushIndex;
    /// <summary>
    /// Shared by two rows. In the creation tab it indexes m_textures for the base texture. In the
    /// tools tab it indexes m_usedTextures and is copied into SelectedSplatPrototype.
    /// </summary>
    private int m_selectedTextureIndex;

	private GUIMyContainer m_terrainTab;
    /// <summary>
    /// Set by the Create Terrain button and consumed in UpdateTerrainTab, so the terrain is created
    /// during Update rather than inside the button callback.
    /// </summary>
    private bool m_doCreateTerrain;
    /// <summary>
    /// Requests a rebuild of the terrain tab on the next Update. It is set after creating a
    /// terrain, after a load and after a texture is added.
    /// </summary>
    private bool m_doRebuildTerrainTab;
    /// <summary>
    /// The settings for a terrain that does not exist yet. AddTerrainSettings edits this object
    /// instead of the live terrain while it is non-null. UpdateTerrainTab sets it to null once
    /// CreateTerrain has used it, and RemoveTerrainManager replaces it with a fresh instance.
    /// </summary>
    private TerrainData m_terrainDataToCreate = new TerrainData();
    /// <summary>
    /// Sign of the brush amount: true keeps Amount positive (raise), false keeps it negative
    /// (lower).
    /// </summary>
    private bool m_isHeightRaise = true;

    private LE_ObjectMap m_objectMap;
	private LE_GUI3dObject m_GUI3dObject;

	// color property management
	private Rect m_colorPropertyGUIRect;
	/// <summary>
	/// The swatch that UpdateObjectTab tints with the selected object's color every frame.
	/// </summary>
	private GUIMyBox m_colorPropertyColorBox;
	private GUIMySlider m_colorPropertySliderRed;
	private GUIMySlider m_colorPropertySliderGreen;
	private GUIMySlider m_colorPropertySliderBlue;
	/// <summary>
	/// The whole color widget. UpdateObjectTab sets its isDrawn each frame, so the widget appears
	/// only while the selected object has a color property.
	/// </summary>
	private GUIMyContainerAdvanced m_colorProperty = new GUIMyContainerAdvanced();

    // object tab specific gui elements
    private GUIMyContainerAdvanced m_selectedObjectButtons = new GUIMyContainerAdvanced();
	/// <summary>
	/// Both button containers are created once with the window and emptied in Rebuild.
	/// m_selectedObjectButtons holds the controls that need a selection. This one holds the
	/// duplicate button, which also needs the selected object to be placeable.
	/// </summary>
	private GUIMyContainerAdvanced m_createObjectButtons = new GUIMyContainerAdvanced();

    // additional tabs
    private readonly string[] m_additionalLevelTabButtons;

    // level icon rendering
    private readonly bool m_isIconRendering;
    /// <summary>
    /// Pixel size of the level icon texture, and of the camera area that DrawLevelIcon renders into
    /// it.
    /// </summary>
    private readonly int m_iconWidth;
    private readonly int m_iconHeight;
    /// <summary>
    /// The icon element is kept as a field across rebuilds. Its texture is replaced when meta data
    /// is loaded and when the icon is rendered, and Destroy releases it.
    /// </summary>
    private GUIMyIcon m_levelIcon;
    private GUIMyBox m_levelIconBG;

    // help menu
    private LE_HelpMenu m_helpMenu;

	#region Constructors

	/// <summary>
	/// Stores the references and sizes the pending terrain from the config. The texture, size and
	/// offset arrays are indexed in parallel by CreateTerrain and by the add-texture popup, so they
	/// must have matching lengths.
	/// </summary>
	public LE_GUIWindowRight(
        GUISkin p_skin,
		LE_Config p_LEConf,
		GUIMyISoundHandler p_sound,
		LE_GUI3dTerrain p_GUI3dTerrain,
		LE_GUI3dObject p_GUI3dObject,
		Texture2D[] p_brushes,
		Texture2D[] p_textures,
		Vector2[] p_textureSizes,
		Vector2[] p_textureOffsets,
		bool p_allowBaseTerrainTexSelection,
		LE_ObjectMap p_objectMap,
        LE_HelpMenu p_helpMenu,
        string[] p_additionalLevelTabButtons,
        bool p_isIconRendering,
        int p_iconWidth,
        int p_iconHeight)
		: base(p_sound)
	{
        m_skin = p_skin;
		m_conf = p_LEConf;
		m_GUI3dTerrain = p_GUI3dTerrain;
		m_GUI3dObject = p_GUI3dObject;
		m_brushes = p_brushes;
		m_textures = p_textures;
		m_textureSizes = p_textureSizes;
		m_textureOffsets = p_textureOffsets;
		m_allowBaseTerrainTexSelection = p_allowBaseTerrainTexSelection;
		m_objectMap = p_objectMap;
        m_helpMenu = p_helpMenu;
        m_additionalLevelTabButtons = p_additionalLevelTabButtons;
        m_isIconRendering = p_isIconRendering;
        m_iconWidth = p_iconWidth;
        m_iconHeight = p_iconHeight;

        // Vector3 order is x = width, y = height, z = length, matching TerrainData.size.
        m_terrainDataToCreate.size = new Vector3(m_conf.InitialTerrainWidth, m_conf.InitialTerrainHeight, m_conf.InitialTerrainLength);

        // Rebuild must run last, since it reads every field assigned above.
        Rebuild();
	}

    #endregion // Constructors

    #region Rebuild

    /// <summary>
    /// Recreates every element from the current Screen size: it clears them, builds the four tab
    /// containers, then adds the background and the main tab box. The container order (0 terrain, 1
    /// objects, 2 level, 3 help) must match LE_EGUIWindowRightTabs, because SelectedTab and
    /// OnTabBoxChanged cast between the tab index and that enum.
    /// </summary>
    public override void Rebuild()
    {
        base.Rebuild();
        ClearElements();

        // GUI tabs
        GUIMyContainer[] containers = new GUIMyContainer[4];
        string[] topicNames = new string[] { 
            "Terrain", 
            "Objects", 
            "Level",
            "Help"
        };

        // determine main tab rect
        Rect rightMenuRect = new Rect(Screen.width - m_conf.RightMenuWidth, 0, m_conf.RightMenuWidth, Screen.height);
        // Example: on a 1920×1080 screen with RightMenuWidth 300 and ButtonHeight 30, the menu is
        // (1620, 0, 300, 1080) and the tab area starts at y 30.
        m_tabRect = new Rect(rightMenuRect);
        m_tabRect.yMin = m_tabRect.yMin + m_conf.ButtonHeight;
        
        // 1. Terrain tab
        m_terrainTab = GetNewTab();
        containers[0] = m_terrainTab;
        // Without a terrain manager the tab offers the size fields and the Create Terrain button.
        // With one, it shows the brush tools.
        if (m_GUI3dTerrain.TerrainManager == null)
        {
            RebuildTerrainTabCreation();
        }
        else
        {
            RebuildTerrainTabTools();
        }

        // 2. Object tab
        containers[1] = GetNewTab();

        // create buttons
        m_selectedObjectButtons.Clear();
        // These containers are fields reused across rebuilds, so their old elements are removed
        // before they join the new object tab.
        m_createObjectButtons.Clear();
        containers[1].Add(m_selectedObjectButtons);
        containers[1].Add(m_createObjectButtons);

        // add object selection elements
        AddObjectMap(containers[1], m_tabRect, m_objectMap);

        // add edit mode buttons
        AddObjectEditModeButtons(containers[1], m_tabRect);

        // add tab buttons
        AddObjectTabButtons(m_tabRect);

        // add object tab properties (e.g. color)
        AddObjectTabProperties(containers[1], m_tabRect);

        // 3. Save/Load tab
        containers[2] = GetNewTab();
        AddLevelTabMenuButtons(containers[2], m_tabRect);

        // 4. Help tab
        containers[3] = GetNewTab();
        AddHelpMenu(containers[3], m_tabRect, m_helpMenu);

        // add background
		GUIMyBox bg = new GUIMyBox(rightMenuRect, string.Empty);
		bg.color = new Color(0, 0, 0, 10f);
		AddElement(bg);

        // add the actual tab box
        m_tabBox = new GUIMyTabBox(rightMenuRect, m_conf.ButtonHeight, topicNames, containers, m_conf.TabButtonSelectedColor, m_conf.TabButtonNotSelectedFactor);
        // Only the main tab box reports to OnTabBoxChanged. The nested tab boxes of the terrain
        // and object tabs have their own handlers.
        m_tabBox.mOnTabChanged += OnTabBoxChanged;
        AddElement(m_tabBox);

        // determine gui rect for this object
        m_GUIRect = new Rect(rightMenuRect);
        // The extra 2 pixels on each side make IsOverGUI also cover the panel's border.
        m_GUIRect.xMin = m_GUIRect.xMin - 2;
        m_GUIRect.yMin = m_GUIRect.yMin - 2;
        m_GUIRect.xMax = m_GUIRect.xMax + 2;
        m_GUIRect.yMax = m_GUIRect.yMax + 2;
    }

    /// <summary>
    /// Adds a column of topic buttons inside the tab. For each topic it builds a page area covering
    /// the screen left of the menu, holding a headline plus either one page or a tab box of pages.
    /// Each page asset is cloned with Object.Instantiate before Init, so the asset itself is never
    /// initialised. A null topic or a null page logs an error and returns before the topic tab box
    /// is added, leaving the help tab with only its background.
    /// </summary>
    private void AddHelpMenu(GUIMyContainer p_container, Rect p_tabRect, LE_HelpMenu p_helpMenu)
    {
        Rect buttonRect = new Rect(p_tabRect);
        buttonRect.xMin += m_conf.Padding;
        buttonRect.xMax -= m_conf.Padding;
        buttonRect.yMin += m_conf.Padding;
        buttonRect.height = m_conf.ButtonHeight;

        // Pages use the screen area to the left of the right menu. Only the topic buttons sit
        // inside the tab.
        Rect pageRect = new Rect(0, 0, Screen.width - m_conf.RightMenuWidth, Screen.height);

        // loop over topics
        string[] topicNames = new string[p_helpMenu.Topics.Length];
        GUIMyContainer[] topicContainers = new GUIMyContainer[topicNames.Length];
        for (int i = 0; i < p_helpMenu.Topics.Length; i++)
        {
            // error checking
            if (p_helpMenu.Topics[i] == null)
            {
                Debug.LogError("LE_GUIWindowRight: AddHelpMenu: help topic at index '" + i + "' is null!");
                return;
            }

            // set topic name
            topicNames[i] = p_helpMenu.Topics[i].Title;
            topicContainers[i] = new GUIMyContainer();

            // add headline
            GUIMyBox headlineBox = new GUIMyBox(pageRect, string.Empty);
            headlineBox.AddHeadline(m_conf.ButtonHeight, m_conf.PopupHeadlineSeparatorSize, m_conf.PopupHeadlineSeparatorStyle);
            topicContainers[i].Add(headlineBox);
            topicContainers[i].Add(new GUIMyText(pageRect, topicNames[i], m_conf.HelpHeadlineStyle));

            // calculate page rect for content
            Rect contentRect = new Rect(pageRect);
            // Page content starts below the headline (ButtonHeight plus Padding down) and is inset
            // by Padding on both sides.
            contentRect.yMin += (m_conf.ButtonHeight + m_conf.Padding);
            contentRect.xMin += m_conf.Padding;
            contentRect.xMax -= m_conf.Padding;

            // A topic without pages keeps only its headline and logs an error, and the loop
            // continues with the next topic.
            if (p_helpMenu.Topics[i].Pages.Length == 0)
            {
                Debug.LogError("LE_GUIWindowRight: AddHelpMenu: help topic '" + topicNames[i] + "' has no pages!");
            }
            else if (p_helpMenu.Topics[i].Pages.Length == 1)
            {
                // if there is only a single page we are done
                LE_GUIHelpPageBase page = Object.Instantiate<LE_GUIHelpPageBase>(p_helpMenu.Topics[i].Pages[0]);
                topicContainers[i].Add(new LE_GUIHelpRenderer(page));
                page.Init(contentRect);
            }
            else
            {
                // if there are multiple pages a tabbox is required
                Rect tabBoxRect = new Rect(pageRect);
                // Pages of a multi-page topic are initialised with pageRect shortened by two
                // button rows: one row for the headline and one for the page tab buttons. The tab
                // box itself is placed at contentRect.
                tabBoxRect.yMin += 2 * m_conf.ButtonHeight;

                string[] pageTitles = new string[p_helpMenu.Topics[i].Pages.Length];
                LE_GUIHelpRenderer[] pageRenderers = new LE_GUIHelpRenderer[pageTitles.Length];
                for (int j = 0; j < p_helpMenu.Topics[i].Pages.Length; j++)
                {
                    // error checking
                    if (p_helpMenu.Topics[i].Pages[j] == null)
                    {
                        Debug.LogError("LE_GUIWindowRight: AddHelpMenu: help topic '" + topicNames[i] + "' has a null page at index '" + j + "'!");
                        return;
                    }

                    // set page title
                    pageTitles[j] = p_helpMenu.Topics[i].Pages[j].PageTitle;

                    // create page
                    LE_GUIHelpPageBase page = Object.Instantiate<LE_GUIHelpPageBase>(p_helpMenu.Topics[i].Pages[j]);
                    pageRenderers[j] = new LE_GUIHelpRenderer(page);
                    page.Init(tabBoxRect);
                }
                GUIMyTabBox pageTabBox = new GUIMyTabBox(contentRect, m_conf.ButtonHeight, pageTitles, pageRenderers, m_conf.TabButtonSelectedColor, m_conf.TabButtonNotSelectedFactor);
                topicContainers[i].Add(pageTabBox);
            }
        }
        GUIMyTabBox topicTabBox = new GUIMyTabBox(p_tabRect, m_conf.ButtonHeight, topicNames, topicContainers, m_conf.TabButtonSelectedColor, m_conf.TabButtonNotSelectedFactor);
        // Moves the topic buttons into a vertical column, each ButtonHeight plus Padding below the
        // previous one. With Padding 5 and ButtonHeight 30 they start at tab top +5, then +40,
        // +75.
        for (int i = 0; i < p_helpMenu.Topics.Length; i++)
        {
            topicTabBox.SetTabButtonRect(i, buttonRect);
            buttonRect.y = buttonRect.y + m_conf.Padding + buttonRect.height;
        }
        p_container.Add(topicTabBox);
    }

    /// <summary>
    /// Builds the event handed to OnLoad listeners. The first callback replaces the scene with the
    /// saved level bytes. The second applies the saved meta bytes to the level icon and to the wave
    /// settings of the LE_GUILevelEditor in the scene.
    /// </summary>
    public LE_LoadEvent GetLoadEvent()
    {
        LE_LoadEvent loadEvent = new LE_LoadEvent(delegate(byte[] p_savedLevelData)
        {
            // delete level data
            Terrain[] allTerrains = Object.FindObjectsOfType<Terrain>();
            for (int i = 0; i < allTerrains.Length; i++)
            {
                // At once, so that Terrain.activeTerrain below is never the old terrain.
                Object.DestroyImmediate(allTerrains[i].gameObject);
            }

            LE_Object[] allLE_Objects = Object.FindObjectsOfType<LE_Object>();
            for (int i = 0; i < allLE_Objects.Length; i++)
            {
                // At once, so that the search for the loaded objects below does not find them.
                Object.DestroyImmediate(allLE_Objects[i].gameObject);
            }

            // Loading gets the same three parallel texture, size and offset arrays that
            // CreateTerrain reads.
            LE_SaveLoad.LoadLevelDataFromByteArray(p_savedLevelData, m_textures, m_textureSizes, m_textureOffsets);

            // process new objects
            LE_Object[] newLE_Objects = Object.FindObjectsOfType<LE_Object>();
            // Each LE_Object now in the scene came from the loaded data, and each is passed once
            // to m_GUI3dObject.
            for (int i = 0; i < newLE_Objects.Length; i++)
            {
                m_GUI3dObject.ProcessNewObject(newLE_Objects[i]);
            }

            // load new terrain
            if (Terrain.activeTerrain != null)
            {
                // The terrain manager is rebuilt from whatever terrain the loaded data activated.
                // If there is no terrain, the manager is removed.
                m_GUI3dTerrain.TerrainManager = new LE_TerrainManager(Terrain.activeTerrain.terrainData);
            }
            else
            {
                RemoveTerrainManager();
            }
            // The tab is only flagged here. The next Update picks the creation or tools layout
            // according to the terrain manager just set or removed.
            m_doRebuildTerrainTab = true;
        },
        delegate(byte[] p_savedLevelMeta)
        {
            // read data
            LE_SaveLoad.LevelMetaData metaData = LE_SaveLoad.LoadLevelMetaFromByteArray(p_savedLevelMeta, true);

            // set icon
            if (metaData.Icon != null && m_levelIcon != null)
            {
                // The previous icon texture is destroyed before its reference is replaced, so it
                // does not linger without an owner.
                if (m_levelIcon.texture != null)
                {
                    // delete old object
                    GameObject.Destroy(m_levelIcon.texture);
                }
                m_levelIcon.texture = metaData.Icon;
                // The loaded icon may have a different aspect ratio than the icon element, so the
                // element's height is adjusted.
                CorrectLevelIconScale();
            }

            // set waves meta data
            LE_GUILevelEditor waveLevelEditor = GameObject.FindObjectOfType<LE_GUILevelEditor>();
            // Wave data goes to the first LE_GUILevelEditor found in the scene. Each of the three
            // mode keys below is optional and leaves its field unchanged when absent;
            // secBetweenWavesMeta must parse as an int.
            metaData.ReadWavesData(waveLevelEditor.wavesMetaData);

            // mode meta data
            if (metaData.MetaData.ContainsKey("waveModeMeta"))
            {
                waveLevelEditor.waveModeMeta = metaData.MetaData["waveModeMeta"];
            }
            if (metaData.MetaData.ContainsKey("waveStartOptionMeta"))
            {
                waveLevelEditor.waveStartOptionMeta = metaData.MetaData["waveStartOptionMeta"];
            }
            if (metaData.MetaData.ContainsKey("secBetweenWavesMeta"))
            {
                waveLevelEditor.secBetweenWavesMeta = int.Parse(metaData.MetaData["secBetweenWavesMeta"]);
            }
        }
        );
        return loadEvent;
    }

    /// <summary>
    /// Stacks Save, Load and any extra buttons one row apart from the tab top, then puts the file
    /// name field under the last of them. When icon rendering is on, it also adds a render button
    /// at the tab bottom with the icon preview above it.
    /// </summary>
    private void AddLevelTabMenuButtons(GUIMyContainer p_container, Rect p_tabRect)
    {
        Rect buttonRect = new Rect(p_tabRect);
        buttonRect.xMin = buttonRect.xMin + m_conf.Padding;
        buttonRect.xMax = buttonRect.xMax - m_conf.Padding;
        buttonRect.yMin = buttonRect.yMin + m_conf.Padding;
        buttonRect.height = m_conf.ButtonHeight;

        // save button
        p_container.Add(new GUIMyButton(buttonRect, "Save", delegate()
        {
            // collect meta data
            LE_CollectMetaDataEvent collectMetaDataEvent = new LE_CollectMetaDataEvent();
            // Listeners may add meta data to the event before the level is serialised. Without
            // listeners it stays as constructed.
            if (LE_EventInterface.OnCollectMetaDataBeforeSave != null)
            {
                LE_EventInterface.OnCollectMetaDataBeforeSave(this, collectMetaDataEvent);
            }

            // pack into event
            LE_SaveEvent saveEvent = new LE_SaveEvent(
                LE_SaveLoad.SaveCurrentLevelDataToByteArray(m_textures),
                LE_SaveLoad.SaveCurrentLevelMetaToByteArray(
                    m_levelIcon != null ? m_levelIcon.texture : null,
                    collectMetaDataEvent.GetCollectedMetaData()
                ));
            // Level bytes and meta bytes are built on every click. The meta carries the icon
            // texture, or null without an icon element, and they are delivered only if OnSave has
            // a listener.
            if (LE_EventInterface.OnSave != null)
            {
                LE_EventInterface.OnSave(this, saveEvent);
            }
        }));

        buttonRect.y = buttonRect.y + m_conf.Padding + buttonRect.height;

        // load button
        p_container.Add(new GUIMyButton(buttonRect, "Load", delegate()
        {
            // The OnLoad listener receives a new event carrying the two callbacks from
            // GetLoadEvent.
            if(LE_EventInterface.OnLoad != null)
            {
                LE_EventInterface.OnLoad(this, GetLoadEvent());
            }
        }));

        // add additional level tab buttons
        for (int i = 0; i < m_additionalLevelTabButtons.Length; i++)
        {
            buttonRect.y = buttonRect.y + m_conf.Padding + buttonRect.height;
            // A per-iteration copy, so each callback reports its own label rather than the value i
            // has after the loop ends.
            int indexCopy = i;
            p_container.Add(new GUIMyButton(buttonRect, m_additionalLevelTabButtons[i], delegate()
            {
                // The button's own label identifies which extra button was clicked.
                LE_EventInterface.OnAdditionalLevelTabButtonClick(m_additionalLevelTabButtons[indexCopy], this);
            }));
        }

        // input for file name
        Rect inputBoxRect = new Rect(buttonRect);
        // With element count 1, the field sits MenuGroupNameStyleHeight + ButtonHeight + Padding
        // below the top of the last button row. Each edit is written straight to the static
        // ExampleGame_LoadSave.m_fileName.
        AddStringInputField(p_container, inputBoxRect, "File name", ExampleGame_LoadSave.m_fileName, 1, delegate(GUIMyInputBox p_inputBox)
        {
            ExampleGame_LoadSave.m_fileName = p_inputBox.mInputText;
        });
        // Built only when icon rendering is enabled and no icon element exists yet.
        if (m_isIconRendering && m_levelIcon == null)
        {
            // render icon button
            Rect renderButtonRect = new Rect(p_tabRect);
            renderButtonRect.xMin += m_conf.Padding;
            renderButtonRect.xMax -= m_conf.Padding;
            renderButtonRect.y = (renderButtonRect.yMax - m_conf.Padding - m_conf.ButtonHeight);
            renderButtonRect.height = m_conf.ButtonHeight;
            p_container.Add(new GUIMyButton(renderButtonRect, "Render Level Icon", delegate
            {
                // The actual rendering happens later in DrawLevelIcon, once the frame has
                // finished.
                m_GUI3dObject.StartCoroutine(DrawLevelIcon(true));
            }));

            // create blank texture
            Texture2D blankTex = new Texture2D(m_iconWidth, m_iconHeight, TextureFormat.RGB24, false, true);
            Color[] blankTexColors = new Color[m_iconWidth * m_iconHeight];
            for (int i = 0; i < blankTexColors.Length; i++)
            {
                blankTexColors[i] = Color.black;
            }
            blankTex.SetPixels(blankTexColors);
            blankTex.Apply(false);

            // icon placeholder
            Rect iconRect = new Rect(p_tabRect);
            // Example: tab width 300, Padding 5 and a 512 wide texture give scale min(1, 280 /
            // 512) ≈ 0.547, so the icon is 280 wide. A texture narrower than the tab is never
            // enlarged.
            float iconScale = Mathf.Min(1, (p_tabRect.width - m_conf.Padding*4) / blankTex.width);
            iconRect.xMin += 2*m_conf.Padding;
            iconRect.width = blankTex.width * iconScale;
            iconRect.height = blankTex.height * iconScale;
            iconRect.y = renderButtonRect.yMin - iconRect.height - m_conf.Padding;

            // check available space
            if ((inputBoxRect.yMax + 2 * m_conf.Padding) > iconRect.yMin)
            {
                // calculate new scale
                float iconScaleP = (iconRect.height - ((inputBoxRect.yMax + 2 * m_conf.Padding) - iconRect.yMin)) / iconRect.height;
                float newIconHeight = iconRect.height * iconScaleP;
                iconRect.y = iconRect.yMax - newIconHeight;
                iconRect.height = newIconHeight;
                iconRect.width = iconRect.width * iconScaleP;
            }

            // The background box is one Padding larger than the icon on every side.
            Rect bgRect = new Rect(iconRect);
            bgRect.xMin -= m_conf.Padding;
            bgRect.xMax += m_conf.Padding;
            bgRect.yMin -= m_conf.Padding;
            bgRect.yMax += m_conf.Padding;
            m_levelIconBG = new GUIMyBox(bgRect, string.Empty, m_conf.InnerBoxStyle);
            m_levelIcon = new GUIMyIcon(iconRect, blankTex);
            m_levelIcon.scale = ScaleMode.ScaleToFit;
            p_container.Add(m_levelIconBG);
            p_container.Add(m_levelIcon);
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then renders the main camera into an icon-sized area at the
    /// bottom left of the screen. It copies those pixels into the icon texture and restores the
    /// camera's pixel rect. If the texture size differs from the configured icon size (for example
    /// after loading an icon of another size), the texture is recreated first. Finally it rescales
    /// the element and raises LevelDataChanged with the new texture.
    /// </summary>
    private IEnumerator DrawLevelIcon(bool p_isWPHackShowErrorMessage)
    {
        // ReadPixels below copies from the screen, so it runs after this frame's rendering has
        // completed.
        yield return new WaitForEndOfFrame();
        if (m_levelIcon != null && m_levelIcon.texture != null)
        {
            // check texture dimensions
            if (m_levelIcon.texture.width != m_iconWidth || m_levelIcon.texture.height != m_iconHeight)
            {
                // update texture
                Object.Destroy(m_levelIcon.texture);
                m_levelIcon.texture = new Texture2D(m_iconWidth, m_iconHeight, TextureFormat.RGB24, false, true);
            }

            // render texture
            Rect previousCamRect = Camera.main.pixelRect;
            Rect renderRect = new Rect(0, 0, m_iconWidth, m_iconHeight);
            Camera.main.pixelRect = renderRect;
            // Render draws the whole camera view at once into the reduced pixel rect, so the icon
            // shows the full view at icon resolution rather than a crop.
            Camera.main.Render();
            m_levelIcon.texture.ReadPixels(renderRect, 0, 0);
            m_levelIcon.texture.Apply(false);
            // Restoring the pixel rect leaves the normal view unchanged for the following frames.
            Camera.main.pixelRect = previousCamRect;
            CorrectLevelIconScale();
            LE_EventInterface.LevelDataChanged(this.m_levelIcon.texture);
        }
    }

    /// <summary>
    /// Keeps the icon element's width and bottom edge and changes only its top, so the element
    /// matches the texture's aspect ratio; the background's top follows. Example: a 280×200 element
    /// (1.4) showing a 512×256 texture (2.0) becomes 280×140. Differences up to 0.01 are ignored.
    /// </summary>
    private void CorrectLevelIconScale()
    {
        if (m_levelIcon != null && m_levelIcon.texture != null)
        {
            // verify scale relation
            float iconAspectRatio = m_levelIcon.rect.width / m_levelIcon.rect.height;
            float aspectRatioScreenshot = ((float)m_levelIcon.texture.width / (float)m_levelIcon.texture.height);
            if (Mathf.Abs(iconAspectRatio - aspectRatioScreenshot) > 0.01f)
            {
                // correct GUI Element size
                m_levelIcon.rect.yMin = m_levelIcon.rect.yMax - m_levelIcon.rect.width / aspectRatioScreenshot;
                m_levelIconBG.rect.yMin = m_levelIcon.rect.yMin - m_conf.Padding;
            }
        }
    }

	/// <summary>
	/// Recursive. A map with prefabs becomes one object selection. A map without prefabs becomes a
	/// tab box with one tab per sub map, and each tab is filled by calling this method again on
	/// that sub map.
	/// </summary>
	private void AddObjectMap(GUIMyContainer p_container, Rect p_tabRect, LE_ObjectMap p_objectMap)
	{
		if (p_objectMap.ObjectPrefabs.Length > 0)
		{
			p_container.Add(new LE_GUIObjectSelection(this, m_conf, m_GUI3dObject, p_tabRect, p_objectMap));
		}
		else // list of sub object maps
		{
			// inner tab rect
			Rect innerTabRect = new Rect(p_tabRect);
			innerTabRect.xMin = innerTabRect.xMin + m_conf.Padding;
			innerTabRect.xMax = innerTabRect.xMax - m_conf.Padding;
			innerTabRect.yMin = innerTabRect.yMin + m_conf.Padding;

			// determine sub object map names
			string[] subObjectMapNames = new string[p_objectMap.SubObjectMaps.Length];
			for (int i = 0; i < subObjectMapNames.Length; i++)
			{
				// Tab titles use the asset name up to the first underscore: "Trees_Forest" gives
				// "Trees", and a name without an underscore is used whole.
				string subObjMapName = p_objectMap.SubObjectMaps[i].name;
				if (subObjMapName.Contains("_"))
				{
					subObjectMapNames[i] = subObjMapName.Substring(0, subObjMapName.IndexOf("_"));
				}
				else
				{
					subObjectMapNames[i] = subObjMapName;
				}
			}

            // determine main content container rect
			Rect contentRect = new Rect(p_tabRect);
			// Sub map content starts one ButtonHeight lower, leaving room for this tab box's
			// buttons.
			contentRect.yMin = contentRect.yMin + m_conf.ButtonHeight;

			// create content containers
			GUIMyContainer[] containers = new GUIMyContainer[subObjectMapNames.Length];
			for (int i = 0; i < containers.Length; i++)
			{
				containers[i] = new GUIMyContainer();
				AddObjectMap(containers[i], contentRect, p_objectMap.SubObjectMaps[i]);
			}

			// create new tab box
			GUIMyTabBox tabBox = new GUIMyTabBox(innerTabRect, m_conf.ButtonHeight, subObjectMapNames, containers, m_conf.TabButtonSelectedColor, m_conf.TabButtonNotSelectedFactor);
            // -1 lies outside the sub map tab indices 0 to n-1.
            tabBox.mSelectedTab = -1;
			p_container.Add(tabBox);
		}
	}

    /// <summary>
    /// Adds a row of four unlabeled tabs at the bottom of the object tab, with icons from the
    /// config. The tab index is cast to LE_EObjectEditMode in both directions, so the tab order
    /// must follow that enum's values.
    /// </summary>
    private void AddObjectEditModeButtons(GUIMyContainer p_container, Rect p_tabRect)
	{
		Rect editModeRect = new Rect(p_tabRect);
        editModeRect.yMin = editModeRect.yMax - m_conf.Padding - m_conf.ButtonHeight;
		editModeRect.height = m_conf.ButtonHeight;
		editModeRect.xMin += m_conf.Padding;
		editModeRect.xMax -= m_conf.Padding;
		
		string[] topicNames = new string[4] { "", "", "", "" };
		GUIMyContainer[] topicContainers = new GUIMyContainer[topicNames.Length];
		for (int i = 0; i < topicContainers.Length; i++)
		{
			topicContainers[i] = new GUIMyContainer();
		}
		GUIMyTabBox editModeTabBox = new GUIMyTabBox(editModeRect, m_conf.ButtonHeight, topicNames, topicContainers, m_conf.TabButtonSelectedColor, m_conf.TabButtonNotSelectedFactor);

        // Every rebuild resets object editing to MOVE and selects the matching tab, so the tab box
        // and m_GUI3dObject start out in agreement.
        m_GUI3dObject.ObjectEditMode = LE_EObjectEditMode.MOVE;
        editModeTabBox.mSelectedTab = (int)m_GUI3dObject.ObjectEditMode;
		editModeTabBox.mOnTabChanged += delegate(object p_sender, System.EventArgs p_args)
		{
			m_GUI3dObject.ObjectEditMode = (LE_EObjectEditMode)editModeTabBox.mSelectedTab;
		};

		p_container.Add(editModeTabBox);

		AddTabBoxButtonIcons(editModeTabBox, m_conf.ObjectEditTabButtonIcons);
	}

	/// <summary>
	/// Lays out the object controls: name and custom data fields placed by screen fraction, a row
	/// with the focus and duplicate buttons on the left and the delete button on the right. Each
	/// button has an empty label and is overlaid with a config icon of the same rect.
	/// </summary>
	private void AddObjectTabButtons(Rect p_tabRect)
	{
		Rect buttonRect = new Rect(p_tabRect);
		// The row's top is 2 × (Padding + ButtonHeight) above the tab bottom, one row above the
		// edit mode buttons, whose top is Padding + ButtonHeight above it.
		buttonRect.yMin = buttonRect.yMax - 2 * (m_conf.Padding + m_conf.ButtonHeight);
		buttonRect.height = m_conf.ButtonHeight;
		buttonRect.xMin += m_conf.Padding;
		buttonRect.xMax -= m_conf.Padding;

		// add name input field
		Rect nameRect = new Rect(buttonRect);
        // The name field is raised by a third of the screen height; on a 1080 high screen that is
        // 356.4 px above the button row.
        nameRect.y -= Screen.height * 0.33f;
        nameRect.width = m_conf.RightMenuWidth - 20;
		var nameInputBox = AddInputField(m_selectedObjectButtons, nameRect, "Name", string.Empty, 1, delegate(GUIMyInputBox p_inputBox)
        {
            // Without a selected object, typing changes only the field.
            if (m_GUI3dObject.SelectedObject != null)
            {
                m_GUI3dObject.SelectedObject.ObjName = p_inputBox.mInputText;
            }
		});

		// Both fields are handed to m_GUI3dObject, which keeps a reference to each.
		m_GUI3dObject.nameInputBox = nameInputBox;

        // add custom data input box
        Rect customDataRect = new Rect(buttonRect);
        customDataRect.y -= Screen.height * 0.23f;
        customDataRect.width = m_conf.RightMenuWidth - 20;
        var customDataInputBox = AddInputFieldNoCleanup(m_selectedObjectButtons, customDataRect, "Custom", string.Empty, 1, delegate(GUIMyInputBox p_inputBox)
        {
            if (m_GUI3dObject.SelectedObject != null)
            {
                m_GUI3dObject.SelectedObject.CustomData = p_inputBox.mInputText;
            }
        });

        m_GUI3dObject.customDataInputBox = customDataInputBox;

        // add focus button
        Rect focusRect = new Rect(buttonRect);
        focusRect.width = m_conf.ButtonHeight;

        m_selectedObjectButtons.Add(new GUIMyButton(focusRect, string.Empty, delegate()
            {
                m_GUI3dObject.Focus();
            })
        );

        // A missing icon only logs an error; the button still works without a picture.
        if (m_conf.FocusButtonIcon != null)
        {
            m_selectedObjectButtons.Add(
                new GUIMyIcon(focusRect, m_conf.FocusButtonIcon)
            );
        }
        else
        {
            Debug.LogError("LE_GUIWindowRight: AddObjectTabButtons: FocusButtonIcon is not set in LE_Config!");
        }

        // add duplicate button
        Rect cloneRect = new Rect(focusRect);
        // The duplicate button sits one button width (ButtonHeight) plus Padding right of the
        // focus button. It lives in m_createObjectButtons, so it is enabled only for a placeable
        // selection.
        cloneRect.x = cloneRect.x + m_conf.Padding + m_conf.ButtonHeight;
        m_createObjectButtons.Add(new GUIMyButton(cloneRect, string.Empty, delegate()
            {
                m_GUI3dObject.CloneObject();
            })
        );

        if (m_conf.DuplicateButtonIcon != null)
        {
            m_createObjectButtons.Add(
                new GUIMyIcon(cloneRect, m_conf.DuplicateButtonIcon)
            );
        }
        else
        {
            Debug.LogError("LE_GUIWindowRight: AddObjectTabButtons: DuplicateButtonIcon is not set in LE_Config!");
        }

		// add delete button
		Rect deleteRect = new Rect(buttonRect);
		// The delete button is a square at the right end of the row.
		deleteRect.xMin = deleteRect.xMax - m_conf.ButtonHeight;
		m_selectedObjectButtons.Add(new GUIMyButton(deleteRect, string.Empty, delegate()
        {
			// Object editing is switched off while the confirmation popup is open, and the earlier
			// mode is restored whichever answer is chosen.
			LE_EObjectEditMode editModeBackup = m_GUI3dObject.ObjectEditMode;
            m_GUI3dObject.ObjectEditMode = LE_EObjectEditMode.NO_EDIT; // disable editing when delete popup
			LE_GUIWindowPopupSimple popup = new LE_GUIWindowPopupSimple(
                null,
				m_conf,
				m_conf.PopupRectConfirm,
				"Delete Object",
				new GUIMyText(m_conf.PopupRectConfirm, "Do you really want to delete this object?", m_conf.PopupTextStyle),
				new string[2]{"Yes", "No"});
			popup.AddOnButtonFunction("Yes", delegate()
			{
				m_GUI3dObject.Delete();
				m_GUI3dObject.ObjectEditMode = editModeBackup;
			}
			);
			popup.AddOnButtonFunction("No", delegate()
			{
				m_GUI3dObject.ObjectEditMode = editModeBackup;
            }
			);
			SetPopup(popup);
		}));

		if (m_conf.DeleteButtonIcon != null)
		{
			m_selectedObjectButtons.Add(
				new GUIMyIcon(deleteRect, m_conf.DeleteButtonIcon)
				);
		}
		else
		{
			Debug.LogError("LE_GUIWindowRight: AddObjectTabButtons: DeleteButtonIcon is not set in LE_Config!");
		}
	}

	/// <summary>
	/// Builds a small color box left of the panel, at the bottom. Clicking it toggles a slider
	/// panel above it with red, green and blue sliders. Each slider replaces one channel of the
	/// selected object's color, and UpdateObjectTab pushes the object's color back into the sliders
	/// and the swatch every frame.
	/// </summary>
	private void AddObjectTabProperties(GUIMyContainer p_container, Rect p_tabRect)
	{
		p_container.Add(m_colorProperty);

		// color property management
		Rect colorPropertyGUIRectCollapsed = new Rect(p_tabRect);
		// The collapsed widget is a ButtonWidth-wide strip just left of the tab area, reaching
		// ButtonHeight + 2 × Padding up from the tab bottom.
		colorPropertyGUIRectCollapsed.xMin = colorPropertyGUIRectCollapsed.xMin - m_conf.ButtonWidth;
		colorPropertyGUIRectCollapsed.xMax = colorPropertyGUIRectCollapsed.xMin + m_conf.ButtonWidth;
		colorPropertyGUIRectCollapsed.yMin = colorPropertyGUIRectCollapsed.yMax - m_conf.ButtonHeight - 2 * m_conf.Padding;

		m_colorPropertyGUIRect = colorPropertyGUIRectCollapsed;
		m_colorProperty.Add(new GUIMyBox(m_colorPropertyGUIRect, string.Empty));
		
		Rect colorPropertyRect = new Rect(m_colorPropertyGUIRect);
		colorPropertyRect.xMin += m_conf.Padding;
		string colorPropertyName = "Color: ";
		m_colorProperty.Add(new GUIMyText(colorPropertyRect, colorPropertyName, m_conf.MenuGroupNameStyle));
		// The label's rendered height, used to start the swatch just below the text.
		float colorPropertyNameOffset = m_skin.GetStyle(m_conf.MenuGroupNameStyle).CalcHeight(new GUIContent(colorPropertyName), colorPropertyRect.width);

		Rect colorPropertyColorBoxRect = new Rect(colorPropertyRect);
		colorPropertyColorBoxRect.xMax -= m_conf.Padding;
		colorPropertyColorBoxRect.yMin += colorPropertyNameOffset;
		colorPropertyColorBoxRect.yMax -= m_conf.Padding;

		m_colorProperty.Add(new GUIMyBox(colorPropertyColorBoxRect, string.Empty, m_conf.InnerBoxStyle));
		m_colorPropertyColorBox = new GUIMyBox(colorPropertyColorBoxRect, string.Empty, m_conf.ColorBoxStyle);
		m_colorProperty.Add(m_colorPropertyColorBox);

		GUIMyContainerAdvanced colorPropertySliderContainer = new GUIMyContainerAdvanced();
		// The slider panel stays hidden until the toggle button is clicked.
		colorPropertySliderContainer.isDrawn = false;
		m_colorProperty.Add(colorPropertySliderContainer);

		Rect colorPropertySliderGUIRect = new Rect(m_colorPropertyGUIRect);
		// The panel sits above the collapsed box and is twice its width. Example: a 100×40 box
		// with ButtonHeight 30 gives a 200 wide, 100 high panel whose bottom is 60 above the box's
		// top.
		colorPropertySliderGUIRect.y -= colorPropertySliderGUIRect.height + 2 * m_conf.ButtonHeight;
		colorPropertySliderGUIRect.height += 2 * m_conf.ButtonHeight;
		colorPropertySliderGUIRect.xMin -= colorPropertySliderGUIRect.width;
		colorPropertySliderContainer.Add(new GUIMyBox(colorPropertySliderGUIRect, string.Empty));

		Rect colorPropertyGUIRectOpen = new Rect(colorPropertySliderGUIRect);
		// The open rect runs from the slider panel's top down to the collapsed box's bottom,
		// covering both for IsOverGUI.
		colorPropertyGUIRectOpen.yMax = m_colorPropertyGUIRect.yMax;

		// Label width is measured from the text "Green" plus Padding, and all three labels use it.
		float colorPropertyTextLabelWidth = m_skin.GetStyle(m_conf.MenuGroupNameStyle).CalcSize(new GUIContent("Green")).x + m_conf.Padding;
		Rect colorPropertySliderSliderGUIRect = new Rect(colorPropertySliderGUIRect);
		colorPropertySliderSliderGUIRect.yMin += m_conf.Padding;
		colorPropertySliderSliderGUIRect.xMin += colorPropertyTextLabelWidth + m_conf.Padding;
		colorPropertySliderSliderGUIRect.xMax -= m_conf.Padding;
		colorPropertySliderSliderGUIRect.height = m_conf.ButtonHeight;
		Rect colorPropertySliderTextGUIRect = new Rect(colorPropertySliderSliderGUIRect);
		// The label rect is the strip directly left of the slider.
		colorPropertySliderTextGUIRect.xMax = colorPropertySliderTextGUIRect.xMin;
		colorPropertySliderTextGUIRect.xMin -= colorPropertyTextLabelWidth;

		m_colorPropertySliderRed = new GUIMySlider(colorPropertySliderSliderGUIRect, string.Empty, delegate(float p_nextValue)
		{
			if (m_GUI3dObject.SelectedObject != null && m_GUI3dObject.SelectedObject.IsWithColorProperty)
			{
				// Color is a struct, so the channel is changed on a copy and the copy is assigned
				// back to the object.
				Color nextColor = m_GUI3dObject.SelectedObject.ColorProperty;
				nextColor.r = p_nextValue;
				m_GUI3dObject.SelectedObject.ColorProperty = nextColor;
			}
		}, 1.0f);
		colorPropertySliderContainer.Add(new GUIMyText(colorPropertySliderTextGUIRect, "Red", m_conf.MenuGroupNameStyle));

		// Each next slider and label moves down by one slider height.
		colorPropertySliderSliderGUIRect.y += colorPropertySliderSliderGUIRect.height;
		colorPropertySliderTextGUIRect.y += colorPropertySliderTextGUIRect.height;
		m_colorPropertySliderGreen = new GUIMySlider(colorPropertySliderSliderGUIRect, string.Empty, delegate(float p_nextValue)
		{
			if (m_GUI3dObject.SelectedObject != null && m_GUI3dObject.SelectedObject.IsWithColorProperty)
			{
				Color nextColor = m_GUI3dObject.SelectedObject.ColorProperty;
				nextColor.g = p_nextValue;
				m_GUI3dObject.SelectedObject.ColorProperty = nextColor;
			}
		}, 1.0f);
		colorPropertySliderContainer.Add(new GUIMyText(colorPropertySliderTextGUIRect, "Green", m_conf.MenuGroupNameStyle));

		colorPropertySliderSliderGUIRect.y += colorPropertySliderSliderGUIRect.height;
		colorPropertySliderTextGUIRect.y += colorPropertySliderTextGUIRect.height;
		m_colorPropertySliderBlue = new GUIMySlider(colorPropertySliderSliderGUIRect, string.Empty, delegate(float p_nextValue)
		{
			if (m_GUI3dObject.SelectedObject != null && m_GUI3dObject.SelectedObject.IsWithColorProperty)
			{
				Color nextColor = m_GUI3dObject.SelectedObject.ColorProperty;
				nextColor.b = p_nextValue;
				m_GUI3dObject.SelectedObject.ColorProperty = nextColor;
			}
		}, 1.0f);
		colorPropertySliderContainer.Add(new GUIMyText(colorPropertySliderTextGUIRect, "Blue", m_conf.MenuGroupNameStyle));

		colorPropertySliderContainer.Add(m_colorPropertySliderRed);
		colorPropertySliderContainer.Add(m_colorPropertySliderGreen);
		colorPropertySliderContainer.Add(m_colorPropertySliderBlue);

		// An invisible button over the collapsed box toggles the panel and swaps
		// m_colorPropertyGUIRect between the open and collapsed rects.
		m_colorProperty.Add(new GUIMyButton(m_colorPropertyGUIRect, string.Empty, delegate()
		{
			colorPropertySliderContainer.isDrawn = colorPropertySliderContainer.isDrawn ? false : true;

			if (colorPropertySliderContainer.isDrawn)
			{
				m_colorPropertyGUIRect = colorPropertyGUIRectOpen;
			}
			else
			{
				m_colorPropertyGUIRect = colorPropertyGUIRectCollapsed;
			}
		}, true, m_conf.InvisibleStyle));

	}

    /// <summary>
    /// Runs every frame. Without a selection, the selection buttons are disabled and tinted gray.
    /// The duplicate button also requires IsObjectPlaceable to accept the selection. The color
    /// widget shows only for objects with a color property, and then its swatch and sliders are set
    /// from the object's color.
    /// </summary>
    private void UpdateObjectTab()
    {

		m_selectedObjectButtons.isActive =
			m_GUI3dObject.SelectedObject != null;
		m_selectedObjectButtons.color =
            m_selectedObjectButtons.isActive ? Color.white : Color.gray;

        // The && stops before IsObjectPlaceable when nothing is selected, so it is never called
        // with a null object.
        m_createObjectButtons.isActive = 
            m_selectedObjectButtons.isActive &&
            m_GUI3dObject.IsObjectPlaceable(m_GUI3dObject.SelectedObject, m_GUI3dObject.SelectedObject.name);
        m_createObjectButtons.color = 
            m_createObjectButtons.isActive ? Color.white : Color.gray;

		m_colorProperty.isDrawn = m_GUI3dObject.SelectedObject != null && m_GUI3dObject.SelectedObject.IsWithColorProperty;
		if (m_colorProperty.isDrawn)
		{
			Color color = m_GUI3dObject.SelectedObject.ColorProperty;
			m_colorPropertyColorBox.color = color;
			m_colorPropertySliderRed.currentValue = color.r;
			m_colorPropertySliderGreen.currentValue = color.g;
			m_colorPropertySliderBlue.currentValue = color.b;
		}
    }

    /// <summary>
    /// Every tab starts with a background box covering m_tabRect, so m_tabRect must be set before
    /// this is called.
    /// </summary>
    private GUIMyContainer GetNewTab()
    {
        GUIMyContainer tab = new GUIMyContainer();
		tab.Add(new GUIMyBox(m_tabRect, string.Empty));
        return tab;
    }

    #endregion // Rebuild

    #region Terrain Elements Management

    /// <summary>
    /// The slider value is squared into the brush size, and the slider starts at the square root of
    /// the current size, so the two stay consistent. Example: slider 0.5 gives size 0.25; slider
    /// 0.03 gives 0.0009, which is raised to the 0.002 minimum.
    /// </summary>
    private void AddBrushSizeSlider(GUIMyContainer p_container, Rect p_tabRect)
    {
        Rect sliderRect = new Rect(p_tabRect);
        sliderRect.height = m_conf.ButtonHeight;
        sliderRect.y = sliderRect.y + m_conf.MenuGroupNameStyleHeight;
        AddSlider(p_container, sliderRect, "Size", delegate(float p_newValue)
        {
            p_newValue = p_newValue * p_newValue;
            p_newValue = Mathf.Max(0.002f, p_newValue);
            m_GUI3dTerrain.Size = p_newValue;

            // mouse cursor correction
            m_GUI3dTerrain.SetCursorPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        }, Mathf.Sqrt(m_GUI3dTerrain.Size));
    }

    /// <summary>
    /// The slider shows the absolute amount, and the sign comes from m_isHeightRaise. Example:
    /// slider 0.4 while lowering sets Amount to -0.4. Values below 0.002 are raised to 0.002.
    /// </summary>
    private void AddBrushAmountSlider(GUIMyContainer p_container, Rect p_tabRect)
    {
        Rect sliderRect = new Rect(p_tabRect);
        sliderRect.height = m_conf.ButtonHeight;
        sliderRect.y = sliderRect.y + m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight;
        AddSlider(p_container, sliderRect, "Amount", delegate(float p_newValue)
        {
            p_newValue = Mathf.Max(0.002f, p_newValue);
            m_GUI3dTerrain.Amount = (m_isHeightRaise ? 1 : -1) * p_newValue;
        }, Mathf.Abs(m_GUI3dTerrain.Amount));
    }

    private void AddBrushTargetValueSlider(GUIMyContainer p_container, Rect p_tabRect)
    {
        Rect sliderRect = new Rect(p_tabRect);
        sliderRect.height = m_conf.ButtonHeight;
        sliderRect.y = sliderRect.y + m_conf.MenuGroupNameStyleHeight + 2 * m_conf.ButtonHeight;
        // The "\n" splits the label over two lines.
        AddSlider(p_container, sliderRect, "Target\nValue", delegate(float p_newValue)
        {
            m_GUI3dTerrain.TargetRelativeValue = p_newValue;
        }, m_GUI3dTerrain.TargetRelativeValue);
    }

    /// <summary>
    /// Two mutually exclusive check buttons that set the raise or lower direction and flip the sign
    /// of the current Amount to match.
    /// </summary>
    private void AddBrushRaiseLowerChecks(GUIMyContainer p_container, Rect p_tabRect)
    {
        Rect checkRect = new Rect(p_tabRect);
        checkRect.height = m_conf.ButtonHeight;
        checkRect.width = m_conf.ButtonHeight * 2;
        // Shares its row with the target value slider. That slider is added only to tabs 1 and 3,
        // and these checks only to tab 0, so they never overlap.
        checkRect.y = checkRect.y + m_conf.MenuGroupNameStyleHeight + 2 * m_conf.ButtonHeight;

        GUIMyRadioButtonContainer radioButtonContainer = new GUIMyRadioButtonContainer();

        radioButtonContainer.Add(
            new GUIMyCheckButton(checkRect, "Raise", delegate()
        {
            m_isHeightRaise = true;
            m_GUI3dTerrain.Amount = Mathf.Abs(m_GUI3dTerrain.Amount);
        }, m_isHeightRaise));
        checkRect.x = checkRect.x + checkRect.width;
        radioButtonContainer.Add(
            new GUIMyCheckButton(checkRect, "Lower", delegate()
        {
            m_isHeightRaise = false;
            m_GUI3dTerrain.Amount = -Mathf.Abs(m_GUI3dTerrain.Amount);
        }, m_isHeightRaise == false));
        p_container.Add(radioButtonContainer);
    }

    private void AddBrushSelection(GUIMyContainer p_container, Rect p_tabRect, int p_elementCount)
    {
        // Selecting a brush makes its texture the brush alpha mask, and the chosen index is
        // remembered, so a rebuilt tab highlights the same brush.
        AddIconSelection(p_container, p_tabRect, p_elementCount, m_brushes, delegate(int p_index)
        {
            m_selectedBrushIndex = p_index;
            m_GUI3dTerrain.BrushAlphaTexture = m_brushes[m_selectedBrushIndex];

            // mouse cursor correction
            m_GUI3dTerrain.SetCursorPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        }, m_selectedBrushIndex);
    }

    /// <summary>
    /// Adds the "Is directed" toggle and an angle slider. The slider sits in its own container,
    /// which is active only while directed smoothing is on.
    /// </summary>
    private void AddDirectedSmoothElements(GUIMyContainer p_container, Rect p_tabRect)
    {
        GUIMyContainerAdvanced directedElementsContainer = new GUIMyContainerAdvanced();
        directedElementsContainer.isActive = m_GUI3dTerrain.IsDirectedSmooth;
        p_container.Add(directedElementsContainer);

        Rect buttonRect = new Rect(p_tabRect);
        buttonRect.height = m_conf.ButtonHeight;
        buttonRect.width = m_conf.ButtonHeight * 3;
        buttonRect.y = buttonRect.y + m_conf.MenuGroupNameStyleHeight + 5 * m_conf.ButtonHeight;
        p_container.Add(
            new GUIMyCheckButton(buttonRect, "Is directed", delegate()
        {
            m_GUI3dTerrain.IsDirectedSmooth = !m_GUI3dTerrain.IsDirectedSmooth;
            directedElementsContainer.isActive = m_GUI3dTerrain.IsDirectedSmooth;

            // mouse cursor correction
            m_GUI3dTerrain.SetCursorPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        }, m_GUI3dTerrain.IsDirectedSmooth));

        Rect angleSliderRect = new Rect(p_tabRect);
        angleSliderRect.height = m_conf.ButtonHeight;
        angleSliderRect.y = buttonRect.yMax + m_conf.Padding;
        AddSlider(directedElementsContainer, angleSliderRect, "Angle", delegate(float p_newValue)
        {
            // The slider value is scaled to degrees: 0.25 gives 90. The start value is the current
            // angle divided by 360.
            m_GUI3dTerrain.DirectedSmoothAngle = p_newValue * 360;

            // mouse cursor correction
            m_GUI3dTerrain.SetCursorPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        }, m_GUI3dTerrain.DirectedSmoothAngle / 360);
    }

    /// <summary>
    /// Builds the texture paint row from the terrain's splat textures. While more textures may be
    /// added, the last icon is the add-new icon, and clicking it opens a popup listing every
    /// texture of m_textures the terrain does not use yet. Picking one appends it as a new splat
    /// prototype and flags a rebuild.
    /// </summary>
    private void AddTextureSelection(GUIMyContainer p_container, Rect p_tabRect, int p_elementCount)
    {
        SplatPrototype[] splatTextures = m_GUI3dTerrain.TerrainManager.TerrainData.splatPrototypes;
        // No more textures can be added once the terrain uses as many as m_textures holds or as
        // the config's maximum. Example: 2 splat textures, 5 textures and a maximum of 4 leave
        // room for one more.
        bool isAllTexturesUsed = (splatTextures.Length >= m_textures.Length) || (splatTextures.Length >= m_conf.MaxTerrainTexturesCount);
        m_usedTextures = new Texture2D[splatTextures.Length + (isAllTexturesUsed ? 0 : 1)];
        for(int i = 0; i < splatTextures.Length; i++)
        {
            m_usedTextures[i] = m_GUI3dTerrain.TerrainManager.TerrainData.splatPrototypes[i].texture;
        }
        if(!isAllTexturesUsed)
        {
            m_usedTextures[m_usedTextures.Length - 1] = m_conf.AddNewIcon;
        }

        // Selects the last real texture. In the example above, m_usedTextures has length 3 and
        // index 1 is selected. With no splat textures, index 0 is selected, which is then the
        // add-new icon.
        m_selectedTextureIndex = isAllTexturesUsed ? (m_usedTextures.Length - 1) : Mathf.Max(0, m_usedTextures.Length - 2);
        m_GUI3dTerrain.SelectedSplatPrototype = m_selectedTextureIndex;
        AddIconSelection(p_container, p_tabRect, p_elementCount, m_usedTextures, delegate(int p_index)
        {
            // The last index is the add-new icon only while not all textures are used.
            if(!isAllTexturesUsed && m_usedTextures.Length == p_index + 1)
            {
                // determine non used textures
                SplatPrototype[] splatTexturesOld = m_GUI3dTerrain.TerrainManager.TerrainData.splatPrototypes;
                System.Collections.Generic.List<Texture2D> unusedTextures = new System.Collections.Generic.List<Texture2D>();
                // A texture counts as used when a splat prototype holds the same Texture2D
                // reference.
                for(int i = 0; i < m_textures.Length; i++)
                {
                    bool isUsed = false;
                    for(int j = 0; j < splatTexturesOld.Length; j++)
                    {
                        if(splatTexturesOld[j].texture == m_textures[i])
                        {
                            isUsed = true;
                            break;
                        }
                    }
                    if(!isUsed)
                    {
                        unusedTextures.Add(m_textures[i]);
                    }
                }
                Texture2D[] selectableTextures = unusedTextures.ToArray();

                // display popup
                Vector2 popupAnchor;
                popupAnchor = new Vector2();
                popupAnchor.x = p_tabRect.xMin - m_conf.Padding;
                // The anchor is Padding left of the panel, at the height where this texture row
                // begins; it uses the same offset formula as AddIconSelection.
                popupAnchor.y = p_tabRect.yMin + m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight * p_elementCount + m_conf.Padding;
                LE_GUIWindowPopupAddTerrainTexture popup = new LE_GUIWindowPopupAddTerrainTexture(
                    m_sound, 
                    m_conf, 
                    popupAnchor,
                    selectableTextures, 
                    delegate(int p_selectedTextureIndex)
                    {
                        // add selected texture
                        SplatPrototype[] newSplatTextures = new SplatPrototype[splatTexturesOld.Length + 1];
                        System.Array.Copy(splatTexturesOld, newSplatTextures, splatTexturesOld.Length);

                        // search for texture
                        int textureIndex = GetTextureIndex(selectableTextures[p_selectedTextureIndex]);

                        // apply texture
                        newSplatTextures[newSplatTextures.Length - 1] = new SplatPrototype();
                        newSplatTextures[newSplatTextures.Length - 1].texture = m_textures[textureIndex];
                        newSplatTextures[newSplatTextures.Length - 1].tileSize = m_textureSizes[textureIndex];
                        newSplatTextures[newSplatTextures.Length - 1].tileOffset = m_textureOffsets[textureIndex];
                        // The terrain data receives the new, one-longer array as a whole.
                        m_GUI3dTerrain.TerrainManager.TerrainData.splatPrototypes = newSplatTextures;

                        // schedule terrain tab update
                        m_doRebuildTerrainTab = true;

                        LE_EventInterface.LevelDataChanged(this);
                    });
                SetPopup(popup);
            }
            else
            {
                m_selectedTextureIndex = p_index;
                m_GUI3dTerrain.SelectedSplatPrototype = m_selectedTextureIndex;
            }
        }, m_selectedTextureIndex);
    }

    /// <summary>
    /// Compares by reference and returns the first match, or -1 when the texture is not in
    /// m_textures.
    /// </summary>
    private int GetTextureIndex(Texture2D p_texture)
    {
        for (int i = 0; i < m_textures.Length; i++)
        {
            if (p_texture == m_textures[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Adds three stacked number fields for width, length and height. Each writes to the pending
    /// terrain while there is one, otherwise to the live terrain data. Returns the bottom of the
    /// height field, so the next element can be placed under it.
    /// </summary>
    private float AddTerrainSettings(GUIMyContainer p_container, Rect p_tabRect)
    {
        int widthInitial;
        if (m_terrainDataToCreate != null)
        {
            widthInitial = m_conf.InitialTerrainWidth;
        }
        else
        {
            widthInitial = (int)m_GUI3dTerrain.TerrainManager.TerrainData.size.x;
        }
        AddNumberInputField(p_container, p_tabRect, "Terrain Width", widthInitial.ToString(), 0,
        delegate(GUIMyInputBox p_inputBox)
        {
            // Values below 32 are raised to 32, so typing "10" gives a width of 32.
            int width = Mathf.Max(32, int.Parse(p_inputBox.mInputText)); // terrain input
            if (m_terrainDataToCreate != null)
            {
                m_terrainDataToCreate.size = new Vector3(width, m_terrainDataToCreate.size.y, m_terrainDataToCreate.size.z);
            }
            else
            {
                m_GUI3dTerrain.TerrainManager.TerrainData.size = new Vector3(width, m_GUI3dTerrain.TerrainManager.TerrainData.size.y, m_GUI3dTerrain.TerrainManager.TerrainData.size.z);
            }
        });

        int lengthInitial;
        if (m_terrainDataToCreate != null)
        {
            lengthInitial = m_conf.InitialTerrainLength;
        }
        else
        {
            lengthInitial = (int)m_GUI3dTerrain.TerrainManager.TerrainData.size.z;
        }
        AddNumberInputField(p_container, p_tabRect, "Terrain Length", lengthInitial.ToString(), 1,
        delegate(GUIMyInputBox p_inputBox)
        {
            int length = Mathf.Max(32, int.Parse(p_inputBox.mInputText)); // terrain input
            if (m_terrainDataToCreate != null)
            {
                m_terrainDataToCreate.size = new Vector3(m_terrainDataToCreate.size.x, m_terrainDataToCreate.size.y, length);
            }
            else
            {
                m_GUI3dTerrain.TerrainManager.TerrainData.size = new Vector3(m_GUI3dTerrain.TerrainManager.TerrainData.size.x, m_GUI3dTerrain.TerrainManager.TerrainData.size.y, length);
            }
        });

        int heightInitial;
        if (m_terrainDataToCreate != null)
        {
            heightInitial = m_conf.InitialTerrainHeight;
        }
        else
        {
            heightInitial = (int)m_GUI3dTerrain.TerrainManager.TerrainData.size.y;
        }
        return AddNumberInputField(p_container, p_tabRect, "Terrain Height", heightInitial.ToString(), 2,
        delegate(GUIMyInputBox p_inputBox)
        {
            int height = Mathf.Max(32, int.Parse(p_inputBox.mInputText)); // terrain input
            if (m_terrainDataToCreate != null)
            {
                m_terrainDataToCreate.size = new Vector3(m_terrainDataToCreate.size.x, height, m_terrainDataToCreate.size.z);
            }
            else
            {
                m_GUI3dTerrain.TerrainManager.TerrainData.size = new Vector3(m_GUI3dTerrain.TerrainManager.TerrainData.size.x, height, m_GUI3dTerrain.TerrainManager.TerrainData.size.z);
            }
        });
    }

    /// <summary>
    /// The size is read before and written back after the resolution change, so the terrain ends
    /// with the size it had before.
    /// </summary>
    private void SetTerrainResolution(TerrainData p_data, int p_resolution)
    {
        if (p_data.heightmapResolution != p_resolution)
        {
            Vector3 newSize = p_data.size;
            p_data.heightmapResolution = p_resolution;
            p_data.size = newSize;
        }
    }

    /// <summary>
    /// Picks heightmap and alphamap resolutions from the larger of width and length. It applies the
    /// base texture as the only splat prototype, creates the terrain, and wraps its data in a new
    /// terrain manager. TerrainHeightmapResolutions and TerrainAlphamapResolutions need at least as
    /// many entries as their size arrays.
    /// </summary>
    private void CreateTerrain()
    {
        Vector3 newSize = m_terrainDataToCreate.size;

        // set heightmap resolution by desired size
        float maxSize = Mathf.Max(newSize.x, newSize.z);
        int terrainHeightmapResolution = m_conf.TerrainHeightmapResolutions[0];
        // Resolution i is chosen while the size reaches threshold i-1. Example: thresholds {256,
        // 512, 1024}, resolutions {129, 257, 513} and a maximum side of 300 give 257, since 300 ≥
        // 256 but 300 < 512.
        for (int i = 1; i < m_conf.TerrainHeightmapResolutionSizes.Length; i++)
        {
            if (maxSize >= m_conf.TerrainHeightmapResolutionSizes[i - 1])
            {
                terrainHeightmapResolution = m_conf.TerrainHeightmapResolutions[i];
            }
            else
            {
                break;
            }
        }
        m_terrainDataToCreate.heightmapResolution = terrainHeightmapResolution;

        // set alphamap resolution by desired size
        int terrainAlphamapResolution = m_conf.TerrainAlphamapResolutions[0];
        for (int i = 1; i < m_conf.TerrainAlphamapResolutionSizes.Length; i++)
        {
            if (maxSize >= m_conf.TerrainAlphamapResolutionSizes[i - 1])
            {
                terrainAlphamapResolution = m_conf.TerrainAlphamapResolutions[i];
            }
            else
            {
                break;
            }
        }
        m_terrainDataToCreate.alphamapResolution = terrainAlphamapResolution;

        // Size is assigned again after the resolutions were set, so the terrain keeps the size
        // entered by the user.
        m_terrainDataToCreate.size = newSize;

        // set default splat prototype
        SplatPrototype[] splatPrototypes = new SplatPrototype[1] { new SplatPrototype() };
        // The base texture chosen in the creation tab, or index 0 when that row is not shown.
        splatPrototypes[0].texture = m_textures[m_selectedTextureIndex];
        splatPrototypes[0].tileSize = m_textureSizes[m_selectedTextureIndex];
        splatPrototypes[0].tileOffset = m_textureOffsets[m_selectedTextureIndex];
        m_terrainDataToCreate.splatPrototypes = splatPrototypes;
        // Detail resolution 1024 with 8 per patch, the two arguments of SetDetailResolution.
        m_terrainDataToCreate.SetDetailResolution(1024, 8);
        GameObject newTerrain = LE_TerrainManager.CreateTerrain(m_terrainDataToCreate);
        // The manager wraps the data of the newly created Terrain component.
        m_GUI3dTerrain.TerrainManager = new LE_TerrainManager(newTerrain.GetComponent<Terrain>().terrainData);

        LE_EventInterface.LevelDataChanged(this);
    }
    #endregion // Terrain Elements Management

    #region Updates

    public override bool IsOverGUI(Vector3 p_position)
    {
        // The color widget sits outside m_GUIRect, left of the panel, so it is checked separately
        // and only while drawn.
        return base.IsOverGUI(p_position) || m_GUIRect.Contains(p_position) || (m_colorProperty.isDrawn && m_colorPropertyGUIRect.Contains(p_position));
    }

    public override void Update()
    {
        // Terrain work runs before the object tab refresh, after the base update.
        base.Update();
        UpdateTerrainTab();
        UpdateObjectTab();
    }

    /// <summary>
    /// Creation runs before the rebuild, so the rebuild already sees the new terrain manager and
    /// shows the tools instead of the creation form.
    /// </summary>
    private void UpdateTerrainTab()
    {
        // terrain tab update handling
        if (m_doCreateTerrain && m_terrainDataToCreate != null)
        {
            m_doCreateTerrain = false;
            CreateTerrain();
            // With the pending data gone, terrain settings fields built later edit the live
            // terrain.
            m_terrainDataToCreate = null;
        }
        if (m_doRebuildTerrainTab)
        {
            m_doRebuildTerrainTab = false;
            m_terrainTab.Clear();
            // Clear also removed the tab background that GetNewTab added, so it is added again
            // first.
            m_terrainTab.Add(new GUIMyBox(m_tabRect, string.Empty));
            if (m_GUI3dTerrain.TerrainManager == null)
            {
                RebuildTerrainTabCreation();
            }
            else
            {
                RebuildTerrainTabTools();
            }
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        if (m_levelIcon != null)
        {
            // The icon texture is destroyed explicitly, as it is not owned by any scene object.
            GameObject.Destroy(m_levelIcon.texture);
        }
    }

    #endregion // Updates

    #region Helpers

    /// <summary>
    /// Maps the main tab to an edit mode: terrain for tab 0, object for tab 1, none for the others.
    /// The terrain cursor is hidden when entering terrain or object mode. Leaving object mode
    /// unlocks the object and clears the selection.
    /// </summary>
    private void OnTabBoxChanged(object p_sender, System.EventArgs p_args)
    {
        switch (m_tabBox.mSelectedTab)
        {
            case (int)LE_EGUIWindowRightTabs.TERRAIN:
                m_editMode = LE_EEditMode.TERRAIN;
                break;
            case (int)LE_EGUIWindowRightTabs.OBJECTS:
                m_editMode = LE_EEditMode.OBJECT;
                break;
            default:
                m_editMode = LE_EEditMode.NONE;
                break;
        }
        if (m_editMode != LE_EEditMode.NONE)
        {
            m_GUI3dTerrain.HideCursor();
        }
        if (m_editMode != LE_EEditMode.OBJECT)
        {
            UnlockObject();
            m_GUI3dObject.RemoveSelection();
        }

    }

    /// <summary>
    /// Fills the terrain tab for the case without a terrain: headline, size fields, an optional
    /// base texture row, and the Create Terrain button under whichever of them ends lowest.
    /// </summary>
    private void RebuildTerrainTabCreation()
    {
        Rect tabRect = new Rect(m_tabRect);
        tabRect.xMin += m_conf.Padding;
        tabRect.xMax -= m_conf.Padding;
        tabRect.yMin += m_conf.Padding;

        AddHeadlineLabel(m_terrainTab, tabRect, "Terrain Settings");

        float terrainSettingsBottom = AddTerrainSettings(m_terrainTab, tabRect);

        // texture selection
        m_selectedTextureIndex = 0;
        if (m_allowBaseTerrainTexSelection)
        {
            // The row starts 3.225 button rows below the headline, just below the three size
            // fields, which end after 3 rows plus Padding. With ButtonHeight 30 that leaves a 6.75
            // px gap.
            terrainSettingsBottom = AddIconSelection(m_terrainTab, tabRect, 3.225f, m_textures, delegate(int p_index)
            {
                m_selectedTextureIndex = p_index;
            });
        }

        // create terrain button
        Rect buttonRect = new Rect(tabRect);
        buttonRect.yMin = terrainSettingsBottom + m_conf.Padding;
        buttonRect.height = m_conf.ButtonHeight;
        m_terrainTab.Add(new GUIMyButton(buttonRect, "Create Terrain", delegate()
        {
            // Both flags are set. On the next Update the terrain is created first and then the tab
            // is rebuilt with the tools.
            m_doCreateTerrain = true;
            m_doRebuildTerrainTab = true;
        }));
    }

    /// <summary>
    /// Builds the four brush tabs, whose headlines name them: 0 raise/lower, 1 paint height, 2
    /// smooth, 3 paint textures. Shared controls are added as the same container instance to
    /// several tabs, so the size, amount and brush settings stay identical across tabs. The tab
    /// index is cast to LE_ETerrainEditMode in both directions, so the order must follow that enum.
    /// </summary>
    private void RebuildTerrainTabTools()
    {
        Rect tabRect = new Rect(m_tabRect);
        tabRect.xMin = tabRect.xMin + m_conf.Padding;
        tabRect.xMax = tabRect.xMax - m_conf.Padding;
        tabRect.yMin = tabRect.yMin + m_conf.Padding;

        Rect innerTabRect = new Rect(tabRect);
        innerTabRect.yMin = innerTabRect.yMin + m_conf.ButtonHeight;

        // inner tab box
        string[] editModeNames = new string[4] { "", "", "", "" };
        GUIMyContainer[] editModeContainers = new GUIMyContainer[editModeNames.Length];
        for (int i = 0; i < editModeContainers.Length; i++)
        {
            editModeContainers[i] = new GUIMyContainer();
        }

        GUIMyContainer commonSliders = new GUIMyContainer();
        AddBrushSizeSlider(commonSliders, innerTabRect);
        for (int i = 0; i < editModeContainers.Length; i++)
        {
            editModeContainers[i].Add(commonSliders);
        }
        GUIMyContainer heightSliders = new GUIMyContainer();
        AddBrushAmountSlider(heightSliders, innerTabRect);
        for (int i = 0; i < editModeContainers.Length; i++)
        {
            editModeContainers[i].Add(heightSliders);
        }
        GUIMyContainer valuePaintSliders = new GUIMyContainer();
        AddBrushTargetValueSlider(valuePaintSliders, innerTabRect);
        // The target value slider appears only in the paint height and paint texture tabs.
        editModeContainers[1].Add(valuePaintSliders);
        editModeContainers[3].Add(valuePaintSliders);
        GUIMyContainer commonTabElements = new GUIMyContainer();
        AddBrushSelection(commonTabElements, innerTabRect, 3);
        for (int i = 0; i < editModeContainers.Length; i++)
        {
            editModeContainers[i].Add(commonTabElements);
        }
        AddDirectedSmoothElements(editModeContainers[2], innerTabRect);

        AddBrushRaiseLowerChecks(editModeContainers[0], innerTabRect);
        // The brush row starts after 3 rows and the texture row after 5, leaving room for the
        // brush row above it.
        AddTextureSelection(editModeContainers[3], innerTabRect, 5);

        AddHeadlineLabel(editModeContainers[0], innerTabRect, "Raise/Lower Height");
        AddHeadlineLabel(editModeContainers[1], innerTabRect, "Paint Height");
        AddHeadlineLabel(editModeContainers[2], innerTabRect, "Smooth Height");
        AddHeadlineLabel(editModeContainers[3], innerTabRect, "Paint Textures");

        GUIMyTabBox editModeTabBox = new GUIMyTabBox(tabRect, m_conf.ButtonHeight, editModeNames, editModeContainers, m_conf.TabButtonSelectedColor, m_conf.TabButtonNotSelectedFactor);
        editModeTabBox.mSelectedTab = (int)m_GUI3dTerrain.EditMode;
        editModeTabBox.mOnTabChanged += delegate(object p_sender, System.EventArgs p_args)
        {
            m_GUI3dTerrain.EditMode = (LE_ETerrainEditMode)editModeTabBox.mSelectedTab;
        };

        m_terrainTab.Add(editModeTabBox);

        AddTabBoxButtonIcons(editModeTabBox, m_conf.TerrainEditTabButtonIcons);
    }

    public void SelectObject(LE_Object obj)
    {
        // After selecting, SetSelectTimeMin receives a time 0.1 seconds in the future.
        m_GUI3dObject.SelectObject(obj);
        m_GUI3dObject.SetSelectTimeMin(Time.time + 0.1f);
    }

    public LE_Object GetSelectedObj()
    {
        return m_GUI3dObject.SelectedObject;
    }

    public void LockObject(LE_Object obj)
    {
        m_GUI3dObject.LockObject(obj);
    }

    public void UnlockObject()
    {
        m_GUI3dObject.UnlockObject();
    }

    public void DeleteSelection()
    {
        // Unlike the delete button, this deletes without a confirmation popup and keeps the
        // current edit mode.
        if (m_GUI3dObject.SelectedObject != null)
        {
			LE_EObjectEditMode editModeBackup = m_GUI3dObject.ObjectEditMode;
            m_GUI3dObject.Delete();
			m_GUI3dObject.ObjectEditMode = editModeBackup;
        }
    }

    public void RemoveTerrainManager()
    {
        // Clears the manager and prepares new pending terrain data from the config, so the
        // creation form and CreateTerrain work again.
        m_GUI3dTerrain.TerrainManager = null;
        m_terrainDataToCreate = new TerrainData();
        m_terrainDataToCreate.size = new Vector3(m_conf.InitialTerrainWidth, m_conf.InitialTerrainHeight, m_conf.InitialTerrainLength);
    }

	#endregion // Helpers

    #region GUI Element Helpers

    private void AddHeadlineLabel(GUIMyContainer p_container, Rect p_tabRect, string p_headLine)
    {
        Rect labelRect = new Rect(p_tabRect);
        labelRect.height = m_conf.MenuGroupNameStyleHeight;
        // The headline is wrapped in rich text bold tags.
        p_container.Add(new GUIMyText(labelRect, "<b>" + p_headLine + "</b>", m_conf.MenuGroupNameStyle));
    }

    /// <summary>
    /// Puts a name label of RightMenuSliderNameWidth on the left and lets the slider fill the rest
    /// of the row.
    /// </summary>
    private void AddSlider(GUIMyContainer p_container, Rect p_rect, string p_name, GUIMySlider.SliderFunction p_function, float p_default)
    {
        Rect nameRect = new Rect(p_rect);
        nameRect.width = m_conf.RightMenuSliderNameWidth;
        p_container.Add(new GUIMyText(nameRect, p_name, m_conf.RightMenuSliderNameStyle));

        Rect sliderRect = new Rect(p_rect);
        sliderRect.xMin = nameRect.xMax;
        p_container.Add(new GUIMySlider(sliderRect, string.Empty, p_function, p_default));
    }

    /// <summary>
    /// Places the field p_elementCount rows below the headline and returns its bottom edge. Each
    /// edit strips every character except digits and '-'. The callback runs only when the rest
    /// parses as an int, and the text is rewritten in canonical form. Examples: "12a3" becomes 123,
    /// "007" becomes 7, and "-" or "1-2" do not parse, so no callback runs.
    /// </summary>
    private float AddNumberInputField(GUIMyContainer p_container, Rect p_tabRect, string p_name, string p_content, int p_elementCount, GUIMyInputBox.OnTextChanged p_onTextChanged)
    {
        Rect inputRect = new Rect(p_tabRect);
        inputRect.yMin += m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight * p_elementCount + m_conf.Padding;
        inputRect.height = m_conf.ButtonHeight;
        GUIMyInputBox inputBox = new GUIMyInputBox(inputRect, p_name, m_conf.MenuGroupNameStyle, delegate(GUIMyInputBox p_inputBox)
        {
            // allow numbers only
            p_inputBox.mInputText = System.Text.RegularExpressions.Regex.Replace(p_inputBox.mInputText, @"[^0-9\-]", string.Empty);
            int number;
            if (int.TryParse(p_inputBox.mInputText, out number))
            {
                p_inputBox.mInputText = number.ToString();
                if (p_onTextChanged != null)
                {
                    p_onTextChanged(p_inputBox);
                }
            }
        });
        inputBox.mInputText = p_content;
        p_container.Add(inputBox);
        return inputRect.yMax;
    }

    /// <summary>
    /// Same layout and return value as the number field, but the text is passed on unfiltered.
    /// </summary>
    private float AddStringInputField(GUIMyContainer p_container, Rect p_tabRect, string p_name, string p_content, int p_elementCount, GUIMyInputBox.OnTextChanged p_onTextChanged)
    {
        Rect inputRect = new Rect(p_tabRect);
        inputRect.yMin += m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight * p_elementCount + m_conf.Padding;
        inputRect.height = m_conf.ButtonHeight;
        GUIMyInputBox inputBox = new GUIMyInputBox(inputRect, p_name, m_conf.MenuGroupNameStyle, delegate(GUIMyInputBox p_inputBox)
        {
            if (p_onTextChanged != null)
            {
                p_onTextChanged(p_inputBox);
            }
        });
        inputBox.mInputText = p_content;
        p_container.Add(inputBox);
        return inputRect.yMax;
    }

    /// <summary>
    /// Same layout as the string field, but returns the input box itself instead of its bottom
    /// edge.
    /// </summary>
    private GUIMyInputBox AddInputField(GUIMyContainer p_container, Rect p_tabRect, string p_name, string p_content, int p_elementCount, GUIMyInputBox.OnTextChanged p_onTextChanged)
    {
        Rect inputRect = new Rect(p_tabRect);
        inputRect.yMin += m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight * p_elementCount + m_conf.Padding;
        inputRect.height = m_conf.ButtonHeight;
        GUIMyInputBox inputBox = new GUIMyInputBox(inputRect, p_name, m_conf.MenuGroupNameStyle, delegate(GUIMyInputBox p_inputBox)
        {
            if (p_onTextChanged != null)
            {
                p_onTextChanged(p_inputBox);
            }
        });
        inputBox.mInputText = p_content;
        p_container.Add(inputBox);
        return inputBox;
    }

    /// <summary>
    /// Same as AddInputField, except that the input box is constructed with false as its first
    /// argument.
    /// </summary>
    private GUIMyInputBox AddInputFieldNoCleanup(GUIMyContainer p_container, Rect p_tabRect, string p_name, string p_content, int p_elementCount, GUIMyInputBox.OnTextChanged p_onTextChanged)
    {
        Rect inputRect = new Rect(p_tabRect);
        inputRect.yMin += m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight * p_elementCount + m_conf.Padding;
        inputRect.height = m_conf.ButtonHeight;
        GUIMyInputBox inputBox = new GUIMyInputBox(false, inputRect, p_name, m_conf.MenuGroupNameStyle, delegate(GUIMyInputBox p_inputBox)
        {
            if (p_onTextChanged != null)
            {
                p_onTextChanged(p_inputBox);
            }
        });
        inputBox.mInputText = p_content;
        p_container.Add(inputBox);
        return inputBox;
    }

    /// <summary>
    /// Centers a square icon in each tab button, inset by Padding at top and bottom. Example: an
    /// 80×30 button with Padding 5 gets a 20×20 icon starting 30 px from its left edge. The icons
    /// are drawn as extra elements of the tab box.
    /// </summary>
    private void AddTabBoxButtonIcons(GUIMyTabBox p_tabBox, Texture2D[] p_icons)
    {
        for (int i = 0; i < p_icons.Length; i++)
        {
            Rect iconRect = new Rect(p_tabBox.GetTabButtonRect(i));
            iconRect.yMin += m_conf.Padding;
            iconRect.yMax -= m_conf.Padding;
            iconRect.xMin += iconRect.width * 0.5f - 0.5f * iconRect.height;
            iconRect.width = iconRect.height;
            GUIMyIcon icon = new GUIMyIcon(iconRect, p_icons[i]);
            p_tabBox.mAdditionalElements.Add(icon);
        }
    }

    /// <summary>
    /// Without a selected index, the first icon starts highlighted.
    /// </summary>
    private float AddIconSelection(GUIMyContainer p_container, Rect p_tabRect, float p_elementCount, Texture2D[] p_icons, OnIconSelected p_function)
    {
        return AddIconSelection(p_container, p_tabRect, p_elementCount, p_icons, p_function, 0);
    }

    private float AddIconSelection(GUIMyContainer p_container, Rect p_tabRect, float p_elementCount, Texture2D[] p_icons, OnIconSelected p_function, int p_selectedIconIndex)
    {
        Rect selectionRect = new Rect(p_tabRect);
        // Offsets the row p_elementCount button rows below the headline; the count may be
        // fractional.
        selectionRect.yMin += m_conf.MenuGroupNameStyleHeight + m_conf.ButtonHeight * p_elementCount + m_conf.Padding;
        return AddIconSelection(p_container, selectionRect, p_icons, p_function, p_selectedIconIndex);
    }

    private float AddIconSelection(GUIMyContainer p_container, Rect p_tabRect, Texture2D[] p_icons, OnIconSelected p_function)
    {
        return AddIconSelection(p_container, p_tabRect, p_icons, p_function, 0);
    }

    /// <summary>
    /// Builds a horizontally scrolling row of square icons. Each icon adds exactly four elements in
    /// this order: icon, selection box, button and name text. Returns the bottom of the background,
    /// so callers can stack elements below it.
    /// </summary>
    private float AddIconSelection(GUIMyContainer p_container, Rect p_tabRect, Texture2D[] p_icons, OnIconSelected p_function, int p_selectedIconIndex)
    {
        // background box
        Rect bgRect = new Rect(p_tabRect);
        // One button row plus Padding above and below, plus room for the horizontal scrollbar.
        bgRect.height = m_conf.ButtonHeight + m_conf.Padding * 2 + GetScrollbarHeight();
        p_container.Add(new GUIMyBox(bgRect, string.Empty, m_conf.InnerBoxStyle));

        // scroll view
        Rect scrollRect = new Rect(bgRect);
        scrollRect.xMin += m_conf.Padding;
        scrollRect.yMin += m_conf.Padding;
        scrollRect.xMax -= m_conf.Padding;
        scrollRect.yMax -= m_conf.Padding;
        Rect contentRect = new Rect(scrollRect);
        contentRect.height -= GetScrollbarHeight();
        // Each icon takes a square of the content height plus Padding. Example: 6 icons of height
        // 30 with Padding 5 need 210 px, and the view scrolls when that exceeds its width.
        contentRect.width = p_icons.Length * (contentRect.height + m_conf.Padding);
        GUIMyScrollView scrollView = new GUIMyScrollView(scrollRect, contentRect);
        p_container.Add(scrollView);

        // icons
        Rect iconRect = new Rect(contentRect);
        iconRect.width = iconRect.height;
        iconRect.xMin += 1;
        iconRect.xMax -= 1;
        iconRect.yMin += 1;
        iconRect.yMax -= 1;
        for (int i = 0; i < p_icons.Length; i++)
        {
            scrollView.Add(new GUIMyIcon(iconRect, p_icons[i]));
            GUIMyBox selectionBox = new GUIMyBox(iconRect, string.Empty, m_conf.SelectionBoxStyle);
            // Only the initially selected icon's box is green; the others are transparent.
            selectionBox.color = i == p_selectedIconIndex ? Color.green : Color.clear;
            scrollView.Add(selectionBox);
            int indexCopy = i;
            // The selected icon's button starts inactive. On a click, the loop walks the elements
            // in steps of four: j/4 is the icon index, j+1 its box and j+2 its button. Example:
            // with 3 icons, clicking icon 1 turns element 5 green and deactivates element 6.
            scrollView.Add(new GUIMyButton(iconRect, string.Empty, delegate()
            {
                p_function(indexCopy);
                // every icon consists of four elements: icon, selection box, button and name
                for (int j = 0; j < scrollView.Elements.Count; j += 4)
                {
                    ((GUIMyBox)scrollView.Elements.Get(j + 1)).color = j / 4 == indexCopy ? Color.green : Color.clear;
                    ((GUIMyButton)scrollView.Elements.Get(j + 2)).isActive = j / 4 != indexCopy;
                }
            }, i != p_selectedIconIndex, m_conf.InvisibleStyle));
            // Names are cut to six characters: "Rocks01" shows as "Rocks0".
            string iconName = p_icons[i].name;
            if (iconName.Length > 6)
            {
                iconName = iconName.Substring(0, 6);
            }
            scrollView.Add(new GUIMyText(iconRect, iconName, "scrollText"));
            iconRect.x += iconRect.width + m_conf.Padding;
        }
        return bgRect.yMax;
    }

    private float GetScrollbarHeight()
    {
        // The horizontal scrollbar's fixed height plus its top margin, from the skin.
        return m_skin.GetStyle("horizontalscrollbar").fixedHeight + m_skin.GetStyle("horizontalscrollbar").margin.top;
    }

    #endregion // GUI Element Helpers

	#region Inner Types

	/// <summary>
	/// Shows a leaf object map as an icon row plus a large draggable preview of the chosen prefab.
	/// On every draw it tells m_GUI3dObject which prefab and resource path a drag from the preview
	/// would place.
	/// </summary>
	private class LE_GUIObjectSelection : GUIMyElementBase
	{
		private LE_GUI3dObject m_GUI3dObject;
		private GUIMyContainer m_selection = new GUIMyContainer();
		private GUIMyDraggableIconWithText m_bigIcon;
		private LE_Object m_objectPrefab;
		private string m_objectPrefabResourcePath;

		public LE_GUIObjectSelection(
			LE_GUIWindowRight p_window,
			LE_Config p_conf,
			LE_GUI3dObject p_GUI3dObject,
			Rect p_tabRect,
			LE_ObjectMap p_objectMap)
		{
			m_GUI3dObject = p_GUI3dObject;
			Rect scrollRect = new Rect(p_tabRect);
			scrollRect.xMin = scrollRect.xMin + p_conf.Padding;
			scrollRect.xMax = scrollRect.xMax - p_conf.Padding;
			scrollRect.yMin = scrollRect.yMin + p_conf.Padding;

			System.Collections.Generic.List<Texture2D> icons = new System.Collections.Generic.List<Texture2D>();
			// The object map index of each icon, as prefabs without an icon are skipped.
			System.Collections.Generic.List<int> prefabIndices = new System.Collections.Generic.List<int>();
			for (int i = 0; i < p_objectMap.ObjectPrefabs.Length; i++)
			{
				// Icons are loaded from Resources by each prefab's IconPath. Prefabs whose icon
				// does not load are skipped, and prefabIndices keeps the mapping: with prefabs A,
				// B, C and no icon for B, icons are [A, C] and indices [0, 2].
				Texture2D iconTex = (Texture2D)Resources.Load(p_objectMap.ObjectPrefabs[i].IconPath);
				if (iconTex != null)
				{
					icons.Add(iconTex);		
					prefabIndices.Add(i);
				}
			}
			float iconSelectionHeight = p_window.AddIconSelection(m_selection, scrollRect, icons.ToArray(), delegate(int p_index)
            {
				m_bigIcon.texture = icons[p_index];
				// The clicked icon index is mapped back to its prefab and resource path through
				// prefabIndices.
				m_objectPrefab = p_objectMap.ObjectPrefabs[prefabIndices[p_index]];
				m_objectPrefabResourcePath = p_objectMap.ObjectPrefabResourcePaths[prefabIndices[p_index]];
            });

			if (icons.Count > 0)
			{
				Rect bigIconRect = new Rect(scrollRect);
				bigIconRect.yMin = iconSelectionHeight;
                // The preview's right edge is kept at least 100 px from the screen's right edge.
                if (bigIconRect.xMax + 100 > Screen.width)
                {
                    bigIconRect.xMax = Screen.width - 100;
                }
				bigIconRect.height = bigIconRect.width;

				// The preview must end above the two bottom button rows and three paddings. If it
				// reaches past that, it is shortened to the limit and narrowed to stay square.
				float objectHeightLimit = p_tabRect.yMax - 3 * p_conf.Padding - 2 * p_conf.ButtonHeight;
				if (bigIconRect.yMax > objectHeightLimit)
				{
					float heightOverLimit = bigIconRect.yMax - objectHeightLimit;
					bigIconRect.yMax -= heightOverLimit;
					bigIconRect.width = bigIconRect.height;
				}

				m_selection.Add(new GUIMyBox(bigIconRect, string.Empty, p_conf.InnerBoxStyle));

				Rect bigIconDragRect = new Rect(bigIconRect);
				// The drag area lies directly right of the preview, with the same width, clipped
				// at the screen edge. It is taken from the rect before the Padding inset below.
				bigIconDragRect.x = bigIconDragRect.xMax;
				bigIconDragRect.xMax = Mathf.Min(bigIconDragRect.xMax, Screen.width);
				bigIconRect.xMin += p_conf.Padding;
				bigIconRect.xMax -= p_conf.Padding;
				bigIconRect.yMin += p_conf.Padding;
				bigIconRect.yMax -= p_conf.Padding;
				// The first prefab with an icon is preselected.
				m_bigIcon = new GUIMyDraggableIconWithText(bigIconRect, icons[0], bigIconDragRect, string.Empty, p_conf.ObjectNotPlaceableTextStyle);
				// The first prefab that has an icon is preselected, matching the first icon shown.
				m_objectPrefab = p_objectMap.ObjectPrefabs[prefabIndices[0]];
				m_objectPrefabResourcePath = p_objectMap.ObjectPrefabResourcePaths[prefabIndices[0]];
				m_selection.Add(m_bigIcon);

				m_selection.Add(new GUIMyText(bigIconRect, "drag&drop to place into level", p_conf.MenuGroupNameStyle));
			}
		}

		public override void Draw(GUIMyISoundHandler p_sound)
		{
			// Passed on every draw, so m_GUI3dObject always holds the latest selection, including
			// right after a click in the icon row.
			m_GUI3dObject.SetDraggableObject(m_bigIcon, m_objectPrefab, m_objectPrefabResourcePath);
			m_selection.Draw(p_sound);
		}
	}

	#endregion // Inner Types
}
