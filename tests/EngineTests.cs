using UnityEngine;
using Xunit;

[Collection("engine")]
public class EngineTests
{
    /// <summary>
    /// The game's null checks (e.g. ActionLog, BaseTool, Extinguish) rely on a destroyed object
    /// comparing equal to null once the frame has ended.
    /// </summary>
    [Fact]
    public void DestroyedObjectEqualsNullAfterTheFrame()
    {
        UnityHost.Reset();
        GameObject panel = new GameObject("panel");
        UIPanel widget = panel.AddComponent<UIPanel>();

        Object.Destroy(panel);
        Assert.False(panel == null);
        UnityHost.Step();

        Assert.True(panel == null);
        Assert.True(widget == null);
        Assert.False(widget);
        Assert.Null(GameObject.Find("panel"));
    }
}
