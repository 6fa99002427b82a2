/*
 * Holds the state of one row in a rubric and turns a click on that row into expand or collapse
 * requests on the owning RubricScript. onClick acts only when the rubric is idle and no row has a
 * pending expand or collapse. It then uses the rubric's expandedIndex to expand this row, collapse
 * it, or collapse the row that is already open. collapseItem only sets flags, state and timer
 * values, while expandItem and UpdateAnimation are empty overridable hooks.
 */
using UnityEngine;

public class BaseMenuItemScript : MonoBehaviour {

    public RubricScript itemRubricScript;
    public TextMesh onlineStatusMesh;
    public static float maxDeleyBeforeSendCanInvite = 3.0f;
    public GameObject mainItemObject;
    public Transform mainObjTransform;
    public int itemIndex;
    public bool isVisible;
    public bool isInviteForPlayerSended;
    public float timeDelayBeforeCanSendInvite;
    public bool isExpanded;
    public bool isNeedExpand;
    public bool isNeedCollapse;
    public int clickOnRubricAfterAction = -1; 

    /// <summary>
    /// A click is ignored while an invite delay is running. Example: with expandedIndex 2, a click
    /// on row 5 collapses row 2 and records 5 as expanded, but expandItem is not called for row 5
    /// here.
    /// </summary>
    public void onClick(){
        if(isInviteForPlayerSended && timeDelayBeforeCanSendInvite>0.0f) return;
        for (int i = 0; i < itemRubricScript.itemsScripts.Count; i++){
           if (itemRubricScript.currentAnimationState==RubricScript.State.Nothing){
              if (itemRubricScript.itemsScripts[i].isNeedCollapse || 
                  itemRubricScript.itemsScripts[i].isNeedExpand) return;
           }         
        }
        if (itemRubricScript.currentAnimationState==RubricScript.State.Nothing){
           if (!isNeedCollapse  && !isNeedExpand && ! itemRubricScript.isScrollingNow && !itemRubricScript.isNeedReturnToFreezePos){
                  if (itemRubricScript.expandedIndex == -1){
                      expandItem(); 
                  }else if(itemRubricScript.expandedIndex == itemIndex){
                      collapseItem();
                      itemRubricScript.expandedIndex = -1;
                  }else{
                      itemRubricScript.itemsScripts[itemRubricScript.expandedIndex].collapseItem();
                      itemRubricScript.expandedIndex = itemIndex;
                  }            
           }
        }
    }

    public virtual void expandItem(){
        
    }

    public void collapseItem(){
        // collapsingIndex is copied from expandedIndex before anything changes, so onClick updates
        // expandedIndex only after this call.
        itemRubricScript.collapsingIndex = itemRubricScript.expandedIndex;
        isNeedCollapse = true;
        isExpanded = false;
        itemRubricScript.currentAnimationState = RubricScript.State.Collapsing;
        itemRubricScript.actionTimer = 0.0f;
        itemRubricScript.timeIntervalForAction = 0.2f;
    }

    public virtual void UpdateAnimation(){
        
    }
}
