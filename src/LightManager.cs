/*
 * Switches groups of vehicle light objects on and off by activating them, and plays or stops the
 * emergency-light animation along with the blue lights.
 */
using UnityEngine;

public class LightManager : MonoBehaviour
{

	public GameObject[] WhiteFront;
	public GameObject[] WhiteSide;
	public GameObject[] WhiteBack;
	public GameObject[] BlueLights;
	public GameObject[] OrangeL;
	public GameObject[] OrangeR;
	public GameObject[] RedBack;
	public GameObject[] Bonus;
	public GameObject[] deploymentLights;

	public bool bBlueLights = true;
	public bool bWhiteFront;
	public bool bWhiteSide;
	public bool bWhiteBack;
	public bool bOrangeL;
	public bool bOrangeR;
	public bool bRedBack;
	public bool bBonus;
	Animator animator;
	// Use this for initialization
	void Start ()
	{
		// Setting the flag to true first lets the EnableEmergencyLights(false) call below pass its
		// change check, so the blue lights really go off and the animation stops.
		bBlueLights = true;
		EnableEmergencyLights(false);
		
		ToggleLights(WhiteFront, true);
		ToggleLights(WhiteSide, false);
		ToggleLights(WhiteBack, true);
		
		ToggleLights(OrangeL, false);
		ToggleLights(OrangeR, false);
		
		ToggleLights(RedBack, true);

		SetDeploymentLights(false);

	}
	
	void ToggleLights(GameObject[] gos, bool state)
	{
		foreach(GameObject go in gos)
		{
			go.SetActive(state);		
		}	
	}

	public void SetDeploymentLights(bool on)
	{
		// A null deployment array is skipped here; ToggleLights makes no such check.
		if(deploymentLights != null)
		{
			for(int i = 0; i < deploymentLights.Length; i++)
			{
				deploymentLights[i].SetActive(on);
			}
		}
	}

	public void EnableEmergencyLights(bool on)
	{
		// Acts only on a change of state, so repeated calls with the same value neither toggle
		// objects nor restart the animation.
		if(bBlueLights != on)
		{
			bBlueLights = on;
			ToggleLights(BlueLights, on);
			if(on)
			{
				animation.Play("TestLights");
			}
			else
			{
				animation.Stop();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
