/*
 * Toggles a top-down overview of the map by tweening the main camera's orthographic size, position
 * and rotation over transitionTime seconds while cross-fading two pairs of border materials. Start
 * finds the normal and overview border objects by tag, saves the materials' original colors and
 * makes the overview borders transparent; OnDestroy writes the saved colors back.
 * EnableOverviewMode flips overviewEnabled, saving the camera pose on entry and tweening back to
 * it on exit, and ignores calls until the zoom tween's completion callback clears
 * transitionOnProgress. Camera input components are turned off on entry and on again only after an
 * exit finishes.
 */
using UnityEngine;
using Fragment.RescueMobile.GUI;
using System;
using Holoville.HOTween;
using HOTween = Holoville.HOTween.HOTween;
using Holoville.HOTween.Core;
using Fragment.RescueMobile.Localization;
public class OverviewMode : MonoBehaviour {
	/// <summary>
	/// Orthographic size the camera zooms out to in overview.
	/// </summary>
	public static float HeightInOverviewMode = 75f;
	private GameObject mapBorders;
	private GameObject mapBordersOverview;
	private GameObject mainCamera;
	private GameObject mainBoard;
	private Assets.Plugins.FingerGestures.Scripts.Toolbox.Camera.TBPinchZoom cameraZoom;
	private float zoomBeforeOverview;
	private Vector3 cameraPosBeforeOverview;
	private Vector3 cameraRotBeforeOverview;
	/// <summary>
	/// Static so the state can be read without a reference to this component; reset to false in
	/// Start.
	/// </summary>
	public static bool overviewEnabled = false;

	public UILabel overviewButtontext;

	private Material firstMaterial;
	private Material secondMaterial;
	private Material firstMaterialOverview;
	private Material secondMaterialOverview;

	/// <summary>
	/// Black until Start reads the real colors; OnDestroy restores whatever is stored here.
	/// </summary>
	private Color firstMaterialOriginalColor = Color.black;
	private Color secondMaterialOriginalColor = Color.black;
	private Color firstMaterialOverviewOriginalColor = Color.black;
	private Color secondMaterialOverviewOriginalColor = Color.black;
	void Start () {
		overviewEnabled = false;

		mapBorders = GameObject.FindGameObjectWithTag("MapBorders");
		mapBordersOverview = GameObject.FindGameObjectWithTag("MapBordersOverview");

		if (mapBorders == null)
		{
			Debug.LogError("OverviewMode::Start - map borders not found");
		}

		if (mapBordersOverview == null)
		{
			Debug.LogError("OverviewMode::Start - map borders overview not found");
		}

		// Only the first child and its first child are read: the child supplies firstMaterial, the
		// grandchild secondMaterial.
		if (mapBorders != null &&
		    mapBorders.transform.childCount > 0 && 
		    mapBorders.transform.GetChild(0).childCount > 0)
		{
			// sharedMaterial is the material shared by every renderer that uses it, so color
			// tweens affect all of them, which is why OnDestroy puts the saved colors back.
			firstMaterial = mapBorders.transform.GetChild(0).renderer.sharedMaterial;
			secondMaterial = mapBorders.transform.GetChild(0).GetChild(0).renderer.sharedMaterial;

			if (firstMaterial != null)
			{
				Color color = new Color(firstMaterial.color.r, firstMaterial.color.g, firstMaterial.color.b, firstMaterial.color.a);
				firstMaterialOriginalColor = color;
			}
	
			if (secondMaterial != null)
			{
				Color color = new Color(secondMaterial.color.r, secondMaterial.color.g, secondMaterial.color.b, secondMaterial.color.a);
				secondMaterialOriginalColor = color;
			}
		}
		else
		{
			Debug.LogError("OverviewMode::Start - borders child counts not match");
		}

		if (mapBordersOverview != null &&
		    mapBordersOverview.transform.childCount > 0 && 
		    mapBordersOverview.transform.GetChild(0).childCount > 0)
		{
			firstMaterialOverview = mapBordersOverview.transform.GetChild(0).renderer.sharedMaterial;
			secondMaterialOverview = mapBordersOverview.transform.GetChild(0).GetChild(0).renderer.sharedMaterial;

			if (firstMaterialOverview != null)
			{
				Color color = new Color(firstMaterialOverview.color.r, firstMaterialOverview.color.g, firstMaterialOverview.color.b, firstMaterialOverview.color.a);
				firstMaterialOverviewOriginalColor = color;
			}
			
			if (secondMaterialOverview != null)
			{
				Color color = new Color(secondMaterialOverview.color.r, secondMaterialOverview.color.g, secondMaterialOverview.color.b, secondMaterialOverview.color.a);
				secondMaterialOverviewOriginalColor = color;
			}
		}
		else
		{
			Debug.LogError("OverviewMode::Start - borders child counts not match");
		}

		// Overview borders keep their color but start at alpha 0, hidden until overview is
		// entered.
		if (firstMaterialOverview != null)
		{
			Color tempColor = firstMaterialOverviewOriginalColor;
			tempColor.a = 0;
			firstMaterialOverview.color = tempColor;
		}
		if (secondMaterialOverview != null)
		{
			Color tempColor = secondMaterialOverviewOriginalColor;
			tempColor.a = 0;
			secondMaterialOverview.color = tempColor;
		}

		mainCamera = Camera.main.gameObject;

		if (mainCamera == null)
		{
			Debug.LogError("OverviewMode::Start - main camera null");
		}
		cameraZoom = mainCamera.GetComponent<Assets.Plugins.FingerGestures.Scripts.Toolbox.Camera.TBPinchZoom>();
		// The board's position is where the camera centers in overview; an object tagged
		// DynamicWaterObstruction is used when no MainBoard is found.
		mainBoard = GameObject.FindGameObjectWithTag("MainBoard");
		if (mainBoard == null)
		{
			Debug.LogError("OverviewMode::Start - main board null");

			mainBoard = GameObject.FindGameObjectWithTag("DynamicWaterObstruction");
			if (mainBoard == null)
			{
				Debug.LogError("OverviewMode::Start - main board null still null");
			}
		}
	}
	int debugCount;
	/// <summary>
	/// Toggles overview and reschedules itself every 4 to 5 seconds, counting runs in debugCount.
	/// </summary>
	void DebugTest()
	{
		debugCount++;

		Invoke("DebugTest", UnityEngine.Random.Range(4f, 5f));
		EnableOverviewMode();
	}

