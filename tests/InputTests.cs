using Fragment.Mobile.Input;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class InputTests
{
    [Fact]
    public void DragGesturePansCameraWithinMoveArea()
    {
        Transform cameraTransform = null;
        Rigs.Scene(() =>
        {
            var area = new GameObject("MoveArea").AddComponent<BoxCollider>();
            area.size = new Vector3(20, 10, 20);

            var cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0, 10, 0);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 10;
            cameraObject.AddComponent<CameraDragPan>().moveArea = area;
            cameraTransform = cameraObject.transform;

            new GameObject("Input").AddComponent<GestureEvents>();
        });

        // A short drag to the left moves the camera to the right (the world follows the finger).
        Drag(640, 540);
        float x = cameraTransform.position.x;
        Assert.True(x > 1f && x < 10f, "camera x after a short drag: " + x);
        Assert.Equal(10f, cameraTransform.position.y, 3);

        // A long drag is stopped at the move area's edge.
        Drag(640, -4000);
        Assert.Equal(10f, cameraTransform.position.x, 3);
    }

    private static void Drag(float fromX, float toX)
    {
        UnityHost.SetMouse(new Vector3(fromX, 360, 0), true);
        UnityHost.Step();
        for (int i = 1; i <= 5; i++)
        {
            UnityHost.SetMouse(new Vector3(fromX + (toX - fromX) * i / 5, 360, 0), true);
            UnityHost.Step();
        }
        UnityHost.SetMouse(new Vector3(toX, 360, 0), false);
        UnityHost.Run(1f);
    }

    [Fact]
    public void BackKeyQuitsThroughBackButtonExit()
    {
        Rigs.Scene(() => new GameObject("Exit").AddComponent<BackButtonExit>());
        UnityHost.Step();
        Assert.False(UnityHost.QuitRequested);

        UnityHost.PressKey(KeyCode.Escape);
        UnityHost.Step();
        UnityHost.Step();
        Assert.True(UnityHost.QuitRequested);
    }
}
