/*
 * Holds references to the face sprite, background and text label of one mission log line.
 */
using UnityEngine;

public class MissionLogLine : MonoBehaviour
{
	public UISprite charFace;
	public UISprite background;
	public UILabel text;
}
