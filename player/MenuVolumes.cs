// The options' volume sliders as their prefab holds them (a bar with a collider on the GUI layer)
// and the menu's UI camera, through which NGUI hands a drag to the slider under the finger.
using Fragment.Utility;
using UnityEngine;

public static partial class MenuScene
{
    /// <summary>
    /// The UI camera shows the GUI layer under the menu's UI root (a camera of size 1 sees the
    /// root's 720 units of height), the screen's centre at the origin: the music bar spans x 440 to
    /// 840 at y 460 on the screen, the sound bar the same at y 400.
    /// </summary>
    static void VolumeSliders(OptionsMenu volumes)
    {
        Camera camera = new GameObject("UICamera").AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        camera.transform.position = new Vector3(0f, 0f, -100f);
        camera.cullingMask = LayerTools.CreateMask(Layer.GUI);
        camera.gameObject.AddComponent<UICamera>();
        Bar(volumes.musicSlider, 100f);
        Bar(volumes.sfxSlider, 40f);
    }

    static void Bar(UISlider slider, float y)
    {
        slider.gameObject.layer = LayerTools.ToInt(Layer.GUI);
        slider.transform.localPosition = new Vector3(0f, y, 0f);
        UISprite bar = slider.gameObject.AddComponent<UISprite>();
        bar.width = 400;
        bar.height = 40;
        slider.gameObject.AddComponent<BoxCollider>().size = new Vector3(400f, 40f, 1f);
    }
}
