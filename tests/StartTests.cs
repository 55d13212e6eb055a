using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[Collection("engine")]
public class StartTests
{
    [Fact]
    public void SplashFadesItsPanelsThenLoadsTheMainMenu()
    {
        UnityHost.Reset();
        Scenes.Register();
        Application.LoadLevel(0);
        UIPanel rondo = GameObject.Find("rondoPanel").GetComponent<UIPanel>();
        UIPanel frag = GameObject.Find("fragPanel").GetComponent<UIPanel>();

        UnityHost.Run(2.5f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(frag.alpha > 0 && rondo.alpha < 1);

        UnityHost.Run(1.5f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(rondo == null);
    }
}
