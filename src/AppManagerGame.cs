using UnityEngine;

public static partial class AppManager
{
    private static GameManager _game;

    /// <summary>
    /// The scene's GameManager, found on first use; null outside a mission.
    /// </summary>
    public static GameManager Game
    {
        get
        {
            if (_game == null)
            {
                _game = (GameManager)Object.FindObjectOfType(typeof(GameManager));
            }

            return _game;
        }
    }
}
