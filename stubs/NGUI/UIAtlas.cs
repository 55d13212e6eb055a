// Stand-in for NGUI's UIAtlas: a blank placeholder asset that sprites name.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
