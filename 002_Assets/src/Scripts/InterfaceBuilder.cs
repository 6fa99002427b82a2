/*
 * Builds the main scene's menu screens from prefabs and sized sprites, and switches between them.
 * loadMenu is the entry point: it hides the active menu, then rebuilds or reactivates the
 * requested one through createMainMenu, createSettingsMenu, createStatisticMenu or CreateHelpMenu.
 * Each of these builds a caption with createCaption and a framed panel with createBackField. The
 * getReal* helpers turn positions given as fractions of the view into world units, using the size
 * of the camera tagged "TextCamera", which they read once and keep in static fields. All state is
 * static, so built menus, loaded materials and the help text cursor persist between calls.
 */
using UnityEngine;

/// <summary>
/// All members are static; deriving from MonoBehaviour lets the code call Instantiate and
/// DestroyImmediate without qualification.
/// </summary>
public class InterfaceBuilder : MonoBehaviour {
    /// <summary>
    /// The menu that loadMenu last switched to; while it is None, loadMenu does not try to hide a
    /// previous menu.
    /// </summary>
    public static MenuState currentMenuState = MenuState.None;
    /// <summary>
    /// The root object currently shown; the next loadMenu call hides it, unless that call starts a
    /// game.
    /// </summary>
    public static GameObject currentMenuObject;
    /// <summary>
    /// mainMenuObject and statisticObject are destroyed and rebuilt on each visit, while
    /// settingsObject and helpMenuObject are built once and then reactivated.
    /// </summary>
    public static GameObject mainMenuObject;
    public static GameObject settingsObject;
    public static GameObject helpMenuObject;
    public static GameObject statisticObject;

    /// <summary>
    /// Set by inicializeNormalizeData. Each getReal* helper checks it, so the camera is looked up
    /// on first use.
    /// </summary>
    public static bool isNormalizeDataReady = false;
    public static Camera mainCameraComponent;
    /// <summary>
    /// Thickness in world units of the frame that createBackField draws: corners are squares of
    /// this size and edge strips are this wide.
    /// </summary>
    public static float fieldBorderWidth = 0.12f;

    /// <summary>
    /// Visible size of the orthographic text camera in world units, filled in by
    /// inicializeNormalizeData.
    /// </summary>
    private static float screenWidth;
    private static float screenHeight;

    /// <summary>
    /// Caption strip height in world units. The side caps are 0.63 of it (0.37 * 0.63 = 0.2331
    /// wide), and the center piece fills the rest of the caption width.
    /// </summary>
    private static float captionLineHeight = 0.37f;
    private static float sidesPartWidth = captionLineHeight * 0.63f;

    //Back fields materials
    private static Material transparentFieldMaterial;
    private static Material cornerMaterial;
    private static Material resizebleMaterial;

    /// <summary>
    /// Loaded as a group by createBackField. The null test looks only at the group's field
    /// material, so all three members of a group are set together.
    /// </summary>
    private static Material nonTransparentFieldMaterial;
    private static Material nonTransparentCornerMaterial;
    private static Material nonTransparentResizebleMaterial;

    private static Material nonTransparentFieldMaterialDark;
    private static Material nonTransparentCornerMaterialDark;
    private static Material nonTransparentResizebleMaterialDark;

    /// <summary>
    /// Materials for frames built with isFirstSet false. There is no center material because that
    /// variant draws no center piece.
    /// </summary>
    private static Material corner2Material;
    private static Material resizeble2Material;

    //Materials for caption line
    private static Material leftPartMaterial;
    private static Material rightPartMaterial;
    private static Material centerPartMaterial;

    /// <summary>
    /// Set through createSwitchBlock's out parameter when the settings menu is built;
    /// createSettingsMenu then selects each switcher's button from the current Global values.
    /// </summary>
    public static SettingsButtonSwitcher colorSwitcher;
    public static SettingsButtonSwitcher endSwitcher;
    public static SettingsButtonSwitcher stoneCountSwitcher;
    public static SettingsButtonSwitcher difficultSwitcher;

    /// <summary>
    /// Parent of the lines made by AddToHelpText, which needs it to exist; CreateHelpMenu creates
    /// it before any text is added.
    /// </summary>
    public static GameObject helpTextObject;
    /// <summary>
    /// TextMesh used only to measure candidate lines. It is created on the first AddToHelpText call
    /// and reused after that.
    /// </summary>
    public static TextMesh testTextMesh;
    /// <summary>
    /// Vertical cursor for the next help line, in helpTextObject's local space; AddToHelpText moves
    /// it down by each line's height plus 0.1.
    /// </summary>
    public static float currentHeight;

