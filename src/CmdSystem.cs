/*
 * Keeps a table from names to commands, filled by Add. The static constructor registers the four
 * console-variable commands and initializes uConsole before any member of the class is first used.
 * Execute trims the line, parses it into CmdArgs and runs the handler registered under the first
 * word.
 */
using System.Collections.Generic;

/// <summary>
/// The console's commands. A line's first word names a command; a line that names no command
/// goes to the console variables.
/// </summary>
public static class CmdSystem
{
    public delegate void CmdHandler(CmdArgs args);

    private class Cmd
    {
        public CmdHandler handler;
        public CmdFlags flags;
        public string description;
    }

    /// <summary>
    /// Keys are matched with the default string comparer, so command names are case-sensitive.
    /// </summary>
    static Dictionary<string, Cmd> cmds = new Dictionary<string, Cmd>();


    static CmdSystem()
    {
        Add( "set", CVarSystem.Set, CmdFlags.System, "usage: set <name> <value> - sets a console variable, creating it if needed." );
        Add( "cvarlist", CVarSystem.CVarList, CmdFlags.System, "Lists the console variables." );
        Add( "writeconfig", CVarSystem.WriteDump, CmdFlags.System, "Writes the archived console variables to a file." );
        Add( "exec", CVarSystem.ReadDump, CmdFlags.System, "Runs the lines of a file as console commands." );
        uConsole.Initialize();
    }


    /// <summary>
    /// A name added again replaces the earlier command.
    /// </summary>
    public static void Add( string name, CmdHandler handler, CmdFlags flags, string description )
    {
        Cmd cmd = new Cmd();
        cmd.handler = handler;
        cmd.flags = flags;
        cmd.description = description;
        // Assigning through the indexer replaces an existing entry, where Dictionary.Add would
        // throw.
        cmds[name] = cmd;
    }


    public static void Execute( string commandLine )
    {
        string line = commandLine.Trim();
        // A line that is empty or only whitespace returns before it is parsed.
        if ( line.Length == 0 )
            return;

        CmdArgs args = new CmdArgs( line );
        Cmd cmd;
        if ( cmds.TryGetValue( args[0], out cmd ) )
        {
            cmd.handler( args );
            return;
        }

        // A registered command wins over a console variable with the same name.
        if ( !CVarSystem.Execute( args ) )
        {
            uConsole.Log( "Unknown command: " + args[0] );
        }
    }
}
