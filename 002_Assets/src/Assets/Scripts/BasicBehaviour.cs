/*
 * Base class for timed sprite animations. A behaviour placed in the scene registers with its
 * object's AnimatedSprite in Start. Each frame, preCallProcessBehaviour decides whether to start,
 * by its own start, by the sprite's showing flag, or by another sprite's behaviour having started
 * or ended. It then waits timeDelayBeforeApplyBehaviour, calls processBehaviour every frame and
 * counts down timeLiveBehaviour. Subclasses override the three virtual hooks, and stopBehaviour
 * removes the component through AnimatedSprite.deleteBehaviour.
 */
using UnityEngine;

public class BasicBehaviour : MonoBehaviour {
	
	public string behaviourName;

	public enum BehaviourType {Moving, Rotating, Scaling, Showing};
	public enum LiveScriptTimeTypes{TimeRange, BehaviourIniciated, SpriteHasNoBehaviours};

	public LiveScriptTimeTypes liveCondition;

	public float timeLiveBehaviour;

	public enum StartDelayTypes{RelatingStartBehaviourScript, RelatingStartShowingScript, WaitStartAnotherBehaviour, WaitEndAnotherBehaviour};
	
	public StartDelayTypes startDelayCondition;
	
	public float timeDelayBeforeApplyBehaviour;

	public string waitForObject;

	public string waitSpriteName;

	protected internal Transform atachedTransform;

	public int behaviourID;

	protected internal AnimatedSprite linkToSprite;

	protected bool isBehaviourInicialized = false;
	
	protected bool isReadyToAplyingBehaviour = false;

	protected bool isPrefab = true;
	
	/// <summary>
	/// Needs an AnimatedSprite on the same object; the behaviour adds itself to that list before
	/// taking an ID.
	/// </summary>
	void Start () {
		if (isPrefab) {
						
			atachedTransform = transform;
		
			linkToSprite = atachedTransform.gameObject.GetComponent<AnimatedSprite> ();
			linkToSprite.spriteBehaviours.Add (this);
			behaviourID = AnimatedSprite.nextBehaviourID (linkToSprite.spriteBehaviours);
			if (!isBehaviourInicialized) {
				usePrefabDataForInicializeBehaviour (); 
				isBehaviourInicialized = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isBehaviourInicialized && isPrefab) {
			preCallProcessBehaviour ();
		}
	}
	
	public virtual void startBehaviour(){
		
		isReadyToAplyingBehaviour = true;
		linkToSprite.startedBehaviours.Add (behaviourName);
	}
	
	/// <summary>
	/// Each frame, only the branch for startDelayCondition is checked, and only until the behaviour
	/// has started.
	/// </summary>
	public void preCallProcessBehaviour ()
	{
		if (startDelayCondition == StartDelayTypes.RelatingStartBehaviourScript && !isReadyToAplyingBehaviour) {
			startBehaviour();
		} else if (startDelayCondition == StartDelayTypes.RelatingStartShowingScript && !isReadyToAplyingBehaviour) {
			if (linkToSprite.isShowingBehaviourScriptExecuted) {
				startBehaviour ();
			}
		} else if (startDelayCondition == StartDelayTypes.WaitEndAnotherBehaviour && !isReadyToAplyingBehaviour) {
			// If no sprite has waitSpriteName, the method returns and checks again next frame.
			AnimatedSprite waitedSprite = getLinkToWaitedSprite(waitSpriteName);
			if(waitedSprite == null){
				return;
			}

			if(waitedSprite.isBehaviourEnded(waitForObject)){
				startBehaviour();
			}
		} else if (startDelayCondition == StartDelayTypes.WaitStartAnotherBehaviour && !isReadyToAplyingBehaviour) {
			AnimatedSprite waitedSprite = getLinkToWaitedSprite(waitSpriteName);
			if(waitedSprite == null){
				return;
			}
			
			if(waitedSprite.isBehaviourStarted(waitForObject)){
				startBehaviour();
			}
		}
		
		// Example: delay 0.5 and life 2. For about 0.5 s only the delay counts down, then
		// processBehaviour runs every frame while life decreases. Once life reaches 0, a TimeRange
		// behaviour stops, but processBehaviour still runs that frame. Other live conditions never
		// stop here.
		if (isReadyToAplyingBehaviour) {
			if (timeDelayBeforeApplyBehaviour <= 0){
				if (timeLiveBehaviour <= 0) {
					if(liveCondition == LiveScriptTimeTypes.TimeRange){
						stopBehaviour ();
					}
				} else {	
					timeLiveBehaviour -= Time.deltaTime;
				}
				
				processBehaviour ();
			}else{
				timeDelayBeforeApplyBehaviour -= Time.deltaTime;
			}
		}

	}

	/// <summary>
	/// Returns the first registered sprite with this name, destroyed entries included, or null if
	/// none matches.
	/// </summary>
	public AnimatedSprite getLinkToWaitedSprite(string spriteName)
	{
		for (int i = 0; i < AnimatedSprite.createdSprites.Count; i++) {
			if(AnimatedSprite.createdSprites[i].spriteName == spriteName){
				return AnimatedSprite.createdSprites[i];
			}
		}

		return null;
	}
	
	public virtual void usePrefabDataForInicializeBehaviour(){
				
	}
	
	public virtual void processBehaviour(){
		
	}
	
	public virtual void stopBehaviour(){

		AnimatedSprite.deleteBehaviour (linkToSprite.spriteID, behaviourID);

	}
}
