/*
 * Marks one entry of a button group as active. For the given index, each ButtonDelegate in
 * bdToSwitch shows its rn_on renderer and hides rn_off, while every other entry does the reverse.
 * Each plain renderer in buttonsToSwitch is enabled only at that index.
 */
using UnityEngine;
using System.Collections.Generic;


public class SettingsButtonSwitcher : MonoBehaviour 
	{
	// list of buttons to switch (2 items by default)
	// meshes - for simple objects, buttons - for hi-level objects with ON/OFF-button-behavoiur
	public List<Renderer> buttonsToSwitch = new List<Renderer>();
	public List<ButtonDelegate> bdToSwitch = new List<ButtonDelegate>();
	
	void Start()
		{

		}

	void Update()
		{

		}
	
	
	//--------------------------	Info methods
	public void switchToButton(int activeButtonIndex)
		{
		if(bdToSwitch.Count > 0)
			{
			for(int i=0;i<bdToSwitch.Count;i++)
				{
				// An index outside the list range, such as -1, leaves every entry in its off
				// state.
				if(i != activeButtonIndex)
					{
					bdToSwitch[i].rn_on.enabled = false;
					bdToSwitch[i].rn_off.enabled = true;
					}
				else
					{
					bdToSwitch[i].rn_on.enabled = true;
					bdToSwitch[i].rn_off.enabled = false;
					}
				}
			}
		
		if(buttonsToSwitch.Count > 0)
			{
			for(int i=0;i<buttonsToSwitch.Count;i++)
				{
				if(i != activeButtonIndex)
					{
					buttonsToSwitch[i].enabled = false;
					}
				else
					{
					buttonsToSwitch[i].enabled = true;
					}
				}
			}
		}
	}
