/*
 * Splits a command line into words at spaces while keeping quoted spans together; the quote
 * characters stay in the words and are stripped later by callers such as CVarSystem.Set.
 */
using System.Collections.Generic;
using System.Text;


public class CmdArgs
{
    string[] argv;


    public CmdArgs( string args )
    {
        List<string> argsList = new List<string>();
        int insideQuotes = 0;
        int lastWord = 0;

        // toggle for parsing var input into quoted versus non-quoted 
        for ( int i = 0; i < args.Length; ++i )
        {
            if ( args[i] == '"' )
            {
                insideQuotes++;
            }

            // Example: set a "b c" gives set, a and "b c"; two spaces in a row yield an empty
            // word.
            if ( args[i] == ' ' && (insideQuotes & 1) == 0 )
            {
                argsList.Add( args.Substring( lastWord, i - lastWord ) );
                lastWord = i + 1;
            }
        }

        // add the rest of the args to the list.
        argsList.Add( args.Substring( lastWord, args.Length - lastWord ) );

        // Empty input still yields one empty word, so ArgC is never zero.
        argv = argsList.ToArray();
    }


    public int ArgC()
    {
        return argv.Length;
    }


    public string ArgV( uint index )
    {
        return argv[index];
    }


    public string this[int index]
    {
        get
        {
            return argv[index];
        }
    }


    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        for ( int i = 0; i < ArgC(); i++ )
        {
            builder.Append( argv[i] );
            builder.Append( ' ' );
        }

        return builder.ToString();
    }
}
