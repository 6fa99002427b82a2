/*
 * Builds textured quad sprites and keeps every sprite in the static createdSprites list, where a
 * sprite's spriteID is its index. Scene-placed sprites register in Awake, and code-made ones
 * register through createSprite. Behaviours attach to a sprite by ID and get their own IDs from
 * nextBehaviourID. deleteBehaviour records finished behaviour names, which BasicBehaviour reads to
 * chain animations. destroySprite keeps the list entry, so the IDs of other sprites do not shift.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedSprite : MonoBehaviour 
{
	public bool isPrefab = true;

	public string spriteName = string.Empty;

	public List<BasicBehaviour> spriteBehaviours = new List<BasicBehaviour> ();

	[HideInInspector]
	public List<string> endedBehaviours = new List<string> ();

	[HideInInspector]
	public List<string> startedBehaviours = new List<string> ();

	public bool isMeshExist;
	public bool isNeedUseOriginalMeshSize;
	public bool isNeedUseNewMaterial;
	public bool isBackground;
	public bool useCollider;
	public string materialName;
	public Vector2 spriteSize;
	public Vector3 spritePosition;
	public Vector2 anchor;
	public bool isUsedNormalizeCoordinates;
	public bool destroySpriteIfNoBehaviours;
	public bool needToResizeSpriteAtRatio;
	public float backgroundRatio = 1.33f;
	protected internal bool isShowingBehaviourScriptExecuted;
	protected internal int spriteID;
	
	/// <summary>
	/// Indexed by spriteID; entries are never removed, so a destroyed sprite's slot still holds its
	/// destroyed component.
	/// </summary>
	public static List<AnimatedSprite> createdSprites = new List<AnimatedSprite>();
	public static List<Material> loadedMaterials = new List<Material>();
	
	public enum SpriteAnchor{MiddleCenter, TopLeft, BottomLeft, TopRight, BottomRight}
	
	/// <summary>
	/// Only scene-placed sprites run this; createSprite sets isPrefab to false before the object
	/// becomes active, so its sprites skip this setup.
	/// </summary>
	void Awake () {
		if (isPrefab) {
			if (isUsedNormalizeCoordinates) {
				spritePosition.x = InterfaceBuilder.getRealXCoordinate (spritePosition.x);
				spritePosition.y = InterfaceBuilder.getRealYCoordinate (spritePosition.y);
			}
			addTexturedSpriteToGameObject (spriteName, spriteSize, materialName, useCollider, anchor);
			transform.localPosition = spritePosition;
			createdSprites.Add (gameObject.GetComponent<AnimatedSprite>());
			spriteID = createdSprites.Count - 1;
		}
	}
	
	/// <summary>
	/// When isMeshExist is false, this adds a renderer and builds a new quad. Otherwise it reuses
	/// the existing renderer and filter and moves the four vertices to match spriteSize and the
	/// anchor.
	/// </summary>
	public void addTexturedSpriteToGameObject(string planeName, Vector2 spriteSize, string materialName, bool isNeedCollider, Vector2 spriteAnchor)
	{
		MeshFilter filter;
		MeshRenderer renderer;
		
		if (!isMeshExist) {
						
			renderer = gameObject.AddComponent (typeof(MeshRenderer)) as MeshRenderer;
			renderer.sharedMaterial = getMaterial (materialName);
			if (renderer.sharedMaterial == null) {
				Global.Log ("Failed load " + materialName);
			}
		
		} else {
			renderer = gameObject.GetComponent<MeshRenderer> ();
		}
		
		if (isBackground) {
			// Backgrounds are scaled to fill the screen width while keeping the texture's aspect.
			// Example: a screen 1024 wide and a 512x256 texture give a factor of 2, so 1024x512
			// pixels, converted to sizes through getRealSizeX(1) and
			// getRealSizeY(512/Screen.height).
			float resizeFactor = (float)Screen.width / ((float)renderer.sharedMaterial.mainTexture.width);
			float resizeWidth = renderer.sharedMaterial.mainTexture.width * resizeFactor;
			float resizeHeight = renderer.sharedMaterial.mainTexture.height * resizeFactor;
		
			float resizeOwnScreenX = InterfaceBuilder.getRealSizeX (resizeWidth / Screen.width);
			float resizeOwnScreenY = InterfaceBuilder.getRealSizeY (resizeHeight / Screen.height);
		
		
			spriteSize = new Vector2 (resizeOwnScreenX, resizeOwnScreenY);
		} else if (needToResizeSpriteAtRatio) {
			// Scales both sides by how far the camera aspect differs from backgroundRatio.
			// Example: an aspect of 1.78 with a ratio of 1.33 multiplies the size by about 1.34.
			float resizeFactor = InterfaceBuilder.mainCameraComponent.aspect / backgroundRatio;
			float resizeWidth = spriteSize.x * resizeFactor;
			float resizeHeight = spriteSize.y * resizeFactor;
			
			spriteSize = new Vector2 (resizeWidth, resizeHeight);

		}
		
		if (!isMeshExist) {
		
			filter = gameObject.AddComponent (typeof(MeshFilter)) as MeshFilter;
		
			createMeshForSprite (filter, spriteSize, spriteAnchor);
		
		} else {
			
			if(isNeedUseNewMaterial){
				// Reading renderer.material makes Unity give this renderer its own material
				// instance, so later colour changes do not affect other objects sharing the
				// material.
				gameObject.renderer.material.color = gameObject.renderer.material.color;
			}
			
			filter = gameObject.GetComponent<MeshFilter>();

			if(!isNeedUseOriginalMeshSize){
				Vector3[] vector3Array = new Vector3[4];

				// Each vertex is placed by its quadrant relative to the mesh centre, so the old
				// vertex order does not matter.
				Vector3 meshCenter = filter.mesh.bounds.center;

				for(int i = 0; i < filter.mesh.vertices.Length; i++){

					if(filter.mesh.vertices[i].x < meshCenter.x && filter.mesh.vertices[i].y < meshCenter.y){
						
						vector3Array[i] = new Vector3( -(spriteSize.x * spriteAnchor.x), 	-(spriteSize.y * spriteAnchor.y), 	0);
						
					}else if(filter.mesh.vertices[i].x > meshCenter.x && filter.mesh.vertices[i].y > meshCenter.y){
						
						vector3Array[i] = new Vector3(  spriteSize.x - (spriteSize.x*spriteAnchor.x), spriteSize.y - (spriteSize.y*spriteAnchor.y),	0);
						
					}else if(filter.mesh.vertices[i].x > meshCenter.x && filter.mesh.vertices[i].y < meshCenter.y){
						
						vector3Array[i] = new Vector3(  spriteSize.x  - (spriteSize.x * spriteAnchor.x), -(spriteSize.y  * spriteAnchor.y),	0);
						
					}else if(filter.mesh.vertices[i].x < meshCenter.x && filter.mesh.vertices[i].y > meshCenter.y){
						
						vector3Array[i] = new Vector3( -(spriteSize.x * spriteAnchor.x), 	spriteSize.y - (spriteSize.y * spriteAnchor.y),	0);
						
					}
				}
				
				filter.mesh.vertices = vector3Array;
			}
		}
		
		if (isNeedCollider) {
			gameObject.AddComponent (typeof(BoxCollider));	
		}
	}
	
	/// <summary>
	/// Returns the new sprite's index in createdSprites, for use with addBehaviorToTheSprite and
	/// destroySprite.
	/// </summary>
	public static int createSprite(string materialPath, Vector2 spriteSize, Vector3 spritePosition, Vector2 anchor, bool useCollider, bool useNewMaterial)
	{
		int spriteID = 0;
		Material spriteMaterial;
		if (useNewMaterial) {
			// A copy lets this sprite change its material without affecting others that load the
			// same path.
			spriteMaterial = new Material (((Material)Resources.Load (materialPath)));
		} else {
			spriteMaterial = getMaterial (materialPath);	
		}
		GameObject spriteObject = createTexturedSprite (materialPath, spriteSize, spriteMaterial, useCollider, anchor);
		
		spriteObject.transform.localPosition = spritePosition;

		// With the object inactive, the component's Awake is deferred until isPrefab is false, so
		// the prefab setup is skipped.
		spriteObject.SetActive (false);
		AnimatedSprite createdSprite = spriteObject.AddComponent<AnimatedSprite> ();
		createdSprite.isPrefab = false;
		createdSprites.Add (createdSprite);
		
		spriteID = createdSprites.Count - 1;
		createdSprite.spriteID = spriteID;
		spriteObject.SetActive (true);
		
		return spriteID;
	}
	
	/// <summary>
	/// Checks the loadedMaterials cache by name first; materials loaded from Resources here are not
	/// added to that cache.
	/// </summary>
	public static Material getMaterial(string materialPath)
	{
		for (int i = 0; i < loadedMaterials.Count; i++) {
			if (loadedMaterials [i].name == materialPath) {
				return loadedMaterials [i];	
			}
		}
		
		
		return ((Material)Resources.Load (materialPath));
	}
	
	public static GameObject createTexturedSprite(string planeName, Vector2 spriteSize, Material spriteMaterial, bool isNeedCollider, Vector2 spriteAnchor)
	{
		
		GameObject planeObject = new GameObject (planeName);
		
		// Every code-made sprite goes on layer 13 and casts and receives no shadows.
		planeObject.layer = 13;
				
		MeshFilter filter;

		MeshRenderer renderer = planeObject.AddComponent (typeof(MeshRenderer)) as MeshRenderer;
		
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		
		renderer.sharedMaterial = spriteMaterial;
		
		filter = planeObject.AddComponent (typeof(MeshFilter)) as MeshFilter;
		
		createMeshForSprite (filter, spriteSize, spriteAnchor);
		
		if (isNeedCollider) {
			planeObject.AddComponent (typeof(BoxCollider));	
		}
		
		return planeObject;
	}
	
	/// <summary>
	/// The anchor is the fraction of the size that lies left of and below the pivot. Example: size
	/// (2,1) with anchor (0.5,0.5) gives corners at x -1 or 1 and y -0.5 or 0.5. Anchor (0,0) puts
	/// the bottom-left corner at the pivot.
	/// </summary>
	public static void createMeshForSprite(MeshFilter filter, Vector2 Size, Vector2 anchor)
	{
		
		Vector3[] vertices = new Vector3[4];
		int[] triangles = new int[6];
		Vector2[] uvs = new Vector2[4];
		
		vertices[0] = new Vector3( -(Size.x * anchor.x), 	-(Size.y * anchor.y), 	0);
		vertices[1] = new Vector3( -(Size.x * anchor.x), 	Size.y - (Size.y * anchor.y),	0);
		vertices[2] = new Vector3(  Size.x - (Size.x*anchor.x), Size.y - (Size.y*anchor.y),	0);
		vertices[3] = new Vector3(  Size.x  - (Size.x * anchor.x), -(Size.y  * anchor.y),	0);
		
		// Two triangles, 0-1-2 and 0-2-3, cover the quad, and the UVs map the whole texture onto
		// it.
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		
		triangles[3] = 0;
		triangles[4] = 2;
		triangles[5] = 3;
		
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(0, 1);
		uvs[2] = new Vector2(1, 1);
		uvs[3] = new Vector2(1, 0);
		
		filter.mesh.Clear();
		filter.mesh.vertices = vertices;
		filter.mesh.triangles = triangles;
		filter.mesh.uv = uvs;
		
	}
	
	/// <summary>
	/// Invalid IDs are ignored. The new behaviour is appended first, then linked to this sprite's
	/// transform and given an ID.
	/// </summary>
	public static void addBehaviorToTheSprite(int spriteID, BasicBehaviour parameters)
	{
		if (spriteID >= 0 && spriteID < createdSprites.Count) {
		
			createdSprites[spriteID].spriteBehaviours.Add(parameters);
			
			createdSprites[spriteID].spriteBehaviours[createdSprites[spriteID].spriteBehaviours.Count-1].atachedTransform = createdSprites[spriteID].transform;
			createdSprites[spriteID].spriteBehaviours[createdSprites[spriteID].spriteBehaviours.Count-1].linkToSprite = createdSprites[spriteID];
			createdSprites[spriteID].spriteBehaviours[createdSprites[spriteID].spriteBehaviours.Count-1].behaviourID = nextBehaviourID(createdSprites[spriteID].spriteBehaviours);
		}
	}

	/// <summary>
	/// The loop skips the last element, which in both callers is the behaviour just added. The
	/// result is one more than the largest other ID, or 0 if there are none. Example: IDs 0 and 2
	/// plus the new one give 3.
	/// </summary>
	protected internal static int nextBehaviourID(List<BasicBehaviour> behaviours)
	{
		int id = 0;
		for (int i = 0; i < behaviours.Count - 1; i++) {
			if (behaviours[i].behaviourID >= id) {
				id = behaviours[i].behaviourID + 1;
			}
		}
		return id;
	}

	/// <summary>
	/// The behaviour's name goes into endedBehaviours before it is destroyed, so behaviours waiting
	/// on its end can start.
	/// </summary>
	public static void deleteBehaviour(int spriteID, int removedBehaviourID)
	{
		if (spriteID >= 0 && spriteID < createdSprites.Count) {
			
			for(int i = 0; i < createdSprites[spriteID].spriteBehaviours.Count; i++){
				if(createdSprites[spriteID].spriteBehaviours[i].behaviourID == removedBehaviourID){
					createdSprites[spriteID].endedBehaviours.Add(createdSprites[spriteID].spriteBehaviours[i].behaviourName);
					DestroyImmediate(createdSprites[spriteID].spriteBehaviours[i], false);
					createdSprites[spriteID].spriteBehaviours.RemoveAt(i);
				}
			}

		}
	}

	public bool isBehaviourExist(string findName){
		for(int i = 0; i < spriteBehaviours.Count; i++){
			if(spriteBehaviours[i].behaviourName == findName){
				return true;
			}
		}

		return false;
	}

	public bool isBehaviourStarted(string behaviourName){
		for(int i = 0; i < startedBehaviours.Count; i++){
			if(startedBehaviours[i] == behaviourName){
				return true;
			}
		}

		return false;
	}

	public bool isBehaviourEnded(string behaviourName){
		for(int i = 0; i < endedBehaviours.Count; i++){
			if(endedBehaviours[i] == behaviourName){
				return true;
			}
		}
		
		return false;
	}
		
	/// <summary>
	/// Destroys the GameObject but leaves the list entry, so the IDs of other sprites keep their
	/// indexes.
	/// </summary>
	public static void destroySprite (int spriteID)
	{
		if (spriteID >= 0 && spriteID < createdSprites.Count) {
			createdSprites[spriteID].spriteBehaviours.Clear();
			DestroyImmediate(createdSprites[spriteID].gameObject, false);
		}
	}
	

	void Update () {
		// With this flag set, the sprite removes itself as soon as its last behaviour is deleted.
		if (destroySpriteIfNoBehaviours && spriteBehaviours.Count == 0) {
			destroySprite (spriteID);
		}
	}
}
