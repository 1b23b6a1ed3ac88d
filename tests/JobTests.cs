/*
 * Plays scenes through the base class's text commands (click, type, slide, drag, wait) and checks
 * the scene's objects, component fields and the console log, where lines such as "audio: ..." and
 * "scene: ..." record sounds and scene loads. Each test loads a fresh scene, drives one job and
 * then asserts on whether named objects are active, on component state read through Get, and on
 * displayed text. The ritual tests build their inputs with Parts. Each wait advances game time, so
 * its length decides which point of a timed sequence the next assertion sees.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test for each job the player does.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void MainMenuStartsHidesShowsAndQuits()
    {
        Load("MainMenuScene");
        Run("click HideMenuButton");
        Assert.False(IsActive("MenuPanel"));
        Run("click ShowMenuButton");
        Assert.True(IsActive("MenuPanel"));
        // Quit only sets PlayerLoop.quitRequested, which the base constructor resets for each
        // test; the scene stays loaded, so StartButton can still be clicked afterwards.
        Run("click QuitButton");
        Assert.True(PlayerLoop.quitRequested);
        Run("click StartButton");
        // The scene change shows up only as a "scene:" line in Output, and finding TV confirms
        // that the GameScene objects are present.
        Assert.Contains("scene: GameScene", Output);
        Assert.True(IsActive("TV"));
    }

    [Fact]
    public void VolumeIsSetSavedAndRestored()
    {
        Load("MainMenuScene");
        Run("slide VolumeSlider 0.25");
        Assert.Equal(0.25f, AudioListener.volume);
        // Putting the global volume back to 1 before reloading means the 0.25 read afterwards must
        // come from what the menu saved and restored. "wait 0" runs one frame so that Start can
        // apply it.
        AudioListener.volume = 1f;
        Load("MainMenuScene");
        Run("wait 0");
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.Equal(0.25f, Get<Slider>("VolumeSlider").value);
    }

    [Fact]
    public void ButtonClickPlaysClickSound()
    {
        Load("MainMenuScene");
        Run("click ShowMenuButton");
        // "once" marks a one-shot play, unlike the "loop" lines checked elsewhere.
        Assert.Contains("audio: play ButtonClick once", Output);
    }

    [Fact]
    public void GameSceneStartsLoopingAudio()
    {
        Load("GameScene");
        // The loops start in Start, which runs only with the first command's frame after Load,
        // hence the empty wait.
        Run("wait 0");
        Assert.Contains("audio: play Music loop", Output);
        Assert.Contains("audio: play Ambience loop", Output);
        Assert.Contains("audio: play TVNoise loop", Output);
    }

    [Fact]
    public void InventorySelectionMovesKeepsAndClears()
    {
        Load("GameScene");
        Run("click Slot_PlushRabbit");
        Assert.Equal(InventoryItemType.PlushRabbit, InventoryManager.Instance.SelectedItem);
        Assert.Equal("Slot_PlushRabbit", Get<Transform>("SelectedFrame").parent.name);
        Assert.True(IsActive("InspectButton"));

        // Clicking TV and ChannelText keeps the selection, so these objects do not clear it, while
        // clicking Floor does.
        Run("click Slot_PrayerBook", "click TV", "click ChannelText");
        Assert.Equal(InventoryItemType.PrayerBook, InventoryManager.Instance.SelectedItem);
        Assert.Equal("Slot_PrayerBook", Get<Transform>("SelectedFrame").parent.name);

        Run("click Floor");
        Assert.Equal(InventoryItemType.None, InventoryManager.Instance.SelectedItem);
        Assert.False(IsActive("SelectedFrame") || IsActive("InspectButton"));

        // A click that names no object also leaves nothing selected.
        Run("click Slot_VHSTape", "click");
        Assert.Equal(InventoryItemType.None, InventoryManager.Instance.SelectedItem);
    }

    [Fact]
    public void InspectShowsTurnsAndRemovesModel()
    {
        Load("GameScene");
        Run("click Slot_PlushRabbit", "click InspectButton");
        Assert.Equal("Плюшевый кролик", TextOf("ItemName"));
        Assert.StartsWith("Потёртый кролик", TextOf("ItemDescription"));
        // The inspected model is the first child of ModelSpawnPoint, and the "(Clone)" suffix is
        // Unity's name for an instantiated copy.
        Transform model = Get<Transform>("ModelSpawnPoint").GetChild(0);
        Assert.Equal("PlushRabbitModel(Clone)", model.name);

        Run("drag RotateArea 10 0");
        Vector3 euler = model.rotation.eulerAngles;
        // A drag of 10 along X gives a yaw of 356, which is -4 degrees wrapped into the 0–360
        // range of eulerAngles. X stays 0, so a horizontal drag does not tilt the model.
        Assert.Equal(356f, euler.y, 2);
        Assert.Equal(0f, euler.x, 2);

        Run("click InspectCloseButton");
        Assert.False(IsActive("InspectPanel"));
        Assert.Equal(0, Get<Transform>("ModelSpawnPoint").childCount);
    }

    [Fact]
    public void ItemSlotPlacesSelectedItemOnly()
    {
        Load("GameScene");
        Run("click ItemSlot");
        // With nothing selected, clicking the slot places nothing.
        Assert.Equal(0, Get<Transform>("ItemSlot").childCount);

        Run("click Slot_PlushRabbit", "click ItemSlot");
        Assert.Equal(InventoryItemType.PlushRabbit, Get<RitualItemSlot>("ItemSlot").placedItem);
        Assert.Equal("PlushRabbit(Clone)", Get<Transform>("ItemSlot").GetChild(0).name);
        // Placing an item uses up the selection, and the one-shot placement sound is logged.
        Assert.Equal(InventoryItemType.None, InventoryManager.Instance.SelectedItem);
        Assert.Contains("audio: play RitualPartPlaced once", Output);
    }

    [Fact]
    public void NameSlotTakesTypedName()
    {
        Load("GameScene");
        Run("click NameSlot", "type NameInput Timmy", "click NameConfirmButton");
        Assert.False(IsActive("NamePanel"));
        Assert.Equal("Timmy", TextOf("NameText"));

        Run("click NameSlot");
        // Reopening the slot shows the last confirmed name in the input field.
        Assert.Equal("Timmy", Get<TMPro.TMP_InputField>("NameInput").text);
    }

    [Fact]
    public void SymbolSlotPlacesChosenSymbol()
    {
        Load("GameScene");
        Run("click SymbolSlot", "click SymbolConfirmButton");
        Assert.False(IsActive("SymbolPanel"));
        // Confirming without a choice closes the panel and leaves the symbol at None.
        Assert.Equal(RitualSymbolType.None, Get<RitualSymbolSlot>("SymbolSlot").selectedSymbol);

        Run("click SymbolSlot", "click SunButton", "click MoonButton");
        Assert.True(IsActive("MoonFrame"));
        // Only the last chosen symbol's frame stays active.
        Assert.False(IsActive("SunFrame"));
        Run("click SymbolConfirmButton");
        Assert.Equal(RitualSymbolType.Moon, Get<RitualSymbolSlot>("SymbolSlot").selectedSymbol);
        Assert.Equal("Moon(Clone)", Get<Transform>("SymbolSlot").GetChild(0).name);
    }

    [Fact]
    public void FrequencySliderShowsChannelAndTunes()
    {
        Load("GameScene");
        Run("slide FrequencySlider 7");
        // Channel 7 is shown padded to two digits.
        Assert.Equal("07", TextOf("ChannelText"));
        // EndsWith means the tune loop both starts and stops within the slide command, as the last
        // two log lines.
        Assert.EndsWith("audio: play ChannelTune loop\naudio: stop ChannelTune\n", Output.Replace("\r", ""));
    }

    [Fact]
    public void TVAnswersSuccessStrongAndWeakContact()
    {
        Load("GameScene");
        // These are the matching parts for the first spirit. By 3 s the full reply is shown, and
        // by 7 s the fragment "ИР" is both the subtitle and DemonNameText. By 10 s the ritual has
        // moved on to Eliza and all three slots are cleared.
        Run(Parts("PlushRabbit", "Timmy", "Sun", 3));
        Run("click TV", "wait 3");
        Assert.Equal("Мой зайчик... Спасибо. Он шепчет мне своё имя...", TextOf("SubtitleText"));
        Run("wait 4");
        Assert.Equal("...ИР", TextOf("SubtitleText"));
        Assert.Equal("ИР", TextOf("DemonNameText"));
        Run("wait 3");
        RitualController ritual = Get<RitualController>("RitualController");
        Assert.Equal(TVSpiritSwitcher.SpiritType.Eliza, ritual.currentSpirit);
        Assert.Equal(InventoryItemType.None, Get<RitualItemSlot>("ItemSlot").placedItem);
        Assert.Equal("", Get<RitualNameSlot>("NameSlot").enteredName);
        Assert.Equal(RitualSymbolType.None, Get<RitualSymbolSlot>("SymbolSlot").selectedSymbol);

        // Now that the ritual is on Eliza, PrayerBook and Eliza with no symbol and channel 0 give
        // StrongContact, while Basketball and Steve below give WeakContact.
        Run(Parts("PrayerBook", "Eliza", null, 0));
        Run("click TV", "wait 2");
        Assert.Equal(TVStateController.TVState.StrongContact, ritual.tvStateController.selectedState);
        Assert.Equal("Не этот знак хранил меня.", TextOf("SubtitleText"));

        Run(Parts("Basketball", "Steve", null, 0));
        Run("click TV", "wait 2");
        Assert.Equal(TVStateController.TVState.WeakContact, ritual.tvStateController.selectedState);
        Assert.Equal("...тишина... одни помехи...", TextOf("SubtitleText"));
    }

    [Theory]
    [InlineData(TVStateController.TVState.Off, false, null, null, 0f)]
    [InlineData(TVStateController.TVState.IdleNoise, true, null, "NoiseFrame", 0.4f)]
    [InlineData(TVStateController.TVState.WeakContact, true, "Steve", "GlitchFrame", 0.9f)]
    [InlineData(TVStateController.TVState.StrongContact, true, "Steve", "GlitchFrame", 1.5f)]
    [InlineData(TVStateController.TVState.SuccessContact, true, "Steve", "NoiseFrame", 2f)]
    [InlineData(TVStateController.TVState.DemonContact, true, "Demon", "NoiseFrame", 3f)]
    public void TVStateSetsScreenSpiritNoiseAndLight(TVStateController.TVState state, bool screen, string spirit, string noise, float light)
    {
        Load("GameScene");
        TVStateController tv = Get<TVStateController>("TVStateController");
        // Flicker is turned off so the light intensity can be compared exactly. Steve is set as
        // the contact spirit, so the contact rows expect Steve, while the DemonContact row expects
        // Demon and Off and IdleNoise show no spirit.
        tv.lightFlicker = false;
        tv.contactSpirit = TVSpiritSwitcher.SpiritType.Steve;
        tv.selectedState = state;
        // The state is set directly on the field, so a short wait lets the controller apply it
        // over a few frames.
        Run("wait 0.2");

        Assert.Equal(screen, IsActive("ScreenBack") && IsActive("ScreenGlow"));
        Assert.Equal(light, tv.screenLight.intensity);
        Assert.Equal(spirit == null ? 0 : 1, Children("Spirits").Count(IsShown));
        Assert.True(spirit == null || IsActive(spirit));
        Assert.Equal(noise == null ? 0 : 1, Children("Noise").Count(IsShown));
        // The one active noise child is identified by the start of its name.
        Assert.True(noise == null || Children("Noise").Single(IsShown).name.StartsWith(noise));
    }

    [Fact]
    public void TVPreviewInEditModeStartsNoNoise()
    {
        Load("GameScene");
        TVStateController tv = Get<TVStateController>("TVStateController");
        // OnValidate is private, so it is found by reflection and called directly, with isPlaying
        // false to act like an edit-mode preview. The finally block restores isPlaying, because
        // the base constructor does not reset it for the next test.
        MethodInfo validate = typeof(TVStateController).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic);
        Application.isPlaying = false;

        try
        {
            tv.selectedState = TVStateController.TVState.Off;
            validate.Invoke(tv, null);
            Assert.False(IsActive("ScreenBack"));
            Assert.Equal(0f, tv.screenLight.intensity);

            tv.selectedState = TVStateController.TVState.StrongContact;
            tv.contactSpirit = TVSpiritSwitcher.SpiritType.Eliza;
            validate.Invoke(tv, null);
            Assert.True(IsActive("ScreenBack"));
            Assert.Equal(1.5f, tv.screenLight.intensity);
            Assert.True(IsActive("Eliza"));
            // In edit mode the contact state shows its spirit but leaves every noise child
            // inactive.
            Assert.Equal(0, Children("Noise").Count(IsShown));
        }
        finally
        {
            Application.isPlaying = true;
        }
    }

    [Fact]
    public void SubtitlesTypeHideCancelAndColour()
    {
        Load("GameScene");
        Run("wait 0");
        SubtitleUI subtitles = Get<SubtitleUI>("SubtitleUI");
        subtitles.ShowText("Кто здесь", 1f);
        Run("wait 0.1");
        // After 0.1 s the text must be a non-empty, strict prefix of the 9-character line, which
        // shows that it is typed out gradually.
        Assert.True(TextOf("SubtitleText").Length is > 0 and < 9 && "Кто здесь".StartsWith(TextOf("SubtitleText")));
        Run("wait 0.5");
        Assert.Equal("Кто здесь", TextOf("SubtitleText"));
        // The typing sound loops while characters appear and stops once the line is complete.
        Assert.Contains("audio: play SpiritTyping loop\naudio: stop SpiritTyping", Output.Replace("\r", ""));
        Run("wait 1");
        Assert.False(IsActive("SubtitlePanel"));

        // The demon line turns the text red. A plain ShowText issued while it is still showing
        // replaces it, turns the colour back to white and types the short line fully within 0.3 s.
        subtitles.ShowDemonText("Я здесь", 5f);
        Run("wait 0.1");
        Assert.Equal(Color.red, Get<TMPro.TMP_Text>("SubtitleText").color);
        subtitles.ShowText("Нет", 0.5f);
        Run("wait 0.3");
        Assert.Equal("Нет", TextOf("SubtitleText"));
        Assert.Equal(Color.white, Get<TMPro.TMP_Text>("SubtitleText").color);
        Run("wait 0.5");
        Assert.False(IsActive("SubtitlePanel"));
    }

    [Fact]
    public void FinaleFollowsFourthSpiritAndReturnsToMenu()
    {
        Load("GameScene");
        RitualController ritual = Get<RitualController>("RitualController");
        Run(Parts("PlushRabbit", "Timmy", "Sun", 3));
        // Each 10 s wait lets one ritual finish, so the next Parts call feeds the next spirit. The
        // fourth needs 12.5 s to reach DemonContact, and collectedDemonName by then holds the
        // fragments from all four rituals.
        Run("click TV", "wait 10");
        Run(Parts("PrayerBook", "Eliza", "Cross", 7));
        Run("click TV", "wait 10");
        Run(Parts("Basketball", "Steve", "Triangle", 12));
        Run("click TV", "wait 10");
        Run(Parts("FamilyPhoto", "Sarah", "Moon", 21));
        Run("click TV", "wait 12.5");

        Assert.Equal(TVStateController.TVState.DemonContact, ritual.tvStateController.selectedState);
        Assert.True(IsActive("Demon"));
        Assert.Contains("audio: play DemonMusic loop", Output);
        Assert.Equal(Color.red, Get<TMPro.TMP_Text>("SubtitleText").color);
        Assert.Equal("ИРВЕЛАСУ", ritual.collectedDemonName);

        // The ending runs on a timeline: a full fade and the end text at +19 s, the camera effect
        // at +23 s, NoSignal at +26 s and the main menu at +31 s.
        Run("wait 19");
        Assert.Equal(1f, Get<Image>("FadeImage").color.a);
        Assert.StartsWith("ИРВЕЛАСУ ВСПОМНИЛ", TextOf("EndText"));
        Run("wait 4");
        Assert.True(Get<BadTVEffect>("Main Camera").on);
        Run("wait 3");
        Assert.True(IsActive("NoSignal"));
        Run("wait 5");
        Assert.True(IsActive("MenuPanel"));
        Assert.Contains("scene: MainMenuScene", Output);
    }

    [Fact]
    public void DocumentsPageWrapAndTabs()
    {
        Load("GameScene");
        Run("click DocumentsButton");
        Assert.Equal("Тимми", TextOf("FileTitle"));
        Assert.Equal("TimmyPhoto", Get<Image>("FilePhoto").sprite.name);

        // Previous on the first page wraps to the last one, whose photo Image is disabled. Next
        // wraps back to the first page.
        Run("click PreviousFileButton");
        Assert.Equal("Сара", TextOf("FileTitle"));
        Assert.False(Get<Image>("FilePhoto").enabled);
        Run("click NextFileButton");
        Assert.Equal("Тимми", TextOf("FileTitle"));

        foreach (string tab in new[] { "Channels", "Newspaper", "Rules", "Files" })
        {
            Run("click " + tab + "TabButton");
            // For each tab button, exactly its own tab is the only active one among the four.
            Assert.Equal(new[] { tab + "Tab" }, new[] { "FilesTab", "ChannelsTab", "NewspaperTab", "RulesTab" }.Where(IsActive));
        }

        Run("click DocumentsCloseButton");
        Assert.False(IsActive("DocumentsPanel"));
    }

    [Fact]
    public void PauseAsksBeforeExitToMenu()
    {
        Load("GameScene");
        Run("click PauseButton");
        Assert.True(IsActive("ConfirmPanel"));
        Run("click ConfirmNoButton");
        Assert.False(IsActive("ConfirmPanel"));

        // timeScale is static. Zeroing it before Yes checks that leaving for the menu restores it
        // to 1.
        Time.timeScale = 0f;
        Run("click PauseButton", "click ConfirmYesButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(IsActive("MenuPanel"));
    }

    static GameObject[] Children(string name)
    {
        return CommandRunner.Children(CommandRunner.Find(name));
    }

    static bool IsShown(GameObject child)
    {
        // activeSelf ignores the parents, so a child counts as shown by its own flag even under an
        // inactive parent.
        return child.activeSelf;
    }
}
