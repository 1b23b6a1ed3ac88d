/*
 * Checks how the TV scores ritual parts, plus edge cases in the scripts, by the same
 * command-driven play as the job tests. Each theory row or fact loads GameScene, sets parts with
 * Parts, clicks TV and reads the contact state or subtitle.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on: how the TV scores a ritual, and the scripts' edge cases.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// These rows are all against the first spirit. The reply names the first wrong part in the
    /// order item, name, symbol, channel. In row two both the item and the channel are wrong, yet
    /// it answers about the item. Only row one, with a single matching part, falls to WeakContact.
    /// </summary>
    [Theory]
    [InlineData("PlushRabbit", "x", null, 0, TVStateController.TVState.WeakContact, "...холодно... кто здесь?..")]
    [InlineData("Basketball", "Timmy", "Sun", 0, TVStateController.TVState.StrongContact, "Это не моё... где мой зайчик?")]
    [InlineData("PlushRabbit", "x", "Sun", 0, TVStateController.TVState.StrongContact, "Ты зовёшь не меня...")]
    [InlineData("PlushRabbit", "Timmy", null, 3, TVStateController.TVState.StrongContact, "Не тот знак... я люблю, когда светло.")]
    [InlineData("PlushRabbit", "Timmy", "Sun", 0, TVStateController.TVState.StrongContact, "Шипит... я тебя почти не слышу.")]
    public void ContactLevelAndFirstWrongPart(string item, string name, string symbol, int channel, TVStateController.TVState state, string line)
    {
        Load("GameScene");
        Run(Parts(item, name, symbol, channel));
        Run("click TV", "wait 2");
        Assert.Equal(state, Get<TVStateController>("TVStateController").selectedState);
        Assert.Equal(line, TextOf("SubtitleText"));
    }

    /// <summary>
    /// Leading spaces and capitals count as a match, and so does this Cyrillic form. Together with
    /// the right item they reach StrongContact.
    /// </summary>
    [Theory]
    [InlineData("  TIMMY")]
    [InlineData("тимми")]
    public void NameIsTrimmedLowerCasedAndAnyVariantCounts(string name)
    {
        Load("GameScene");
        Run(Parts("PlushRabbit", name, null, 0));
        Run("click TV");
        Assert.Equal(TVStateController.TVState.StrongContact, Get<TVStateController>("TVStateController").selectedState);
    }

    [Fact]
    public void TVClickIgnoredWhileSuccessRuns()
    {
        Load("GameScene");
        Run(Parts("PlushRabbit", "Timmy", "Sun", 3));
        Run("click TV", "wait 1", "click TV", "wait 9");
        // The second click 1 s in changes nothing: the success word and SuccessContact appear once
        // each, and the ritual index moved by one.
        Assert.Single(Regex.Matches(Output, "совпадений"));
        Assert.Single(Regex.Matches(Output, "SuccessContact once"));
        Assert.Equal(1, Get<RitualController>("RitualController").currentRitualIndex);
    }

    [Fact]
    public void InspectIgnoresItemWithoutData()
    {
        Load("GameScene");
        InventoryInspectUI inspect = Get<InventoryInspectUI>("Inventory");
        // With the VHSTape data removed, inspecting that item leaves the panel closed.
        inspect.itemData = inspect.itemData.Where(data => data.itemType != InventoryItemType.VHSTape).ToArray();
        Run("click Slot_VHSTape", "click InspectButton");
        Assert.False(IsActive("InspectPanel"));
    }

    [Fact]
    public void DocumentsWithoutFilesClearFields()
    {
        Load("GameScene");
        Run("click DocumentsButton");
        // With an empty file list, paging clears the title, short info and body text and hides the
        // photo with a null sprite.
        Get<DocumentsPanel>("DocumentsPanel").personalFiles = new PersonalFilePage[0];
        Run("click FilesTabButton", "click NextFileButton");
        Assert.Equal("", TextOf("FileTitle") + TextOf("FileShortInfo") + TextOf("FileBody"));
        Assert.False(Get<Image>("FilePhoto").enabled);
        Assert.Null(Get<Image>("FilePhoto").sprite);
    }
}
