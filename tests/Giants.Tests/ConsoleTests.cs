/*
 * Feeds console lines to CmdSystem, then checks the variables through CVarSystem and the printed
 * text through the shared log.
 */
using System.IO;
using Xunit;

public class ConsoleTests : GameTest
{
    [Fact]
    public void TypedLinesSetPrintAndListVariablesAndReportUnknownCommands()
    {
        // A bare name prints its value in quotes, and a name followed by a word sets the variable
        // to that word without quotes.
        CmdSystem.Execute("set test_colour \"blue\"");
        CmdSystem.Execute("test_colour");
        CmdSystem.Execute("test_colour red");
        CmdSystem.Execute("cvarlist");
        CmdSystem.Execute("nosuchcommand");

        Assert.Contains("test_colour = \"blue\"", Log);
        Assert.Equal("red", CVarSystem.GetCVarString("test_colour"));
        Assert.Contains("con_notifytime = ", Log);
        Assert.Contains("Unknown command: nosuchcommand", Log);
    }

    [Fact]
    public void WriteconfigThenExecRestoresTheArchivedVariablesOnly()
    {
        string config = Path.Combine(dataPath, "test.cfg");
        CmdSystem.Execute("set test_speed 3");
        CmdSystem.Execute("con_notifytime 7");
        // test_speed, made with set, is left out of the file, while con_notifytime is written, so
        // exec brings 7 back over the later 1.
        CmdSystem.Execute("writeconfig " + config);
        CmdSystem.Execute("con_notifytime 1");

        CmdSystem.Execute("exec " + config);

        Assert.Equal(7f, CVarSystem.GetCVarFloat("con_notifytime"));
        Assert.DoesNotContain("test_speed", File.ReadAllText(config));
    }

    [Fact]
    public void AReadOnlyVariableIsRefusedFromTheConsole()
    {
        new CVar("test_locked", "1", CVarFlags.Integer | CVarFlags.ReadOnly, "locked");

        // Refused with a message, and the value stays 1.
        CmdSystem.Execute("test_locked 5");

        Assert.Equal(1, CVarSystem.GetCVarInteger("test_locked"));
        Assert.Contains("test_locked is readonly", Log);
    }
}
