/*
 * Runs a second, picture-in-picture camera that toggles between a small corner viewport and an
 * enlarged centred one. Start sizes the enlarged view from the text camera, builds a close button
 * and a clickable field matching the viewport, and hides everything. ChangeSize swaps the layouts,
 * and ChangeView swaps what the ScriptingCamera on cam shows. Static handlers, reached through the
 * static instance, react to presses and clicks on the field: in the enlarged view during play they
 * select the stone nearest the tap or start a drag of the navigation flag. Update then moves the
 * flag while is_selFlag is set.
 */
using System;
using UnityEngine;

public class SecondCameraScript : MonoBehaviour
{
    public Rect viewPortRect;
    public bool showGameZone;
    public bool showBigRect;
    /// <summary>
    /// Set while the navigation flag is being dragged. dp_selFlag holds the offset from the grab
    /// point to the flag, so the flag keeps its place relative to the pointer instead of jumping.
    /// </summary>
    public static bool is_selFlag;
    public static Vector3 dp_selFlag;
    
    public GameObject cam;
    private ScriptingCamera cameraScript;
    private GameManagerScript gameManager;
    public static SecondCameraScript instance = null;

    private GameObject closeButton;
    public GameObject cameraField;

    /// <summary>
    /// Width of the enlarged viewport as a fraction of the screen, recomputed in Start.
    /// </summary>
    private float cameraWidth = 1.0f;

    /// <summary>
    /// Stops any camera move before switching. Entering the game-zone view locks the camera to the
    /// PrepareFieldForShoot phase; leaving it unlocks first and returns to the manager's current
    /// phase.
    /// </summary>
    public void ChangeView()
    {
        showGameZone = !showGameZone;
        
        cameraScript.Stop();
        if (showGameZone)
        {
            cameraScript.UpdateGamePhase(GamePhase.PrepareFieldForShoot, true, false);
            cameraScript.isLockForGamePhase = true;
        }
        else
        {        
            cameraScript.isLockForGamePhase = false;
            cameraScript.UpdateGamePhase(gameManager.gamePhase, true, false);
        }
    }

    /// <summary>
    /// Only clears the two flags; the viewport, close button and camera rect are left as they are.
    /// </summary>
    public void ResetCamera()
    {
        showGameZone = false;
        showBigRect = false;
    }

    public void ChangeSize()
    {
        instance = this;
        showBigRect = !showBigRect;
        if (showBigRect)
        {
            closeButton.SetActive(true);
            // The enlarged rect is centred horizontally: with cameraWidth 0.7 it starts at x 0.15.
            SetViewPortRect(new Rect((1.0f - cameraWidth) / 2.0f, 0.015f, cameraWidth, 0.86f));
            TurnPopupWindow.SetVisibility(false);
            cam.camera.rect = new Rect((1.0f - cameraWidth) / 2.0f, 0.015f, cameraWidth, 0.86f);
        }
        else
        {
            StoneInfoMessageScript.instance.HideBox();
            closeButton.SetActive(false);
            // Small layout covers 0.266 of the screen width and 0.28 of its height, from x 0.02
            // and y 0.58.
            SetViewPortRect(new Rect(0.02f, 0.58f, 266 / 1000.0f, 28 / 100.0f));
            TurnPopupWindow.SetVisibility(true);
        }
        // Any flag drag in progress ends on every size change.
        is_selFlag = false;
    }

    public void Start()
    {
        instance = this;
        // Scales linearly with the text camera's orthographic size: 4.5 gives 0.7 and 6.0 gives
        // 0.9.
        cameraWidth = 0.7f + 0.2f * (TextCamera.textCameraComponent.orthographicSize - 4.5f) / 1.5f;
        SetViewPortRect(new Rect(0.5f, 0.5f, 0.5f, 0.5f));

        closeButton = AnimatedSprite.createTexturedSprite("Close", new Vector2(0.5f, 0.5f), Resources.Load("Materials/GameScene/CloseButton") as Material, true, new Vector2(0.5f, 0.5f));
        closeButton.layer = 13;
        closeButton.tag = "CameraClose";
        closeButton.SetActive(false);
        closeButton.transform.parent = this.transform;
        // Places the close button just inside the lower-left corner of the enlarged viewport.
        closeButton.transform.localPosition = new Vector3(InterfaceBuilder.getRealXCoordinate((1.0f - cameraWidth) / 2.0f) + 0.25f, InterfaceBuilder.getRealYCoordinate(0.015f) + 0.25f, 0.0f);

        gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
        cameraScript = cam.GetComponent<ScriptingCamera>();
        
        showGameZone = false;
        // Hides the button, field and camera until SetGUIVisible(true) is called. closeButton and
        // cameraScript exist only after this Start has run.
        SetGUIVisible(false);
    }

