/*
 * Checks that encrypted save fields outlast an engine reset: a saved value reads back in a fresh
 * run without its plain text showing in player prefs, and a deleted one yields the caller's
 * fallback.
 */
using System;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveFieldTests : GameTest
{
    [Fact]
    public void AnEncryptedFieldIsStoredEncryptedAndReadBackInAFreshRun()
    {
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField("progress", "{\"level\":3}");
        // The raw entry is looked up under the Base64 of the name's UTF-8 bytes, the key the saved
        // field is expected to use.
        string stored = PlayerPrefs.GetString(Convert.ToBase64String(Encoding.UTF8.GetBytes("progress")));

        Engine.Reset();

        Assert.DoesNotContain("level", stored);
        Assert.Equal("{\"level\":3}", BRATEVELSaveLoadUtils.Instance.LoadEncryptedField("progress"));
    }

    [Fact]
    public void ADeletedFieldGivesTheFallback()
    {
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField("progress", "x");
        BRATEVELSaveLoadUtils.Instance.DeleteEncryptedField("progress");

        Engine.Reset();

        Assert.Equal("none", BRATEVELSaveLoadUtils.Instance.LoadEncryptedField("progress", "none"));
    }
}
