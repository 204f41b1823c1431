/*
 * Starts levels from the world map with a chosen save and checks the player's look: the outfit
 * atlas, the hair and face sprites, and the outfit change particles. Outfit and Sprite read the
 * look back from the player's children. The tests change the look through saved data, console
 * commands or a purchase made inside a level.
 */
using UnityEngine;
using Xunit;

public class CustomizationTests : LevelTest
{
    private string Outfit
    {
        get { return Player.GetComponentInChildren<BRATEVELAtlasSpriteSelector>().Atlas.name; }
    }

    private string Sprite(string part)
    {
        return Find<SpriteRenderer>(Player, part).sprite.name;
    }

    [Fact]
    public void ALevelStartsWithTheSavedOutfitAndHairAndTheGiantsFace()
    {
        PlayFromWorldMap(new[] { "S.E" }, data =>
        {
            // Set in the save before the level starts, so the player is built with them.
            data.SetCurrentPlayerOutfitName("Outfit_2");
            data.SetCurrentPlayerHairName("Hair_2");
        });

        Assert.Equal("Outfit_2", Outfit);
        // Hair_2 shows as the sprite Hair_2Front, and the quiff stays hidden.
        Assert.Equal("Hair_2Front", Sprite("frontHair"));
        Assert.False(Find<SpriteRenderer>(Player, "frontQuiff").gameObject.activeSelf);
        Assert.Equal("Face-01", Sprite("Face"));
    }

    [Fact]
    public void ConsoleCommandsChangeTheLookAtOnceAndKeepItOnAnUnknownName()
    {
        PlayFromWorldMap(new[] { "S.E" });

        CmdSystem.Execute("SetOutfit Outfit_2");
        CmdSystem.Execute("SetHair Hair_2");
        CmdSystem.Execute("SetFace 2");
        // An index of 2 picks Face-03, while a full name picks that very face.
        string faceByIndex = Sprite("Face");
        CmdSystem.Execute("SetFace Face-05");
        string faceByName = Sprite("Face");
        // With only two arguments, SetAppearance prints its usage and changes nothing, so Outfit_2
        // stays.
        CmdSystem.Execute("SetAppearance Outfit_1 Hair_1");
        // An unknown outfit name throws and leaves both the shown outfit and the saved one as they
        // were.
        Assert.ThrowsAny<System.Exception>(() => CmdSystem.Execute("SetOutfit Nope"));

        Assert.Equal("Outfit_2", Outfit);
        Assert.Equal("Hair_2Front", Sprite("frontHair"));
        Assert.Equal("Face-03", faceByIndex);
        Assert.Equal("Face-05", faceByName);
        Assert.Contains("usage: SetAppearance <outfitname> <hairname> <facenumber>", Log);
        Assert.Equal("Outfit_2", Data.GetCurrentPlayerOutfitName());
    }

    [Fact]
    public void BuyingACosmeticFromTheMountainSpriteMakesItTheSavedLook()
    {
        // Five coins, and the rewards are granted through the console and saved before the level
        // is played.
        StartGame(data =>
        {
            data.ModifyCurrency(5);
            foreach (string owned in new[] { "story_curiosity_1", "story_joy_1", "story_hope_1", "hair_2", "prop_lantern", "prop_well" })
            {
                CmdSystem.Execute("reward " + owned);
            }
            CmdSystem.Execute("saveplayerprefs");
        });
        PlayFromWorldMap(new[] { "S.D" });

        // After walking onto tile (2, 0) and 1.5 seconds of play, a confirmation popup is found
        // and confirmed, which buys the coat.
        Walk(Tile(2, 0));
        Engine.Run(1.5f);
        Object.FindObjectOfType<ConfirmationPopup>().OnConfirmClicked();
        Engine.Run(2f);

        Assert.Equal("Outfit_2", Data.GetCurrentPlayerOutfitName());
        Assert.Equal("Outfit_2", Outfit);
        // At most 3 of the 5 coins are left, so the coat cost at least 2.
        Assert.True(Data.GetCurrency() <= 3);
        Assert.Equal("You get Traveller's Coat", Find<UnityEngine.UI.Text>(Object.FindObjectOfType<SimplePopup>(), "Text").text);
    }

    [Fact]
    public void TheOutfitChangeParticlesPlayForTheirTimeThenCallBack()
    {
        PlayFromWorldMap(new[] { "S.E" });
        PlayerAppearanceController appearance = Player.GetComponent<PlayerAppearanceController>();
        ParticleSystem particles = Find<ParticleSystem>(Player, "OutfitParticles");
        bool done = false;

        appearance.PlayOutfitChangeParticles(() => done = true);
        // At 0.3 seconds the particles still emit and the callback has not come; by 0.8 seconds
        // the callback has come and emission has stopped.
        Engine.Run(0.3f);
        bool emittingMidway = particles.enableEmission && !done;
        Engine.Run(0.5f);

        Assert.True(emittingMidway);
        Assert.True(done);
        Assert.False(particles.enableEmission);
    }
}
