using UnityEngine;

/// <summary>
/// The in-game console: its log lines go to the engine's log, and it owns the console variables
/// that set up its display.
/// </summary>
public static class uConsole
{
    public static readonly char[] NEWLINE_ARRAY = new char[] { '\n', '\r' };

    private static bool isOpen;


    /// <summary>
    /// Registers the console's own variables; CmdSystem calls it before any line runs.
    /// </summary>
    public static void Initialize()
    {
        new CVar( "con_notifytime", "3", CVarFlags.Float | CVarFlags.Archive, "Seconds a console line stays on screen." );
        new CVar( "con_enable_button", "1", CVarFlags.Bool | CVarFlags.Archive, "Shows the button that opens the console." );
    }

    public static void Log( string message )
    {
        Debug.Log( message );
    }

    public static void LogWarning( string message )
    {
        Debug.LogWarning( message );
    }

    public static void LogError( string message )
    {
        Debug.LogError( message );
    }

    public static void ToggleConsole( object arg )
    {
        isOpen = !isOpen;
        Log( isOpen ? "Console opened." : "Console closed." );
    }
}
