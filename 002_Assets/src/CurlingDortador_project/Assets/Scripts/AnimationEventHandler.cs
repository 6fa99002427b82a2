/*
 * Animation event receivers that each store the passed integer into slide_condition, the one value
 * they all share.
 */
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour
{
    public int slide_condition;
    public void OnSlideStart(int _val)
    {
        slide_condition = _val;
    }
    public void OnStoneDrop(int _val)
    {
        slide_condition = _val;
    }
    public void OnSlideFinish(int _val)
    {
        slide_condition = _val;
    }
}
