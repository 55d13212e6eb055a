using UnityEngine;
using Xunit;

[Collection("engine")]
public class InputTests
{
    /// <summary>
    /// The back key on the menu's lobby closes the game.
    /// </summary>
    [Fact]
    public void BackKeyOnTheLobbyQuits()
    {
        PlayerTests.Start(Rigs.NewPrefsFile(), null);
        Assert.False(UnityHost.QuitRequested);

        Program.Run("key Escape");
        Assert.True(UnityHost.QuitRequested);
    }
}