    public enum MenuState
    {
        None, MainMenu, SettingsMenu, HelpMenu, StatisticMenu, ChooseTeamSingleMenu, ChooseTeamNetworkMenu, InGame
    }
    /// <summary>
    /// Chooses which lazily loaded material group createBackField uses when isFirstSet is true.
    /// </summary>
    public enum BackFieldTextureSet
    {
        Transparent, NonTransparent, NonTransparentDark
    }
    public static class MenuTask //indexes of the main menu buttons (GUIIndexButtonScript.index)
    {
        /// <summary>
        /// createMainMenu adds buttons with indices 2, 10, 3, 4, 5, 6 and, except on Android, 7.
        /// </summary>
        public const int LoadLastGame = 1, BuildChooseTeamMenu = 2, BuildStaticticMenu = 3, BuildSettingsMenu = 4, BuildHelpMenu = 5, MoreGames = 6, BuildUpgradesMenu = 7, BuildChooseTeamNetworkMenu = 10;
    }
    /// <summary>
    /// An orthographic camera shows 2 * orthographicSize units vertically and aspect times that
    /// horizontally. Example: size 5 and aspect 1.5 give screenHeight 10 and screenWidth 15. An
    /// object with the "TextCamera" tag and a Camera must exist when this first runs.
    /// </summary>
    public static void inicializeNormalizeData()
    {
        GameObject mainCamera = GameObject.FindGameObjectWithTag("TextCamera");
        mainCameraComponent = mainCamera.GetComponent(typeof(Camera)) as Camera;
        screenWidth = mainCameraComponent.aspect * mainCameraComponent.orthographicSize * 2;
        screenHeight = mainCameraComponent.orthographicSize * 2;
        isNormalizeDataReady = true;
    }
    /// <summary>
    /// Maps 0..1 across the view to world X, with 0 at the world origin. With screenWidth 15, 0
    /// gives -7.5, 0.5 gives 0 and 1 gives 7.5. Values outside 0..1 are not clamped.
    /// </summary>
    public static float getRealXCoordinate(float normalizedX)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        return -screenWidth / 2 + screenWidth * normalizedX;
    }
    /// <summary>
    /// Same mapping for Y: 0 is the bottom edge and 1 is the top edge.
    /// </summary>
    public static float getRealYCoordinate(float normalizedY)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        return -screenHeight / 2 + screenHeight * normalizedY;
    }
    /// <summary>
    /// Converts a fraction of the view width to world units with no offset; with screenWidth 15,
    /// 0.1 gives 1.5.
    /// </summary>
    public static float getRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        return screenWidth * normalizedSize;
    }
    /// <summary>
    /// Fraction of the view height in world units, used for sizes and vertical distances.
    /// </summary>
    public static float getRealSizeY(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        return screenHeight * normalizedSize;
    }
	/// <summary>
	/// Instantiates a quad prefab from Resources and, unless isNeedUseOriginalMesh is set, reshapes
	/// it to planeSize centered on its pivot. With usingNormalizedCoordinates, planeSize is a
	/// fraction of the view and goes through getRealSizeX and getRealSizeY. The optional
	/// BoxCollider uses planeSize as given.
	/// </summary>
	public static GameObject createTexturedPlane(string planeName, Vector2 planeSize, string prefabPath, bool isNeedCollider, bool usingNormalizedCoordinates, bool isNeedUseOriginalMesh)
    {
        GameObject plane = (GameObject)Instantiate(Resources.Load(prefabPath));
        plane.name = planeName;
        if (!isNeedUseOriginalMesh)
        {
            // The mesh is expected to be a four-vertex quad with one vertex in each quadrant. Each
            // vertex moves to the matching corner according to the signs of its x and y, so the
            // prefab's vertex order and UVs still apply. A vertex lying exactly on an axis matches
            // no branch and is left at the origin.
            Vector3[] vertices = new Vector3[4];
            MeshFilter goMeshFilter = plane.GetComponent<MeshFilter>();
            for (int i = 0; i < goMeshFilter.mesh.vertices.Length; i++)
            {
                if (usingNormalizedCoordinates)
                {
                    if (goMeshFilter.mesh.vertices[i].x < 0 && goMeshFilter.mesh.vertices[i].y < 0)
                    {
                        vertices[i] = new Vector3(-getRealSizeX(planeSize.x) / 2, -getRealSizeY(planeSize.y) / 2, 0f);
                    }
                    else if (goMeshFilter.mesh.vertices[i].x > 0 && goMeshFilter.mesh.vertices[i].y > 0)
                    {
                        vertices[i] = new Vector3(getRealSizeX(planeSize.x) / 2, getRealSizeY(planeSize.y) / 2, 0f);
                    }
                    else if (goMeshFilter.mesh.vertices[i].x > 0 && goMeshFilter.mesh.vertices[i].y < 0)
                    {
                        vertices[i] = new Vector3(getRealSizeX(planeSize.x) / 2, -getRealSizeY(planeSize.y) / 2, 0f);
                    }
                    else if (goMeshFilter.mesh.vertices[i].x < 0 && goMeshFilter.mesh.vertices[i].y > 0)
                    {
                        vertices[i] = new Vector3(-getRealSizeX(planeSize.x) / 2, getRealSizeY(planeSize.y) / 2, 0f);
                    } 
                }
                else
                {
                    if (goMeshFilter.mesh.vertices[i].x < 0 && goMeshFilter.mesh.vertices[i].y < 0)
                    {
                        vertices[i] = new Vector3(-planeSize.x / 2, -planeSize.y / 2, 0f);
                    }
                    else if (goMeshFilter.mesh.vertices[i].x > 0 && goMeshFilter.mesh.vertices[i].y > 0)
                    {
                        vertices[i] = new Vector3( planeSize.x / 2, planeSize.y / 2, 0f);
                    }
                    else if (goMeshFilter.mesh.vertices[i].x > 0 && goMeshFilter.mesh.vertices[i].y < 0)
                    {
                        vertices[i] = new Vector3(planeSize.x / 2, -planeSize.y / 2, 0f);
                    }
                    else if (goMeshFilter.mesh.vertices[i].x < 0 && goMeshFilter.mesh.vertices[i].y > 0)
                    {
                        vertices[i] = new Vector3(-planeSize.x / 2, planeSize.y / 2, 0f);
                    } 
                }
            }

            // Reading MeshFilter.mesh gives this object its own mesh instance, so this reshapes
            // only this plane. Example: planeSize (2, 1) without normalization puts the corners at
            // (±1, ±0.5).
            plane.GetComponent<MeshFilter>().mesh.vertices = vertices;
        }
		if (isNeedCollider) 
		{
			BoxCollider goCollider = plane.AddComponent<BoxCollider>();
			// A flat box of planeSize centered on the pivot, with zero depth.
			goCollider.size = new Vector3(planeSize.x, planeSize.y, 0f);
		}
		return plane;
    }
    /// <summary>
    /// Builds a frame of eight sprites (four corners and four edges) around a fieldSize rectangle,
    /// plus a center fill when isFirstSet is true. The anchor decides which point of the frame
    /// lands at the world origin. Materials come from the chosen texture set, or from the
    /// second-camera set when isFirstSet is false.
    /// </summary>
    public static GameObject createBackField(string name, Vector2 fieldSize, Vector2 anchor, bool isFirstSet, BackFieldTextureSet textureSet = BackFieldTextureSet.Transparent)
    {
        Material fieldMaterial, cornerMaterial, resizebleMaterial;
        GameObject backField = new GameObject(name);
        backField.layer = 13;
        // The parent first moves opposite to the anchor offset. Children placed in world space and
        // then parented keep their world positions, so their local offsets absorb this shift, and
        // resetting the parent to zero at the end moves the whole frame by it. Example: anchor
        // (0.5, 1) gives a net shift of (0, -(h + 0.12) / 2), which puts the outer top edge at y
        // 0; anchor (0.5, 0.5) gives no shift and a centered frame.
        backField.transform.position -= new Vector3((fieldSize.x + fieldBorderWidth) / 2 - (fieldSize.x + fieldBorderWidth) * anchor.x,
            (fieldSize.y + fieldBorderWidth) / 2 - (fieldSize.y + fieldBorderWidth) * anchor.y, 0f);

        GameObject child;
        if (isFirstSet)
        {
            if (textureSet == BackFieldTextureSet.Transparent)
            {
                // A Material converts to false when it is null, so each set is loaded from
                // Resources only once.
                if (!transparentFieldMaterial)
                {
                    transparentFieldMaterial = Resources.Load("Materials/Other/BackField/TransparentField") as Material;
                    InterfaceBuilder.cornerMaterial = Resources.Load("Materials/Other/BackField/Corner") as Material;
                    InterfaceBuilder.resizebleMaterial = Resources.Load("Materials/Other/BackField/Resizeble") as Material;
                }
                fieldMaterial = transparentFieldMaterial;
                cornerMaterial = InterfaceBuilder.cornerMaterial;
                resizebleMaterial = InterfaceBuilder.resizebleMaterial;
            }
            else if (textureSet == BackFieldTextureSet.NonTransparent)
            {
                if (!nonTransparentFieldMaterial)
                {
                    nonTransparentFieldMaterial = Resources.Load("Materials/Other/BackField/NonTranspField") as Material;
                    nonTransparentCornerMaterial = Resources.Load("Materials/Other/BackField/NonTranspCorner") as Material;
                    nonTransparentResizebleMaterial = Resources.Load("Materials/Other/BackField/NonTranspResizeble") as Material;
                }
                fieldMaterial = nonTransparentFieldMaterial;
                cornerMaterial = nonTransparentCornerMaterial;
                resizebleMaterial = nonTransparentResizebleMaterial;
            }
            else
            {
                if (!nonTransparentFieldMaterialDark)
                {
                    nonTransparentFieldMaterialDark = Resources.Load("Materials/Other/BackField/NonTranspFieldDark") as Material;
                    nonTransparentCornerMaterialDark = Resources.Load("Materials/Other/BackField/NonTranspCornerDark") as Material;
                    nonTransparentResizebleMaterialDark = Resources.Load("Materials/Other/BackField/NonTranspResizebleDark") as Material;
                }
                fieldMaterial = nonTransparentFieldMaterialDark;
                cornerMaterial = nonTransparentCornerMaterialDark;
                resizebleMaterial = nonTransparentResizebleMaterialDark;
            }

            // The fill is one border width smaller than fieldSize, so it ends exactly at the inner
            // edges of the border strips, which are centered on the ±fieldSize/2 lines.
            child = AnimatedSprite.createTexturedSprite("Center", new Vector2(fieldSize.x - fieldBorderWidth, fieldSize.y - fieldBorderWidth),
                fieldMaterial, false, new Vector2(0.5f, 0.5f));
            child.layer = 13;
            child.transform.parent = backField.transform;
            // Set after parenting, unlike the other pieces, with the same result: it sits at the
            // world origin now and moves with the rest when the parent is reset.
            child.transform.position = Vector3.zero;
        }
        else
        {
            // Border-only variant: no center fill, and materials from a separate second-camera
            // folder.
            if (!corner2Material)
            {
                corner2Material = Resources.Load("Materials/GameScene/SecondCamera/Corner") as Material; //превращаем имя материала в сам тип Material и сохраняем в ресурсах, 
                resizeble2Material = Resources.Load("Materials/GameScene/SecondCamera/Resizeble") as Material; //чтобы больше с жёсткого диска его не подгружать
            }
            cornerMaterial = corner2Material;
            resizebleMaterial = resizeble2Material;
        }
        // One corner material serves all four corners, mirrored by 180-degree turns: about Y for
        // the left side, about X for the bottom, and both for the bottom left.
        child = AnimatedSprite.createTexturedSprite("LeftTop", new Vector2(fieldBorderWidth, fieldBorderWidth),
            cornerMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(-fieldSize.x / 2, fieldSize.y / 2, 0f);
        child.transform.eulerAngles = new Vector3(0f, 180f, 0f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        child = AnimatedSprite.createTexturedSprite("RightTop", new Vector2(fieldBorderWidth, fieldBorderWidth),
            cornerMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(fieldSize.x / 2, fieldSize.y / 2, 0f);
        child.transform.parent = backField.transform;

        child = AnimatedSprite.createTexturedSprite("RightBot", new Vector2(fieldBorderWidth, fieldBorderWidth),
            cornerMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(fieldSize.x / 2, -fieldSize.y / 2, 0f);
        child.transform.eulerAngles = new Vector3(180f, 0f, 0f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        child = AnimatedSprite.createTexturedSprite("LeftBot", new Vector2(fieldBorderWidth, fieldBorderWidth),
            cornerMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(-fieldSize.x / 2, -fieldSize.y / 2, 0f);
        child.transform.eulerAngles = new Vector3(180f, 180f, 0f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        // Each edge strip is fieldBorderWidth by the side length minus one border, so it spans
        // exactly between the corner squares. Top and Bot are turned 90 degrees about Z, which
        // makes the strip horizontal. Left is turned 180 degrees to mirror Right.
        child = AnimatedSprite.createTexturedSprite("Top", new Vector2(fieldBorderWidth, fieldSize.x - fieldBorderWidth),
            resizebleMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(0, fieldSize.y / 2, 0f);
        child.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        child = AnimatedSprite.createTexturedSprite("Right", new Vector2(fieldBorderWidth, fieldSize.y - fieldBorderWidth),
            resizebleMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(fieldSize.x / 2, 0, 0f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        child = AnimatedSprite.createTexturedSprite("Bot", new Vector2(fieldBorderWidth, fieldSize.x - fieldBorderWidth),
            resizebleMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(0, -fieldSize.y / 2, 0f);
        child.transform.eulerAngles = new Vector3(0f, 0f, -90f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        child = AnimatedSprite.createTexturedSprite("Left", new Vector2(fieldBorderWidth, fieldSize.y - fieldBorderWidth),
            resizebleMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.position = new Vector3(-fieldSize.x / 2, 0, 0f);
        child.transform.eulerAngles = new Vector3(0f, 0f, 180f);
        child.layer = 13;
        child.transform.parent = backField.transform;

        // Moving the parent back to zero shifts every child by the anchor offset computed at the
        // start; the caller decides the frame's final place by parenting it.
        backField.transform.position = Vector3.zero;

        return backField;
    }

    /// <summary>
    /// Builds a three-part strip: two fixed-size caps placed at ±CaptionWidth/2, and a center whose
    /// width is CaptionWidth minus both caps. Example: CaptionWidth 5.2 gives a center 5.2 - 2 *
    /// 0.2331 = 4.7338 wide. A width below 0.4662 gives a negative center width.
    /// </summary>
    public static GameObject createCaptionRedLine(string name, float CaptionWidth)
    {
        GameObject captionRedLine = new GameObject(name);
        captionRedLine.layer = 13;

        // Only leftPartMaterial is tested; the three caption materials are loaded together once.
        if (!leftPartMaterial)
        {
            leftPartMaterial = Resources.Load("Materials/Other/CaptionLine/LeftPart") as Material;
            rightPartMaterial = Resources.Load("Materials/Other/CaptionLine/RightPart") as Material;
            centerPartMaterial = Resources.Load("Materials/Other/CaptionLine/CenterPart") as Material;
        }

        GameObject child = AnimatedSprite.createTexturedSprite("Left", new Vector2(sidesPartWidth, captionLineHeight), 
                                                leftPartMaterial, false, new Vector2(0f, 0.5f));
        child.transform.parent = captionRedLine.transform;
        child.transform.localPosition = new Vector3(-CaptionWidth / 2, 0f, 0f);

        child = AnimatedSprite.createTexturedSprite("Right", new Vector2(sidesPartWidth, captionLineHeight), 
                                              rightPartMaterial, false, new Vector2(1f, 0.5f));
        child.transform.parent = captionRedLine.transform;
        child.transform.localPosition = new Vector3(CaptionWidth / 2, 0f, 0f);

        child = AnimatedSprite.createTexturedSprite("Center", new Vector2(CaptionWidth - sidesPartWidth * 2, captionLineHeight), 
                            centerPartMaterial, false, new Vector2(0.5f, 0.5f));
        child.transform.parent = captionRedLine.transform;

        return captionRedLine;
    }

    /// <summary>
    /// Combines a red line of captionWidth with a stone prefab of the given color, placed 1 unit in
    /// from the line's left end, 0.25 up and at z -0.1. No stone is added for StoneColor.None.
    /// </summary>
    public static GameObject createCaption(Vector3 captionPosition, float captionWidth, bool isNeedLogoOnCaption, StoneColor stoneColorOnCaption)
    {
        GameObject caption = new GameObject("CaptionLine");
        caption.layer = 13;

        GameObject redLine = createCaptionRedLine("RedLine", captionWidth);
        redLine.transform.parent = caption.transform;

        GameObject block;
        string blockPath = string.Empty;

        if (stoneColorOnCaption == StoneColor.Red)
        {
            blockPath = "Prefabs/MainScene/MainMenuStoneRed";
        }
        else if (stoneColorOnCaption == StoneColor.Green)
        {
            blockPath = "Prefabs/MainScene/MainMenuStoneGreen";
        }
        else if (stoneColorOnCaption == StoneColor.Blue)
        {
            blockPath = "Prefabs/MainScene/MainMenuStoneBlue";
        }
        else if (stoneColorOnCaption == StoneColor.Yellow)
        {
            blockPath = "Prefabs/MainScene/MainMenuStoneYellow";
        }

        if (stoneColorOnCaption != StoneColor.None)
        {
            block = (GameObject)Instantiate(Resources.Load(blockPath));
            block.transform.parent = caption.transform;
            block.transform.localPosition = new Vector3(-captionWidth / 2 + 1f, 0.25f, -0.1f);
        }

        // Set last so that the children, placed in local space, move with the caption.
        caption.transform.position = captionPosition;

        return caption;
    }
    /// <summary>
    /// Hides the current menu, then builds or reactivates the requested one and records it in
    /// currentMenuState. The main menu and the statistics are rebuilt on every visit, picking up
    /// the current language, color and statistics. Settings and help are built once and reactivated
    /// later. The two choose-team states build nothing: they set the Global mode and action and
    /// load the game scene.
    /// </summary>
    public static void loadMenu(MenuState stateToLoad)
    {
        Debug.Log("Loading Menu:" + stateToLoad.ToString());
        if (currentMenuState != MenuState.None)
        {
            // Starting a game leaves the current menu visible, because those branches go straight
            // on to Application.LoadLevel.
            if (currentMenuObject && 
                stateToLoad != MenuState.ChooseTeamSingleMenu && stateToLoad != MenuState.ChooseTeamNetworkMenu)//if we execute chooseTeamMenu, we only need load level
            {
                currentMenuObject.SetActive(false);
            }
        }
        if (stateToLoad == MenuState.MainMenu)
        {
            if (mainMenuObject != null)
            {
                // DestroyImmediate removes the old menu at once, before createMainMenu builds a
                // new root and a fresh button list.
                DestroyImmediate(mainMenuObject);
            }
            mainMenuObject = createMainMenu();
            currentMenuObject = mainMenuObject;
            if (InterfaceScript.logoInMainMenu != null && !InterfaceScript.logoInMainMenu.activeInHierarchy)//if our country logo isn't active, we need to make it active
            {
                InterfaceScript.logoInMainMenu.SetActive(true);
            }
            // Back at the main menu no game mode is selected; the choose-team branches set it
            // again.
            Global.gameMode = GameMode.None;
        }
        else if (stateToLoad == MenuState.SettingsMenu)
        {
            if (settingsObject == null)
            {
                settingsObject = createSettingsMenu();
            }
            else
            {
                settingsObject.SetActive(true);
            }
            currentMenuObject = settingsObject;
        }
        else if (stateToLoad == MenuState.HelpMenu)
        {
            currentMenuState = stateToLoad;
            if (helpMenuObject == null)
            {
                helpMenuObject = CreateHelpMenu();
            }
            else
            {
                helpMenuObject.SetActive(true);
            }
            currentMenuObject = helpMenuObject;
            // The logo is hidden on the help screen and shown again only by the main menu branch.
            if (InterfaceScript.logoInMainMenu != null && InterfaceScript.logoInMainMenu.activeInHierarchy)
            {
                InterfaceScript.logoInMainMenu.SetActive(false);
            }
        }
        else if (stateToLoad == MenuState.StatisticMenu)
        {
            if (statisticObject != null)
            {
                DestroyImmediate(statisticObject);
            }
            // createStatisticMenu also assigns statisticObject, so this stores the same object.
            statisticObject = createStatisticMenu();
            currentMenuObject = statisticObject;
        }
        else if (stateToLoad == MenuState.ChooseTeamSingleMenu) //load level, set params
        {
            Global.gameMode = GameMode.Single;
            Global.gameAction = LoadGameAction.StartNewGame;
            // A new single-player game deletes the saved game first; the network branch keeps it.
            Global.DeleteSave();
            Application.LoadLevel(Global.GameScene);
        }
        else if (stateToLoad == MenuState.ChooseTeamNetworkMenu)
        {
            Global.gameMode = GameMode.Multiplayer;
            Global.gameAction = LoadGameAction.StartNewGame;
            Application.LoadLevel(Global.GameScene);
        }
        // Every branch ends here, so the next call treats a menu as active and hides
        // currentMenuObject.
        currentMenuState = stateToLoad;
    }
    /// <summary>
    /// Refills the button lists of the shared InterfaceScript instance, which must already exist.
    /// Each AddButton index is a MenuTask constant: Game 2, multiplayer 10, statistics 3, settings
    /// 4, help 5, more games 6, and, except on Android, a seventh button with 7. The back field
    /// grows 0.7 per button: 6 buttons give a height of 0.45 + 4.2 = 4.65, and 7 give 5.35.
    /// </summary>
    public static GameObject createMainMenu()
    {
        InterfaceScript.instance.buttons.Clear();
        InterfaceScript.instance.buttonsText.Clear();
        InterfaceScript.instance.buttonCount = 0;

        GameObject mainMenuObject = new GameObject("MainMenu");
        mainMenuObject.layer = 13;

        GameObject caption = createCaption(new Vector3(0f, 0f, -0.1f), 5.2f, false, Global.firstColor);
        caption.transform.parent = mainMenuObject.transform;

        Localization localization = Localization.GetInstance();

        InterfaceScript.instance.AddButton(localization.GetText("MainMenu_Game"), 2);
        InterfaceScript.instance.AddButton(Localization.GetText(LocalizibleStrings.StringEtalon.MultiplayerButton), 10);
        InterfaceScript.instance.AddButton(localization.GetText("MainMenu_Statistics"), 3);
        InterfaceScript.instance.AddButton(localization.GetText("MainMenu_Setting"), 4);
        InterfaceScript.instance.AddButton(localization.GetText("MainMenu_Help"), 5); 
        InterfaceScript.instance.AddButton(localization.GetText("MainMenu_MoreGames"), 6);
        if (Localization.currentLanguage == Language.Ja) //if japaneanese - small font, cause word is very long
        {
            // Index 1 is the second button added, the multiplayer one.
            InterfaceScript.instance.buttonsText[1].GetComponent<TextMesh>().characterSize = 0.065f;
        }
        if (Application.platform != RuntimePlatform.Android)
        {
            InterfaceScript.instance.AddButton(localization.GetText("MainMenu_Gift"), 7);
            if (Localization.currentLanguage == Language.Ja || Localization.currentLanguage == Language.Ko)
            {
                // Count - 1 is the button just added, with index 7.
                InterfaceScript.instance.buttonsText[InterfaceScript.instance.buttonsText.Count - 1].GetComponent<TextMesh>().characterSize = 0.05f;
            }
            else if (Localization.currentLanguage == Language.It || Localization.currentLanguage == Language.Fr)
            {
                InterfaceScript.instance.buttonsText[InterfaceScript.instance.buttonsText.Count - 1].GetComponent<TextMesh>().characterSize = 0.065f;
            }
        }

        // Anchor (0.5, 1) hangs the field below the menu origin, with its outer top edge at the
        // caption's height.
        GameObject backField = createBackField("BlueField", new Vector2(3.2f, 0.45f + 0.7f * InterfaceScript.instance.buttons.Count), 
						new Vector2(0.5f, 1f), true, BackFieldTextureSet.Transparent);
        backField.transform.parent = mainMenuObject.transform;

        // The caption and the back field are already children, so they move with the menu. The
        // buttons are parented only after this, so they keep the world positions they already had.
        mainMenuObject.transform.position = new Vector3(0f, 1.6f, 0f);

        for (int i = 0; i < InterfaceScript.instance.buttons.Count; i++)
        {
            InterfaceScript.instance.buttons[i].transform.parent = mainMenuObject.transform;
        }
        return mainMenuObject;
    }

    /// <summary>
    /// Builds the settings panel in the menu's local space: caption, a 3.4 by 5.5 field, four
    /// switch blocks 0.8 apart from y -0.7 to -3.1, music and SFX sliders at -3.9 and -4.7, and a
    /// back button at -5.6. The menu is then moved to y 1.6.
    /// </summary>
    public static GameObject createSettingsMenu()
    {
        GameObject settingsMenuObject = new GameObject("Settings");
        settingsMenuObject.layer = 13;

        GameObject caption = createCaption(new Vector3(0f, 0f, -0.1f), 5.2f, false, Global.firstColor);
        caption.transform.parent = settingsMenuObject.transform;

        GameObject backField = createBackField("BlueField", new Vector2(3.4f, 5.5f), new Vector2(0.5f, 1f), 
									true, BackFieldTextureSet.Transparent);

        backField.transform.parent = settingsMenuObject.transform;
        // Each block's click handler is a method of OnMouseClick.instance. The out parameter
        // stores the block's switcher in the static field that is read at the end.
        createSwitchBlock(settingsMenuObject.transform, "Prefabs/Settings/SettingsColors",
                        new Vector3(-0.2f, -0.7f, -0.1f), out colorSwitcher, OnMouseClick.instance.settingsMenu_colorSwitcher);
        createSwitchBlock(settingsMenuObject.transform, "Prefabs/Settings/SettingsEndsRed",
                        new Vector3(-0.2f, -1.5f, -0.1f), out endSwitcher, OnMouseClick.instance.settingsMenu_endSwitcher);
        createSwitchBlock(settingsMenuObject.transform, "Prefabs/Settings/SettingsStonesRed",
                        new Vector3(-0.2f, -2.3f, -0.1f), out stoneCountSwitcher, OnMouseClick.instance.settingsMenu_stoneCountSwitcher);
        createSwitchBlock(settingsMenuObject.transform, "Prefabs/Settings/SettingsDifficult",
                        new Vector3(-0.2f, -3.1f, -0.1f), out difficultSwitcher, OnMouseClick.instance.settingsMenu_difficultSwitcher);

        backField = (GameObject)Instantiate(Resources.Load("Prefabs/Settings/SettingsSliderMusic"));//create music slider
        backField.transform.parent = settingsMenuObject.transform;
        backField.transform.localPosition = new Vector3(-0.2f, -3.9f, -0.1f);
        // The sliders start from the gains stored in Global.
        backField.GetComponent<SliderProcessor>().inicialize(Global.musicGain);

        backField = (GameObject)Instantiate(Resources.Load("Prefabs/Settings/SettingsSliderSFX")); //create sfx slider
        backField.transform.parent = settingsMenuObject.transform;
        backField.transform.localPosition = new Vector3(-0.2f, -4.7f, -0.1f);
        backField.GetComponent<SliderProcessor>().inicialize(Global.sfxGain);

        backField = (GameObject)Instantiate(Resources.Load("Prefabs/Settings/BackButton"));
        backField.transform.parent = settingsMenuObject.transform;
        backField.transform.localPosition = new Vector3(0.65f, -5.6f, -0.1f);

        settingsMenuObject.transform.position = new Vector3(0f, 1.6f, 0f);

        // This runs after all four switchers are assigned. End and stone counts map to button
        // indices by (count - 4) / 2: 4 gives 0, 6 gives 1 and 8 gives 2, and integer division
        // rounds an odd count down. Color and difficulty use their enum values directly.
        colorSwitcher.switchToButton((int)Global.firstColor);
        endSwitcher.switchToButton((Global.endCount - 4) / 2);
        stoneCountSwitcher.switchToButton((Global.stoneCount - 4) / 2);
        difficultSwitcher.switchToButton((int)Global.difficultyLevel);
        
        return settingsMenuObject;
    }

    /// <summary>
    /// Instantiates the block prefab under the parent. Every ButtonDelegate found by
    /// GetComponentsInChildren (on the block and its active descendants) gets the same callback and
    /// switcher, so any button in the block reports to one handler and one switcher. The switcher
    /// comes from the block's root object.
    /// </summary>
    public static void createSwitchBlock(Transform parentTransform, string prefabPath, Vector3 position, out SettingsButtonSwitcher switcher, ButtonDelegate.callBackDelegate callBack)
    {
        GameObject block = (GameObject)Instantiate(Resources.Load(prefabPath));
        block.transform.parent = parentTransform;
        block.transform.localPosition = position;
        switcher = block.GetComponent<SettingsButtonSwitcher>();

        ButtonDelegate[] buttons = block.GetComponentsInChildren<ButtonDelegate>();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].callBack = callBack;
            buttons[i].buttonSwitcher = switcher;
        }
    }

    /// <summary>
    /// Builds the scrollable statistics screen: a collider tagged for scrolling, a caption, a
    /// main-menu button at the view's top left, a header, and one ScoresTable per stored game. The
    /// tables run downward from y 1.0, 1.4 apart, and each is registered with a ScoreBoardHider.
    /// Statistics are reloaded through LoadStatistics on every build.
    /// </summary>
    public static GameObject createStatisticMenu()
    {
        statisticObject = new GameObject("StatisticObject");
        statisticObject.tag = "StatisticScroll";
        BoxCollider statisticCollider = statisticObject.AddComponent<BoxCollider>();
        statisticCollider.center = new Vector3(0f, -2.2f, 0f);
        statisticCollider.size = new Vector3(6.25f, 9f, 0f);
        GameObject caption = createCaption(new Vector3(0f, 1.9f, -1.5f), 6.5f, true, Global.firstColor);
        caption.transform.parent = statisticObject.transform;

        GameObject statisticMenuButton = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/MainMenuButton"));
        statisticMenuButton.transform.parent = statisticObject.transform;
        // Placed 0.1 of the view width in from the left edge and 0.05 of the view width below the
        // top; with a 15 by 10 view that is (-6, 4.25).
        statisticMenuButton.transform.localPosition = new Vector3(getRealXCoordinate(0.0f) + getRealSizeX(0.1f), getRealYCoordinate(1.0f) - getRealSizeX(0.05f), 0f);

        GameObject scoresHead = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/ScoresHead"));
        scoresHead.transform.parent = statisticObject.transform;
        scoresHead.transform.localPosition = new Vector3(0.0f, 1.58f, -1.5f);

        GameObject scoreboards = new GameObject("Scoreboards");
        scoreboards.transform.parent = statisticObject.transform;
        scoreboards.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        ScoreBoardHider scoreboardHider = scoreboards.AddComponent<ScoreBoardHider>();
        StatisticManager statisticManager = StatisticManager.GetInstance();
        statisticManager.LoadStatistics();
        for (int i = 0; i < StatisticManager.statistics.statCount; i++)
        {
            PlayerStatistic[] playerStat = StatisticManager.statistics.stats;

            GameObject statisticTable = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/ScoresTable"));
            scoreboardHider.scoreboards.Add(statisticTable);
            statisticTable.transform.parent = scoreboards.transform;
            statisticTable.transform.localPosition = new Vector3(-0.24f, 1.0f - 1.4f * i, 0f);
            ScoreTable scoreT = statisticTable.GetComponent<ScoreTable>();
            scoreT.inicializeTable(playerStat[i].firstCountry, playerStat[i].secondCountry);
            scoreT.setPlayersType(playerStat[i].firstType, playerStat[i].secondType);
            // "hh" is the 12-hour clock and "tt" the AM/PM designator of the current culture.
            scoreT.addStatisticTimeLabel(playerStat[i].isTournamentGame, playerStat[i].finishTime.ToString("dd.MM.yyyy"), playerStat[i].finishTime.ToString("hh:mm tt"));
            // realTime counts the scores before the first -1: {3, 1, 0, -1, -1} gives 3, and an
            // array without -1 gives its full length.
            int realTime = 0;
            for (int j = 0; j < playerStat[i].firstScore.Length; j++)
			{
                if (playerStat[i].firstScore[j] == -1)
                {
                    break;
                }
                realTime++;
            }
            scoreT.setScores(playerStat[i].firstScore, playerStat[i].secondScore, realTime, false);
        }
        return statisticObject;
    }

    /// <summary>
    /// Builds the help screen: a main-menu button at the top left, a frame 90% by 80% of the view
    /// centered on the origin, a collider of the same size tagged "HelpMenuScroll", the wrapped
    /// text of three sections, and a ShowExample button on the frame's bottom line. helpMenuObject
    /// and helpTextObject are assigned here, before AddToHelpText uses the latter.
    /// </summary>
    public static GameObject CreateHelpMenu()
    {
        helpMenuObject = new GameObject("HelpMenu");
        GameObject statisticMenuButton = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/MainMenuButton"));
        statisticMenuButton.transform.parent = helpMenuObject.transform;
        statisticMenuButton.transform.localPosition = new Vector3(getRealXCoordinate(0.0f) + getRealSizeX(0.1f), getRealYCoordinate(1.0f) - getRealSizeY(0.05f), 0f);

        GameObject backField = createBackField("BlueField", new Vector2(getRealSizeX(0.9f), getRealSizeY(0.8f)),
												new Vector2(0.5f, 0.5f), true, BackFieldTextureSet.Transparent);
        backField.transform.parent = helpMenuObject.transform;

        backField.tag = "HelpMenuScroll";
        BoxCollider helpCollider = backField.AddComponent<BoxCollider>();
        helpCollider.center = new Vector3(0f, 0f, 0f);
        helpCollider.size = new Vector3(getRealSizeX(0.9f), getRealSizeY(0.8f), 0f);

        helpTextObject = new GameObject("HelpText");
        helpTextObject.AddComponent<HelpSlider>();
        helpTextObject.transform.parent = backField.transform;
        // The frame's half-height is 0.4 of the view, so the cursor starts 0.4 units below the
        // frame's top line: with a view 10 units high, 4 - 0.4 = 3.6.
        currentHeight = getRealSizeY(0.4f) - 0.4f;

        // Headers use size 0.12 and wrap 1 unit narrower than the frame; descriptions use 0.09 and
        // wrap 0.8 narrower. currentHeight drops an extra 0.3 between sections.
        AddToHelpText(Localization.GetText(LocalizibleStrings.StringEtalon.PurposeHeader), 0.12f, getRealSizeX(0.9f) - 1f );
        AddToHelpText(Localization.GetText(LocalizibleStrings.StringEtalon.PurposeDescription), 0.09f , getRealSizeX(0.9f) - 0.8f);
        currentHeight -= 0.3f;
        AddToHelpText(Localization.GetText(LocalizibleStrings.StringEtalon.RulesHeader), 0.12f , getRealSizeX(0.9f) - 1f );
        AddToHelpText(Localization.GetText(LocalizibleStrings.StringEtalon.RulesDescription), 0.09f , getRealSizeX(0.9f) - 0.8f);
        currentHeight -= 0.3f;
        AddToHelpText(Localization.GetText(LocalizibleStrings.StringEtalon.GuardZoneHeader), 0.12f, getRealSizeX(0.9f) - 1f);
        AddToHelpText(Localization.GetText(LocalizibleStrings.StringEtalon.GuardZoneDescription), 0.09f, getRealSizeX(0.9f) - 0.8f);

        GameObject showExampleButton = (GameObject)Instantiate(Resources.Load("Prefabs/HelpMenu/ShowExampleButton"));
        showExampleButton.transform.parent = helpMenuObject.transform;
        showExampleButton.transform.localPosition = new Vector3(0f, -getRealSizeY(0.8f) / 2, -0.1f);

        return helpMenuObject;
    }

    /// <summary>
    /// Word-wraps addedString into separate TextMesh lines under helpTextObject, starting at
    /// currentHeight. Characters are appended one at a time to testTextMesh, and its rendered width
    /// is compared with maxBoundWidth. When the text overflows or ends, one line is emitted and
    /// measuring restarts from the line's end.
    /// </summary>
    public static void AddToHelpText(string addedString, float textSize, float maxBoundWidth)
    {
        if (testTextMesh == null)
        {
            // Placed at (-10, 10) and reused; only its renderer bounds are read.
            testTextMesh = TextCamera.createTextObject(string.Empty, new Vector2(-10f, 10f), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
        }
        testTextMesh.text = string.Empty;
        string currentString = string.Empty;
        GameObject currentTextLine;

        // lastStartTestString is where the pending line starts in addedString, and lastSpaceIndex
        // is the last space seen. A break at a space skips that space, so lastSpaceIndex <
        // lastStartTestString means the current line has no space yet.
        int lastSpaceIndex = 0, lastStartTestString = 0;
        testTextMesh.characterSize = textSize;
        for (int i = 0; i < addedString.Length; i++)
		{
            testTextMesh.text += addedString[i];
            if (addedString[i] == ' ')
            {
                lastSpaceIndex = i;
            }
            if (testTextMesh.renderer.bounds.size.x > maxBoundWidth || i == addedString.Length - 1)
            {
                // The whole measured text becomes the line when the final characters fit, and
                // always for Korean, Japanese and Chinese, which are not split at spaces. Such a
                // line includes the character that crossed the limit.
                if ((i == addedString.Length - 1 && testTextMesh.renderer.bounds.size.x < maxBoundWidth) ||
                    (Localization.currentLanguage == Language.Ko || Localization.currentLanguage == Language.Ja || Localization.currentLanguage == Language.Zh) )//if text size less the bounds size or 
                                            //chinees/ko/japanees (they have no spaces, so we aren't need to cut text, cam be silently
                {
                    currentString = testTextMesh.text;
                }
                else
                {               
                    // No space in this line: it is cut just before character i, the one that
                    // overflowed, and that character starts the next line. Mathf.Max keeps at
                    // least one character per line, so the loop always advances. Example:
                    // lastStart 10 and i 25 give Substring(10, 15), and the next line starts at
                    // 25.
                    if (lastSpaceIndex < lastStartTestString)
                    {
                        int cutIndex = Mathf.Max(i, lastStartTestString + 1);
                        currentString = addedString.Substring(lastStartTestString, cutIndex - lastStartTestString);
                        lastStartTestString = cutIndex;
                        i = cutIndex - 1;
                    }
                    else
                    {
                        // Break at the last space: the line runs up to that space, and i is
                        // rewound to it so the loop continues with the next character. Example:
                        // lastStart 0, a space at 12 and overflow at i 20 give characters 0 to 11;
                        // the next line starts at 13, and characters 13 to 20 are measured again.
                        currentString = addedString.Substring(lastStartTestString, lastSpaceIndex - lastStartTestString) ;
                        lastStartTestString = lastSpaceIndex + 1;
                        i = lastSpaceIndex;
                    }

                }
                currentTextLine = TextCamera.createTextObject(currentString, Vector2.zero, textSize, Color.white, TextAnchor.UpperLeft, TextAlignment.Left);
                currentTextLine.AddComponent<HelpMenuRow>();
                currentTextLine.transform.parent = helpTextObject.transform;
                // Left-aligned 0.4 inside the frame's left line, which lies at -0.45 of the view
                // width.
                currentTextLine.transform.localPosition = new Vector3(-getRealSizeX(0.45f) + 0.4f, currentHeight, -0.1f);
                // Moves down by the measured text height plus 0.1 of spacing.
                currentHeight -= testTextMesh.renderer.bounds.size.y + 0.1f;
                testTextMesh.text = string.Empty;
            }
            else
            {
                currentString = testTextMesh.text;
            }
		}
    }

}