    /// <summary>
    /// Sets the camera viewport and rebuilds the clickable field from scratch, so only one field
    /// exists at a time. The field is sized to the rect in world units and placed at its lower-left
    /// corner, shifted by 0.06. The box collider gets the same size with its centre at half that
    /// size, so it spans the rect from that corner.
    /// </summary>
    public void SetViewPortRect(Rect newRect)
    {
        cam.camera.rect = new Rect(newRect.x, newRect.y, newRect.width, newRect.height);

        if (cameraField)
            GameObject.DestroyImmediate(cameraField);

        cameraField = InterfaceBuilder.createBackField("CameraField", new Vector2(InterfaceBuilder.getRealSizeX(newRect.width), InterfaceBuilder.getRealSizeY(newRect.height)), new Vector2(0.0f, 0.0f), false, InterfaceBuilder.BackFieldTextureSet.Transparent);
        cameraField.layer = 9;
        cameraField.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(newRect.x) - 0.06f,
                                                       InterfaceBuilder.getRealYCoordinate(newRect.y) - 0.06f,
                                                       0.1f);
        cameraField.transform.parent = this.transform;

        BoxCollider col = cameraField.AddComponent<BoxCollider>();
        col.size = new Vector3(InterfaceBuilder.getRealSizeX(newRect.width), InterfaceBuilder.getRealSizeY(newRect.height), 0.0f);
        col.center = new Vector3(InterfaceBuilder.getRealSizeX(newRect.width) / 2.0f, InterfaceBuilder.getRealSizeY(newRect.height) / 2.0f, 0.0f);
        cameraField.tag = "SecondCameraField";
    }

    public void SetGUIVisible(bool value)
    {
        closeButton.renderer.enabled = value;
        if (cameraField)
            cameraField.SetActive(value);
        cam.camera.enabled = value;
    }
    public void Update()
    {        
        // The game-zone lock is dropped once play reaches StoneInGame.
        if (cameraScript.isLockForGamePhase && gameManager.gamePhase == GamePhase.StoneInGame)
        {
            cameraScript.isLockForGamePhase = false;
        }
        // Flag drag: each frame the pointer is cast through the second camera onto the ice and the
        // grab offset is added back. The point is clamped to fixed x and z bounds before the flag
        // moves. Releasing the button ends the drag.
        if (instance.showBigRect && is_selFlag)
        {
            RaycastHit hit; hit = new RaycastHit();
            Ray ray = instance.cam.camera.ScreenPointToRay(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, 0));
            Collider col = instance.gameManager.SManager.ice.GetComponent<Collider>();
            if (col && col.Raycast(ray, out hit, 1000))
            {
                Vector3 hitPoint = (hit.point + dp_selFlag);
                if (hitPoint.x < 0.27f) hitPoint.x = 0.27f;
                if (hitPoint.x > 4.47f) hitPoint.x = 4.47f;
                if (hitPoint.z < 34.3f) hitPoint.z = 34.3f;
                if (hitPoint.z > 41.3f) hitPoint.z = 41.3f;
                SceneManagerScript.instance.navigation_Flag.transform.position = hitPoint;
            }
            if (MouseInput.clickInfo[0].isMouseButtonUp)
            {
                is_selFlag = false;
            }
        }
    }

    /// <summary>
    /// Click handler for the field. It does nothing while the computer hand help is shown, and acts
    /// only when no info is shown or pending and no tournament is being shown.
    /// </summary>
    public static void onSecondCameraFieldClick()
    {
        if (GameManagerScript.instance.showComputerHandHelp)
            return;
        is_selFlag = false;
        if (!instance.gameManager.gameInterface.IsShowInfo()
            && !instance.gameManager.gameInterface.HaveInfo()
            && instance.gameManager.gameState != GameState.ShowTournament)
        {
            if (instance.gameManager.gamePhase == GamePhase.StoneInGame)
            {
                if (instance.showBigRect)
                {
                    StoneInfoMessageScript.instance.HideBox();
                    GameObject si = null;
                    RaycastHit hit; hit = new RaycastHit();
                    Ray ray = instance.cam.camera.ScreenPointToRay(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, 0));
                    // Picks the stone nearest the tap on the ice within four stone radii. With a
                    // radius of 0.15 the limit is 0.6, and stones 0.4 and 0.5 away yield the one
                    // at 0.4. If no stone is in range, the box stays hidden.
                    float radius = instance.gameManager.SManager.stoneRadius * 4;
                    Collider col = instance.gameManager.SManager.ice.GetComponent<Collider>();
                    if (col && col.Raycast(ray, out hit, 1000))
                    {
                        float minDist = Single.PositiveInfinity;
                        Vector3 pt = hit.point;
                        foreach (GameObject stone in instance.gameManager.SManager.stones)
                        {
                            float curDist = Vector3.Distance(pt, stone.transform.position);
                            if (curDist < minDist && curDist <= radius)
                            {
                                si = stone;
                                minDist = curDist;
                            }
                        }
                        if (si)
                        {
                            instance.gameManager.gameInterface.stoneInfo.ShowStoneDistanceToCenter(si, instance.gameManager.SManager.houseCenter);
                        }
                    }
                }
                else
                {
                    // A click on the small view enlarges it. When there are at least two stones,
                    // it also highlights the one closest to the house centre; on a tie the earlier
                    // stone stays selected.
                    instance.ChangeSize();
                    if (instance.gameManager.SManager.stones.Count > 1)
                    {
                        int minId = 0;
                        int i = 0;
                        foreach (GameObject stone in instance.gameManager.SManager.stones)
                        {
                            if (Vector3.Distance(stone.transform.position, instance.gameManager.SManager.houseCenter) < Vector3.Distance(instance.gameManager.SManager.stones[minId].transform.position, instance.gameManager.SManager.houseCenter))
                                minId = i;
                            i++;
                        }
                        instance.gameManager.gameInterface.stoneInfo.ShowStoneDistanceToCenter(instance.gameManager.SManager.stones[minId], instance.gameManager.SManager.houseCenter);
                    }
                }
            }

            // Relies on the GamePhase declaration order: any phase from PrepareFieldForShoot up
            // to, but not including, ShootingStone toggles the view. This check runs after the
            // StoneInGame branch above as well.
            if (instance.gameManager.gamePhase >= GamePhase.PrepareFieldForShoot && instance.gameManager.gamePhase < GamePhase.ShootingStone)
            {
                instance.ChangeView();
            }
        }
    }

    /// <summary>
    /// Press handler. In the enlarged view during play, a press whose ice hit lies less than 0.8
    /// from the navigation flag starts a drag. For example, a flag at x 2.0 and a hit at x 2.3 give
    /// an offset of -0.3, which starts it.
    /// </summary>
    public static void onSecondCameraFieldDown()
    {
        if (GameManagerScript.instance.showComputerHandHelp)
            return;
        if (!instance.gameManager.gameInterface.IsShowInfo()
            && !instance.gameManager.gameInterface.HaveInfo()
            && instance.gameManager.gameState != GameState.ShowTournament)
        {
            if (instance.gameManager.gamePhase == GamePhase.StoneInGame && instance.showBigRect)
            {
                RaycastHit hit; hit = new RaycastHit();
                Ray ray = instance.cam.camera.ScreenPointToRay(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, 0));
                Collider col = instance.gameManager.SManager.ice.GetComponent<Collider>();
                if (col && col.Raycast(ray, out hit, 1000))
                {
                    Vector3 hitPoint = hit.point;
                    dp_selFlag = SceneManagerScript.instance.navigation_Flag.transform.position - hitPoint;
                    if (dp_selFlag.magnitude < 0.8f)
                    {
                        is_selFlag = true;
                        StoneInfoMessageScript.instance.HideBox();
                    }
                }
            }
        }
    }
}
