// The menu prefabs that the scripts load with Resources.Load (resources.txt): only the components, names, children and
// wired fields the code reads, on the GUI layer 13; planes are flat quads in the XY plane, labels TextMesh + HotLocalize.
using UnityEngine;

/// <summary>
/// Registers a builder function for each menu resource path, and every builder assembles its object
/// from the same few helpers. Node places an object on the GUI layer, Quad adds a flat mesh, Plane
/// adds a collider to that quad, Button adds an index, and Labelled adds a localized text child.
/// SwitchBlock and Slider build the settings controls from these same parts. The helpers are
/// public, so the scene builders use them to make their own panels, texts and camera anchors.
/// </summary>
public static class MenuPrefabs
{
	/// <summary>
	/// Node puts every object here on this layer, and the cameras in Host and GameSceneBuilder
	/// include or exclude this bit in their culling masks.
	/// </summary>
	public const int GuiLayer = 13;

	public static void Register()
	{
		EngineHost.RegisterPrefab("Prefabs/TextTeplate", () => Text("TextTeplate", null, Vector3.zero, 0.1f).gameObject);
		EngineHost.RegisterPrefab("Prefabs/MainScene/MainMenuButton", () => Button("MainMenuButton", 0, 3f, 0.6f));
		EngineHost.RegisterPrefab("Prefabs/MainScene/MainMenuButtonGreen", () => Button("MainMenuButtonGreen", 0, 3f, 0.6f));
		foreach (string color in new[] { "Red", "Green", "Blue", "Yellow" })
		{
			// Each lambda captures its own local copy of the name, so each path builds the stone
			// of its own colour.
			string stone = "MainMenuStone" + color;
			EngineHost.RegisterPrefab("Prefabs/MainScene/" + stone, () => Quad(stone, 0.5f, 0.5f));
		}
		// These buttons have no "=" part, so they get no Label child and are told apart only by
		// their names and indexes.
		EngineHost.RegisterPrefab("Prefabs/Settings/SettingsColors", () => SwitchBlock("SettingsColors", "SettingMenu_StoneColor", "Red", "Green", "Blue", "Yellow"));
		foreach (string side in new[] { "Red", "Green" })
		{
			string ends = "SettingsEnds" + side, stones = "SettingsStones" + side;
			// "Ends4=4" makes a button named Ends4 whose label shows the literal text "4".
			EngineHost.RegisterPrefab("Prefabs/Settings/" + ends, () => SwitchBlock(ends, "SettingMenu_Ends", "Ends4=4", "Ends6=6", "Ends8=8", "Ends10=10"));
			EngineHost.RegisterPrefab("Prefabs/Settings/" + stones, () => SwitchBlock(stones, "SettingMenu_Stones", "Stones4=4", "Stones6=6", "Stones8=8"));
		}
		// With "#", the text after the sign becomes a Languages key for HotLocalize, and the
		// literal text stays empty.
		EngineHost.RegisterPrefab("Prefabs/Settings/SettingsDifficult", () => SwitchBlock("SettingsDifficult", "SettingMenu_Difficulty", "Easy=#SettingMenu_Easy", "Normal=#SettingMenu_Normal", "Hard=#SettingMenu_Hard"));
		EngineHost.RegisterPrefab("Prefabs/Settings/SettingsSliderMusic", () => Slider("SettingsSliderMusic", SliderProcessor.SliderType.Music, "SettingMenu_Music"));
		EngineHost.RegisterPrefab("Prefabs/Settings/SettingsSliderSFX", () => Slider("SettingsSliderSFX", SliderProcessor.SliderType.SFX, "SettingMenu_Sound"));
		EngineHost.RegisterPrefab("Prefabs/Settings/BackButton", () => Labelled(Plane("BackButton", 1.4f, 0.5f), "SettingMenu_BackButton"));
		EngineHost.RegisterPrefab("Prefabs/Settings/sprite_plane", () => Quad("sprite_plane", 1f, 1f));
		EngineHost.RegisterPrefab("Prefabs/Settings/MultiplayerReplayControl", () =>
		{
			// A null caption key leaves out the Caption child.
			GameObject block = SwitchBlock("MultiplayerReplayControl", null, "Speed1=1x", "Speed2=2x", "Speed4=4x", "SpeedAll=>>|");
			block.AddComponent<MultiplayerPlayControl>().switcher = block.GetComponent<SettingsButtonSwitcher>();
			return block;
		});
		EngineHost.RegisterPrefab("Prefabs/HelpMenu/ShowExampleButton", () => Labelled(Plane("ShowExampleButton", 2.4f, 0.5f), "HelpMenu_ShowExample"));
		// ConfirmBoxScript builds its buttons from Cancel and sets their index and text
		EngineHost.RegisterPrefab("Prefabs/LogoutDialog/Cancel", () => Button("Cancel", WindowManager.ButtonCancelLogout, 2.4f, 0.55f, LocalizibleStrings.StringEtalon.CancelButton));
		EngineHost.RegisterPrefab("Prefabs/LogoutDialog/Logout", () => Labelled(Button("Logout", WindowManager.ButtonLogout, 2.4f, 0.55f), "LogoutDialog_Logout"));
		EngineHost.RegisterPrefab("Prefabs/InvitePanel/InviteOk", () => Button("InviteOk", 30, 2.4f, 0.55f, LocalizibleStrings.StringEtalon.Accept));
		EngineHost.RegisterPrefab("Prefabs/InvitePanel/InviteCancel", () => Button("InviteCancel", 31, 2.4f, 0.55f, LocalizibleStrings.StringEtalon.Decline));
		EngineHost.RegisterPrefab("Prefabs/InvitePanelButton", () => Plane("InvitePanelButton", 0.8f, 0.8f));
		// the friends list (ScrollList, RubricScript, FriendsMenuItemScript, SavesMenuItemScript)
		EngineHost.RegisterPrefab("Prefabs/ScrollList/Rubric", () => Button("Rubric", 0, ScrollList.listWidth, 0.6f, string.Empty));	// its label: the rubric name
		EngineHost.RegisterPrefab("Prefabs/ScrollList/InviteButton", () => TwoRendererButton("InviteButton", LocalizibleStrings.StringEtalon.PlayButtonInList));
		EngineHost.RegisterPrefab("Prefabs/ScrollList/DeleteGameButton", () => TwoRendererButton("DeleteGameButton", LocalizibleStrings.StringEtalon.DeleteButton));
		EngineHost.RegisterPrefab("Prefabs/ScrollList/InviteFriends", () => Labelled(Plane("InviteFriends", 2.4f, 0.55f), LocalizibleStrings.StringEtalon.InviteButtonInList));
		EngineHost.RegisterPrefab("Prefabs/ScrollList/EndOfList", () => Quad("EndOfList", ScrollList.listWidth, 0.6f));
		EngineHost.RegisterPrefab("Prefabs/ScrollList/PlayerName", () => Text("PlayerName", null, Vector3.zero, 0.09f, TextAnchor.MiddleLeft).gameObject);
		EngineHost.RegisterPrefab("Prefabs/ScrollList/OnlineStatus", () => Text("OnlineStatus", null, Vector3.zero, 0.07f, TextAnchor.MiddleRight).gameObject);
		EngineHost.RegisterPrefab("Prefabs/ScrollList/StatisticSmall", () => Text("StatisticSmall", null, Vector3.zero, 0.07f).gameObject);
		EngineHost.RegisterPrefab("Prefabs/ScrollList/StatisticBig", () => Text("StatisticBig", null, Vector3.zero, 0.1f).gameObject);
	}