	void OnDestroy()
	{
		if (firstMaterial != null)
		{
			firstMaterial.color = firstMaterialOriginalColor;
		}
		
		if (secondMaterial != null)
		{
			secondMaterial.color = secondMaterialOriginalColor;
		}
		if (firstMaterialOverview != null)
		{
			firstMaterialOverview.color = firstMaterialOverviewOriginalColor;
		}
		if (secondMaterialOverview != null)
		{
			secondMaterialOverview.color = secondMaterialOverviewOriginalColor;
		}
	}

	/// <summary>
	/// Duration in seconds of every tween in one transition.
	/// </summary>
	private float transitionTime = 2.0f;

	/// <summary>
	/// Set when a transition starts and cleared in CameraZoomOutFinished, the callback of the zoom
	/// tween.
	/// </summary>
	private bool transitionOnProgress;
	public void EnableOverviewMode()
	{
		// Calls during a running transition are dropped, so a double tap cannot start opposing
		// tweens.
		if (transitionOnProgress)
		{
			return;
		}
		transitionOnProgress = true;

		// The flag flips before any tween starts, so it already names the target state, and the
		// button text offers the opposite action.
		overviewEnabled = !overviewEnabled;

		string localizationString =  overviewEnabled ? "MISSION_OVERVIEW_EXIT" : "MISSION_OVERVIEW";
		overviewButtontext.SetLocalizedText(LocalizationSheets.Sheet.Menus, localizationString);

		EaseType easetype = EaseType.EaseOutCubic;
		// The branch follows the new flag value, so one call enters overview and the next leaves
		// it.
		if (mainCamera != null && mapBorders != null  && overviewEnabled)
		{
			// The pose saved here is what the exit branch tweens back to.
			cameraPosBeforeOverview = mainCamera.transform.position;
			cameraRotBeforeOverview = mainCamera.transform.rotation.eulerAngles;
			// Turns off the camera's pan and zoom components so they cannot move it during or in
			// overview.
			SetCameraComponentsEnabled(false);

			zoomBeforeOverview = mainCamera.camera.orthographicSize;
			HOTween.To(mainCamera.camera, transitionTime, new TweenParms().Prop("orthographicSize", HeightInOverviewMode).Ease(easetype)
			           .OnComplete(new TweenDelegate.TweenCallback(CameraZoomOutFinished)));

			// The camera moves above the board's center at its current height, so only x and z
			// change.
			Vector3 cameraPos = mainBoard.transform.position;
			cameraPos.y = mainCamera.transform.position.y;
			HOTween.To(mainCamera.transform, transitionTime, new TweenParms().Prop("position", cameraPos).Ease(easetype));

			// A rotation of 90 degrees around x points the camera straight down.
			Vector3 cameraRotation = new Vector3(90, 0, 0);
			HOTween.To(mainCamera.transform, transitionTime, new TweenParms().Prop("rotation", cameraRotation).Ease(easetype));

			// Normal borders fade to alpha 0 and overview borders to alpha 1, each keeping its
			// original RGB.
			if (firstMaterial != null)
			{
				Color color = firstMaterialOriginalColor;
				color.a = 0;
				HOTween.To(firstMaterial, transitionTime, new TweenParms().Prop("color", color).Ease(easetype));
			}
			
			if (secondMaterial != null)
			{
				Color color = secondMaterialOriginalColor;
				color.a = 0;
				HOTween.To(secondMaterial, transitionTime, new TweenParms().Prop("color", color).Ease(easetype));
			}

			if (firstMaterialOverview != null)
			{
				Color color = firstMaterialOverviewOriginalColor;
				color.a = 1;
				HOTween.To(firstMaterialOverview, transitionTime, new TweenParms().Prop("color", color).Ease(easetype));
			}
			if (secondMaterialOverview != null)
			{
				Color color = secondMaterialOverviewOriginalColor;
				color.a = 1;
				HOTween.To(secondMaterialOverview, transitionTime, new TweenParms().Prop("color", color).Ease(easetype));
			}
		}
		else if (mainCamera != null && mapBorders != null && !overviewEnabled)
		{
			// Exit reverses entry: zoom, position and rotation return to the saved values, and the
			// same zoom callback ends the transition.
			HOTween.To(mainCamera.camera, transitionTime, new TweenParms().Prop("orthographicSize", zoomBeforeOverview).Ease(easetype)
			           .OnComplete(new TweenDelegate.TweenCallback(CameraZoomOutFinished)));
			HOTween.To(mainCamera.transform, transitionTime, new TweenParms().Prop("position", cameraPosBeforeOverview).Ease(easetype));
			HOTween.To(mainCamera.transform, transitionTime, new TweenParms().Prop("rotation", cameraRotBeforeOverview).Ease(easetype));
			mapBorders.gameObject.SetActive(true);

			if (firstMaterial != null)
			{
				// Normal borders return to their full original colors while overview borders fade
				// back to alpha 0.
				HOTween.To(firstMaterial, transitionTime, new TweenParms().Prop("color", firstMaterialOriginalColor).Ease(easetype));
			}
			
			if (secondMaterial != null)
			{
				HOTween.To(secondMaterial, transitionTime, new TweenParms().Prop("color", secondMaterialOriginalColor).Ease(easetype));
			}

			if (firstMaterialOverview != null)
			{
				Color color = firstMaterialOverviewOriginalColor;
				color.a = 0;
				HOTween.To(firstMaterialOverview, transitionTime, new TweenParms().Prop("color", color).Ease(easetype));
			}
			if (secondMaterialOverview != null)
			{
				Color color = secondMaterialOverviewOriginalColor;
				color.a = 0;
				HOTween.To(secondMaterialOverview, transitionTime, new TweenParms().Prop("color", color).Ease(easetype));
			}
		}
		else
		{
			Debug.LogError("OverviewMode::EnableOverviewMode - not all neccessary componenbts found");
		}
	}

	/// <summary>
	/// Runs when a zoom tween ends; input comes back only after leaving overview, so it stays off
	/// while the overview is shown.
	/// </summary>
	void CameraZoomOutFinished()
	{
		transitionOnProgress = false;
		if (!overviewEnabled)
		{
			SetCameraComponentsEnabled(!overviewEnabled);
		}
	}

	/// <summary>
	/// p is applied to the pan component, the optional WSACameraZoom and the pinch zoom on the main
	/// camera.
	/// </summary>
	private void SetCameraComponentsEnabled(bool p)
	{
		mainCamera.GetComponent<Fragment.Mobile.Input.CameraDragPan>().enabled = p;

		if (mainCamera.GetComponent<WSACameraZoom>() != null)
		{
			mainCamera.GetComponent<WSACameraZoom>().enabled = p;
		}

		cameraZoom.enabled = p;
	}
}
