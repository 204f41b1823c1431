/*
 * Keeps the process-wide registry of CVars by name and connects it to the console: typed reads,
 * the set command, bare-name commands, listing, and writing and reading config files. Registration
 * happens inside the CVar constructors, so a variable is findable once constructed, and setting an
 * unknown name creates and registers a new one. Config files hold one set line per Archive-flagged
 * variable and are read back by passing each non-empty line to CmdSystem.Execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


public static class CVarSystem
{
    public const string CONFIG_FORMAT = "set {0} \"{1}\"\n";
    public const string CONFIG_FILE = "config.cfg";

    /// <summary>
    /// Shared by every caller; keys use the default ordinal, case-sensitive string comparison.
    /// </summary>
    static Dictionary<string, CVar> cvars = new Dictionary<string, CVar>();


    public static void Register( CVar cvar )
    {
        // A duplicate name is merged into the first instance through CVar.Update; the newer object
        // is not stored.
        CVar prev = CVarSystem.Find( cvar.Name );
        if ( prev != null )
        {
            prev.Update( cvar );
        }
        else
        {
            cvars.Add( cvar.Name, cvar );
        }
    }


    public static CVar Find( string name )
    {
        // Unknown names give null; the typed getters below turn that into false, 0, 0 or an empty
        // string.
        if ( cvars.ContainsKey( name ) )
            return cvars[name];

        return null;
    }


    public static bool GetCVarBool( string name )
    {
        CVar cvar = Find( name );
        if ( cvar != null )
            return cvar.BoolValue;

        return false;
    }

    public static int GetCVarInteger( string name )
    {
        CVar cvar = Find( name );
        if ( cvar != null )
            return cvar.IntegerValue;

        return 0;
    }

    public static float GetCVarFloat( string name )
    {
        CVar cvar = Find( name );
        if ( cvar != null )
            return cvar.FloatValue;

        return 0f;
    }

    public static string GetCVarString( string name )
    {
        CVar cvar = Find( name );
        if ( cvar != null )
            return cvar.Value;

        return string.Empty;
    }


    public static void Set( CmdArgs args )
    {
        // Expects args[1] as the name and args[2] as the value; CmdArgs keeps quote characters
        // inside words, so they are stripped here.
        CVar cvar = Find( args[1] );

        string newCVarValue = args[2];
        int numQuotes = 0;

        for ( int i = 0; i < args[2].Length; ++i )
        {
            if ( args[2][i] == '"' )
                numQuotes++;
        }

        // An even quote count strips the first and last characters when both are quotes.
        if ( numQuotes > 0 && ( numQuotes % 2 ) == 0 && args[2][0] == '"' && args[2][args[2].Length - 1] == '"' )
        {
            // Example: ""x"" has four quotes and becomes "x"; a"b has one quote and stays as it
            // is.
            newCVarValue = args[2].Substring( 1, args[2].Length - 2 );
        }

        if ( cvar != null )
        {
            // The Value setter forces the write, so unlike the bare-name form in Execute this path
            // does not stop at ReadOnly.
            cvar.Value = newCVarValue;
        }
        else
        {
            // Unknown names become untyped string CVars, registered by the constructor.
            cvar = new CVar( args[1], newCVarValue, 0, string.Empty );
        }

        cvar.PrintValue();
    }

    // This sets variables internally, not from the command line
    static void Set( string name, string value, CVarFlags flags )
    {
        CVar cvar = Find( name );

        if ( cvar != null )
        {
            cvar.Value = value;
            // Flags are added after the value has been parsed, so a type flag first added here
            // shapes parsing only from the next change.
            cvar.SetFlag( flags );
        }
        else
        {
            cvar = new CVar( name, value, flags, string.Empty );
            cvar.PrintValue();
        }
    }

    public static void SetCVarBool( string name, bool value, CVarFlags flags )
    {
        flags |= CVarFlags.Bool;

        if ( value )
        {
            Set( name, "1", flags );
        }
        else
        {
            Set( name, "0", flags );
        }
    }

    public static void SetCVarInteger( string name, int value, CVarFlags flags )
    {
        Set( name, value.ToString(), flags | CVarFlags.Integer );
    }

    public static void SetCVarFloat( string name, float value, CVarFlags flags )
    {
        Set( name, value.ToString(), flags | CVarFlags.Float );
    }

    public static void SetCVarString( string name, string value, CVarFlags flags )
    {
        Set( name, value, flags );
    }


    public static bool Execute( CmdArgs args )
    {
        CVar cvar = Find( args[0] );
        if ( cvar != null )
        {
            if ( args.ArgC() == 1 )
            {
                // special case to show the cvar value
                cvar.PrintValue();
                // more verbose
                uConsole.Log( cvar.Description );
            }
            else
            {
                // Console path that honours ReadOnly; false is returned only when no CVar has the
                // name.
                cvar.CommandSetValue( args[1] );
                cvar.PrintValue();
            }

            return true;
        }

        return false;
    }

    public static void CVarList( CmdArgs args = null )
    {
        foreach ( KeyValuePair<string, CVar> kv in cvars )
        {
            kv.Value.PrintValue();
        }

        uConsole.Log( string.Empty );
    }


    public static void WriteDump( CmdArgs args )
    {
        // ArgC counts the command word, so one or two arguments are accepted; without a filename
        // the file is config.cfg.
        if ( args.ArgC() > 2 )
        {
            uConsole.Log( "usage: writeconfig <filename>\n  Writes CVars flagged as Archive to <filename>. Omitting 2nd arg will write to config.cfg\n" );
            return;
        }

        StringBuilder builder = new StringBuilder( cvars.Count * 16 );
        string filename = CONFIG_FILE;
        if ( args.ArgC() == 2 )
            filename = args[1];

        foreach ( KeyValuePair<string, CVar> kv in cvars )
        {
            if ( kv.Value.CheckFlag( CVarFlags.Archive ) )
            {
                // Writes the raw text of each Archive variable as set name "value" followed by a
                // newline.
                builder.AppendFormat( CONFIG_FORMAT, kv.Key, kv.Value.Value );
            }
        }

        File.WriteAllText( filename, builder.ToString(), Encoding.UTF8 );
        uConsole.Log( "Wrote config to " + filename );
    }


    public static void ReadDump( CmdArgs args )
    {
        if ( args.ArgC() != 2 )
        {
            uConsole.Log( "usage: exec <filename>\n  Reads CVars from <filename>, overwriting any existing values." );
            return;
        }

        if ( !File.Exists( args[1] ) )
        {
            uConsole.LogWarning( args[1] + " file does not exist." );
            return;
        }

        // Each non-empty line is handed to CmdSystem.Execute in file order.
        string[] lines = File.ReadAllText( args[1], Encoding.UTF8 ).Split( uConsole.NEWLINE_ARRAY );
        for ( int i = 0; i < lines.Length; i++ )
        {
            if ( string.IsNullOrEmpty( lines[i] ) == true )
                continue;

            CmdSystem.Execute( lines[i] );
        }
    }

}