	public static GameObject Node(string name, Transform parent, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.layer = GuiLayer;
		if (parent != null)
			g.transform.parent = parent;
		// This is set after parenting, so it is relative to the parent; with no parent it is the
		// world position.
		g.transform.localPosition = localPosition;
		return g;
	}

	// a w x h plane in the XY plane (corners at ±w/2, ±h/2) with its renderer
	public static GameObject Quad(string name, float w, float h, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		GameObject g = Node(name, parent, localPosition);
		Mesh mesh = new Mesh { name = name };
		// Vertex 0 is the bottom-left corner, 1 the top-left, 2 the top-right and 3 the
		// bottom-right.
		mesh.vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(w / 2, -h / 2, 0) };
		// Both triangles wind clockwise as seen from the GUI camera at z = -10 looking +z, so that
		// camera sees their front faces.
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		// The UVs map the texture once across the whole quad, from (0,0) to (1,1).
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		g.AddComponent<MeshFilter>().sharedMesh = mesh;
		// Each quad gets its own material, so changing one quad's colour through sharedMaterial
		// leaves every other quad unchanged.
		g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = name };
		return g;
	}

	// a quad the finger can hit (its BoxCollider fits the quad)
	public static GameObject Plane(string name, float w, float h, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		GameObject g = Quad(name, w, h, parent, localPosition);
		// The collider is added after the mesh, so Unity sizes it to the mesh bounds (w by h, with
		// zero depth).
		g.AddComponent<BoxCollider>();
		return g;
	}

	// TextMesh + renderer + HotLocalize: a key of the Languages files (universalText) replaces the text when it wakes
	public static TextMesh Text(string name, Transform parent, Vector3 localPosition, float size, TextAnchor anchor = TextAnchor.MiddleCenter, string key = "")
	{
		GameObject g = Node(name, parent, localPosition);
		TextMesh text = g.AddComponent<TextMesh>();
		text.characterSize = size;
		text.anchor = anchor;
		// Line alignment stays centred whatever anchor is passed.
		text.alignment = TextAlignment.Center;
		g.AddComponent<MeshRenderer>();
		g.AddComponent<HotLocalize>().universalText = key;
		return text;
	}

	public static GameObject Labelled(GameObject button, string key)
	{
		// At z -0.05 the label sits in front of the button toward the camera. The label has no
		// collider, so Host.Tap walks up from the text to the button's collider.
		Text("Label", button.transform, new Vector3(0, 0, -0.05f), 0.1f, TextAnchor.MiddleCenter, key);
		return button;
	}

	public static GameObject Labelled(GameObject button, LocalizibleStrings.StringEtalon etalon)
	{
		// This overload names the string by StringEtalon, through the new-format path, and leaves
		// universalText empty.
		HotLocalize localize = Text("Label", button.transform, new Vector3(0, 0, -0.05f), 0.1f).GetComponent<HotLocalize>();
		localize.isNeedUseNewFormat = true;
		localize.stringEtalon = etalon;
		return button;
	}

	// a GUIIndexButtonScript button (OnMouseClick passes its index on) with a label child
	public static GameObject Button(string name, int index, float w, float h, string key = null)
	{
		GameObject button = Plane(name, w, h);
		button.AddComponent<GUIIndexButtonScript>().index = index;
		// A null key gives a bare button with no label.
		return key == null ? button : Labelled(button, key);
	}

	public static GameObject Button(string name, int index, float w, float h, LocalizibleStrings.StringEtalon etalon)
	{
		return Labelled(Button(name, index, w, h), etalon);
	}

	// list buttons: the code fades the root's renderer and the second one of the tree
	static GameObject TwoRendererButton(string name, LocalizibleStrings.StringEtalon etalon)
	{
		GameObject button = Plane(name, 1.2f, 0.5f);
		// The Icon quad is the second renderer in the tree, just in front of the root.
		Quad("Icon", 1.2f, 0.5f, button.transform, new Vector3(0, 0, -0.02f));
		return Labelled(button, etalon);
	}

	// SettingsButtonSwitcher with one ButtonDelegate child per button in index order, each with its collider and rn_on/rn_off;
	// a button is "Name", "Name=label" or "Name=#LanguagesKey"
	public static GameObject SwitchBlock(string name, string captionKey, params string[] buttons)
	{
		GameObject block = Node(name, null, Vector3.zero);
		SettingsButtonSwitcher switcher = block.AddComponent<SettingsButtonSwitcher>();
		if (captionKey != null)
			Text("Caption", block.transform, new Vector3(0.2f, 0.2f, 0), 0.09f, TextAnchor.MiddleCenter, captionKey);
		// The spacing shrinks only when three units run out: 3 or 4 buttons get 0.75, and 6
		// buttons would get 0.5.
		float step = Mathf.Min(0.75f, 3f / buttons.Length);
		for (int i = 0; i < buttons.Length; i++)
		{
			// Splitting at the first "=" only keeps any later "=" inside the label.
			string[] part = buttons[i].Split(new[] { '=' }, 2);
			// The buttons are centred on x 0.2, under the caption. For 4 buttons at step 0.75,
			// button 0 sits at 0.2 - 1.5 × 0.75 = -0.925 and button 3 at 1.325.
			GameObject button = Node(part[0], block.transform, new Vector3(0.2f + (i - (buttons.Length - 1) / 2f) * step, -0.15f, 0));
			// The width step - 0.1 leaves a gap of 0.1 between neighbouring hit boxes.
			button.AddComponent<BoxCollider>().size = new Vector3(step - 0.1f, 0.4f, 0);
			ButtonDelegate bd = button.AddComponent<ButtonDelegate>();
			// The index equals the button's position in bdToSwitch, because both follow the order
			// of the arguments.
			bd.buttonIndex = i;
			bd.rn_on = Quad("On", step - 0.1f, 0.4f, button.transform, Vector3.zero).renderer;
			bd.rn_off = Quad("Off", step - 0.1f, 0.4f, button.transform, Vector3.zero).renderer;
			bool isKey = part.Length > 1 && part[1].StartsWith("#");
			if (part.Length > 1)
				Text("Label", button.transform, new Vector3(0, 0, -0.05f), 0.08f, TextAnchor.MiddleCenter, isKey ? part[1].Substring(1) : "").text = isKey ? "" : part[1];
			switcher.bdToSwitch.Add(bd);
		}
		return block;
	}

	// SliderProcessor with its four parts; the finger drags it over world x -1..1.35 (SliderProcessor.startPosition/endPosition)
	static GameObject Slider(string name, SliderProcessor.SliderType type, string captionKey)
	{
		GameObject root = Node(name, null, Vector3.zero);
		Text("Caption", root.transform, new Vector3(0.2f, 0.2f, 0), 0.09f, TextAnchor.MiddleCenter, captionKey);
		BoxCollider collider = root.AddComponent<BoxCollider>();
		// Centre 0.375 and width 2.6 span x -0.925 to 1.675, which covers the Start quad at -0.85
		// and the End quad at 1.6.
		collider.center = new Vector3(0.375f, -0.15f, 0);
		collider.size = new Vector3(2.6f, 0.45f, 0);
		SliderProcessor slider = root.AddComponent<SliderProcessor>();
		slider.type = type;
		slider.startObject = Quad("Start", 0.1f, 0.2f, root.transform, new Vector3(-0.85f, -0.15f, 0)).transform;
		slider.endObject = Quad("End", 0.1f, 0.2f, root.transform, new Vector3(1.6f, -0.15f, 0)).transform;
		slider.tileObject = Quad("Tile", 0.0258f, 0.2f, root.transform, new Vector3(-0.8f, -0.15f, 0)).transform;
		// At z -0.05 the knob draws in front of the track parts.
		slider.sliderObject = Quad("Slider", 0.3f, 0.4f, root.transform, new Vector3(0.805f, -0.15f, -0.05f)).transform;
		return root;
	}
}
