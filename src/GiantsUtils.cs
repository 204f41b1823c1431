using Prime31;
using UnityEngine;

public static class GiantsUtils
{
    /// <summary>
    /// South and East walk down the screen, toward the viewer.
    /// </summary>
    public static bool IsFrontFacing(MoveDirection dir)
    {
        return dir == MoveDirection.South || dir == MoveDirection.East;
    }

    public static bool CanPlayerTweet()
    {
        return TwitterCombo.isLoggedIn();
    }

    /// <summary>
    /// Listens for Twitter logins; calling it again does not add a second listener.
    /// </summary>
    public static void HandleSocialLogins()
    {
        TwitterManager.loginSucceededEvent -= HandleTwitterLogin;
        TwitterManager.loginSucceededEvent += HandleTwitterLogin;
    }

    private static void HandleTwitterLogin(string user)
    {
        Debug.Log("Logged in to Twitter as " + user);
    }
}
