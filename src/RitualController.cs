/*
 * Runs the ritual puzzle one spirit at a time. When the TV is activated it scores the item, name,
 * symbol and radio channel against the current SpiritRitualData entry, then sets the TV state and
 * subtitle from that score. On a full match a timed success coroutine appends the ritual's name
 * fragment, clears the three slots and advances currentRitualIndex to the next entry in rituals.
 * After the last entry it plays the demon reveal and hands over to the final sequence, while
 * ritualBusy blocks new activations during a success or the finale.
 */
using UnityEngine;
using System.Collections;

public class RitualController : MonoBehaviour
{
    /// <summary>
    /// Spirit of the ritual at currentRitualIndex; SetCurrentSpiritFromIndex copies it from the
    /// rituals array, and it is passed to the TV as the contact spirit.
    /// </summary>
    public TVSpiritSwitcher.SpiritType currentSpirit;

    public RitualItemSlot itemSlot;
    public RitualNameSlot nameSlot;
    public RitualSymbolSlot symbolSlot;

    public FrequencySliderUI frequencySlider;
    public TVStateController tvStateController;

    public SubtitleUI subtitleUI;
    public DemonNameUI demonNameUI;

    public FinalSequenceController finalSequenceController;
    /// <summary>
    /// Ordered list of spirits to contact; its length sets how many successes are needed before the
    /// demon finale.
    /// </summary>
    public SpiritRitualData[] rituals;

    /// <summary>
    /// Index into rituals of the active spirit. It only moves forward, by one per success; a value
    /// at or past the array length means every ritual is done.
    /// </summary>
    public int currentRitualIndex = 0;

    /// <summary>
    /// Concatenation of every non-blank fragment earned so far, in ritual order; used in the
    /// completion log.
    /// </summary>
    public string collectedDemonName = "";

    /// <summary>
    /// Timing of a success, in seconds: the success line shows for fragmentDelay, the fragment for
    /// fragmentShowTime, then clearRitualDelay passes before the slots clear. With the defaults the
    /// next spirit becomes active 6.2 + 3 + 0.5 = 9.7 seconds after the success.
    /// </summary>
    public float fragmentDelay = 6.2f;
    public float fragmentShowTime = 3f;
    public float clearRitualDelay = 0.5f;

    /// <summary>
    /// Finale timing: a pause of demonAppearDelay before the demon appears, then each line holds
    /// for demonLineShowTime plus delayBetweenDemonLines, which is 4.5 seconds per line with the
    /// defaults.
    /// </summary>
    public float demonAppearDelay = 2f;
    public float demonLineShowTime = 4f;
    public float delayBetweenDemonLines = 0.5f;

    public bool allFamilySpiritsCompleted = false;

    public AudioClip demonMusicClip;

    [TextArea]
    public string[] finalDemonLines;

    private Coroutine successCoroutine;
    /// <summary>
    /// True from the start of SuccessRoutine until the next spirit is ready or the finale finishes;
    /// ActivateRitual ignores clicks meanwhile.
    /// </summary>
    private bool ritualBusy = false;
    /// <summary>
    /// Ensures the demon finale body runs at most once.
    /// </summary>
    private bool finalStarted = false;

    private void Start()
    {
        SetCurrentSpiritFromIndex();
    }

    /// <summary>
    /// Entry point for a TV click. The four checks give 0 to 4 matches: 0 or 1 means weak contact,
    /// 2 or 3 strong contact with a hint about the first wrong part, and 4 a completed ritual.
    /// </summary>
    public void ActivateRitual()
    {
        if (ritualBusy)
        {
            return;
        }

        if (allFamilySpiritsCompleted)
        {
            return;
        }

        SpiritRitualData currentRitual = GetCurrentRitual();

        if (currentRitual == null)
        {
            Debug.Log("RitualController: нет данных для духа " + currentSpirit);
            return;
        }

        int matches = CountMatches(currentRitual);

        Debug.Log("RitualController: совпадений " + matches);

        // The TV is updated apart from audio and subtitles; a missing tvStateController skips only
        // this part.
        if (tvStateController != null)
        {
            tvStateController.contactSpirit = currentSpirit;

            // Example: correct item and name but wrong symbol and channel gives 2 matches, so
            // StrongContact.
            if (matches <= 1)
            {
                tvStateController.selectedState = TVStateController.TVState.WeakContact;
            }
            else if (matches <= 3)
            {
                tvStateController.selectedState = TVStateController.TVState.StrongContact;
            }
            else
            {
                tvStateController.selectedState = TVStateController.TVState.SuccessContact;
            }

            tvStateController.ApplyState();
        }

        if (matches <= 1)
        {
            StartDistortedContactAudio();
            ShowWeakContactText(currentRitual);
            return;
        }

        if (matches <= 3)
        {
            StartDistortedContactAudio();
            ShowStrongContactText(currentRitual);
            return;
        }

        // A full match stops the contact and TV noise loops before the success routine starts.
        StopContactAudioAfterSuccess();
        CompleteCurrentRitual(currentRitual);
    }

    private void StartDistortedContactAudio()
    {
        if (AudioManager.Instance == null)
        {
            return;
        }

        AudioManager.Instance.PlayWrongContact();
        AudioManager.Instance.PlayContactNoise();
    }

    private void StopContactAudioAfterSuccess()
    {
        if (AudioManager.Instance == null)
        {
            return;
        }

        AudioManager.Instance.PlaySuccessContact();
        AudioManager.Instance.StopContactNoise();
        AudioManager.Instance.StopTVNoise();
    }

    /// <summary>
    /// Stops any earlier success routine before starting a new one, so only one success routine
    /// runs at a time.
    /// </summary>
    private void CompleteCurrentRitual(SpiritRitualData ritual)
    {
        if (successCoroutine != null)
        {
            StopCoroutine(successCoroutine);
        }

        successCoroutine = StartCoroutine(SuccessRoutine(ritual));
    }

    /// <summary>
    /// Shows the success line, waits, then adds this ritual's name fragment to the running name,
    /// the name UI and a subtitle. Blank fragments are skipped, but the same waits still pass.
    /// </summary>
    private IEnumerator SuccessRoutine(SpiritRitualData ritual)
    {
        ritualBusy = true;

        ShowSuccessLineOnly(ritual);

        yield return new WaitForSeconds(fragmentDelay);

        if (!string.IsNullOrWhiteSpace(ritual.demonNameFragment))
        {
            collectedDemonName += ritual.demonNameFragment;

            if (demonNameUI != null)
            {
                demonNameUI.AddFragment(ritual.demonNameFragment);
            }

            if (subtitleUI != null)
            {
                subtitleUI.ShowText("..." + ritual.demonNameFragment, fragmentShowTime);
            }
        }

        // The wait covers the fragment subtitle plus clearRitualDelay, so the slots empty only
        // after the fragment has been shown.
        yield return new WaitForSeconds(fragmentShowTime + clearRitualDelay);

        ClearRitualSlots();

        // The index advances only here, after a full match.
        currentRitualIndex++;

        if (currentRitualIndex >= rituals.Length)
        {
            allFamilySpiritsCompleted = true;

            Debug.Log("RitualController: все духи семьи завершены. Имя собрано: " + collectedDemonName);

            // ritualBusy stays true through the finale and is reset when it ends;
            // allFamilySpiritsCompleted stays true, so ActivateRitual still returns early
            // afterwards.
            yield return StartCoroutine(StartDemonFinalRoutine());
            yield break;
        }

        // Resets the TV to idle noise between spirits before the next spirit is loaded.
        SetTVIdle();

        SetCurrentSpiritFromIndex();

        Debug.Log("RitualController: следующий дух " + currentSpirit);

        ritualBusy = false;
    }

    /// <summary>
    /// Shows the demon on the TV, swaps the ambient audio for demonMusicClip, types each final line
    /// in the demon style, then starts the final sequence.
    /// </summary>
    private IEnumerator StartDemonFinalRoutine()
    {
        if (finalStarted)
        {
            yield break;
        }

        finalStarted = true;

        yield return new WaitForSeconds(demonAppearDelay);

        if (tvStateController != null)
        {
            tvStateController.contactSpirit = TVSpiritSwitcher.SpiritType.Demon;
            tvStateController.selectedState = TVStateController.TVState.DemonContact;
            tvStateController.ApplyState();
        }

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopAmbience();
            AudioManager.Instance.StopContactNoise();
            AudioManager.Instance.StopTVNoise();

            AudioManager.Instance.PlayMusic(demonMusicClip, true);
            AudioManager.Instance.PlayDemonAppear();
        }

        if (subtitleUI != null && finalDemonLines != null)
        {
            for (int i = 0; i < finalDemonLines.Length; i++)
            {
                // Blank lines are skipped without any wait.
                if (!string.IsNullOrWhiteSpace(finalDemonLines[i]))
                {
                    subtitleUI.ShowDemonText(finalDemonLines[i], demonLineShowTime);
                    yield return new WaitForSeconds(demonLineShowTime + delayBetweenDemonLines);
                }
            }
        }

        if (finalSequenceController != null)
        {
            finalSequenceController.StartFinalSequence();
        }

        ritualBusy = false;
    }

    private void SetTVIdle()
    {
        if (tvStateController == null)
        {
            return;
        }

        tvStateController.contactSpirit = TVSpiritSwitcher.SpiritType.None;
        tvStateController.selectedState = TVStateController.TVState.IdleNoise;
        tvStateController.ApplyState();
    }

    private void ClearRitualSlots()
    {
        if (itemSlot != null)
        {
            itemSlot.ClearSlot();
        }

        if (nameSlot != null)
        {
            nameSlot.ClearSlot();
        }

        if (symbolSlot != null)
        {
            symbolSlot.ClearSlot();
        }
    }

    /// <summary>
    /// Loads currentSpirit from rituals at the index, clamping a negative index to 0; an index past
    /// the end marks all spirits completed instead. A null or empty array leaves everything
    /// unchanged.
    /// </summary>
    private void SetCurrentSpiritFromIndex()
    {
        if (rituals == null || rituals.Length == 0)
        {
            return;
        }

        if (currentRitualIndex < 0)
        {
            currentRitualIndex = 0;
        }

        if (currentRitualIndex >= rituals.Length)
        {
            allFamilySpiritsCompleted = true;
            return;
        }

        currentSpirit = rituals[currentRitualIndex].spirit;
    }

    private void ShowWeakContactText(SpiritRitualData ritual)
    {
        if (subtitleUI == null)
        {
            return;
        }

        // Uses the ritual's own weak-contact line, with a built-in fallback when it is blank;
        // shown for 4 seconds.
        string lineToShow = ritual.weakContactLine;

        if (string.IsNullOrWhiteSpace(lineToShow))
        {
            lineToShow = "Сигнал рвётся... дух почти не слышит тебя.";
        }

        subtitleUI.ShowText(lineToShow, 4f);
    }

    private void ShowStrongContactText(SpiritRitualData ritual)
    {
        if (subtitleUI == null)
        {
            return;
        }

        // Hints at the first wrong part; the fallback covers a missing error line in the data.
        // Shown for 5 seconds.
        string lineToShow = GetFirstErrorLine(ritual);

        if (string.IsNullOrWhiteSpace(lineToShow))
        {
            lineToShow = "Контакт почти установлен... но что-то в ритуале неверно.";
        }

        subtitleUI.ShowText(lineToShow, 5f);
    }

    private void ShowSuccessLineOnly(SpiritRitualData ritual)
    {
        if (subtitleUI == null)
        {
            return;
        }

        // Shown for fragmentDelay, the same time SuccessRoutine waits before the fragment subtitle
        // replaces it.
        subtitleUI.ShowText(ritual.successLine, fragmentDelay);
    }

    /// <summary>
    /// Checks the parts in fixed order (item, name, symbol, channel) and returns the error line for
    /// the first that fails; a missing slot or slider counts as wrong. Returns an empty string when
    /// all four match.
    /// </summary>
    private string GetFirstErrorLine(SpiritRitualData ritual)
    {
        if (itemSlot == null || itemSlot.placedItem != ritual.correctItem)
        {
            return ritual.wrongItemLine;
        }

        if (nameSlot == null || !IsCorrectName(nameSlot.enteredName, ritual.correctNames))
        {
            return ritual.wrongNameLine;
        }

        if (symbolSlot == null || symbolSlot.selectedSymbol != ritual.correctSymbol)
        {
            return ritual.wrongSymbolLine;
        }

        if (frequencySlider == null || frequencySlider.CurrentChannel != ritual.correctChannel)
        {
            return ritual.wrongChannelLine;
        }

        return "";
    }

    private SpiritRitualData GetCurrentRitual()
    {
        if (rituals == null || rituals.Length == 0)
        {
            return null;
        }

        if (currentRitualIndex < 0 || currentRitualIndex >= rituals.Length)
        {
            return null;
        }

        return rituals[currentRitualIndex];
    }

    /// <summary>
    /// Counts matching parts out of four with the same tests as GetFirstErrorLine; a missing slot
    /// or slider adds nothing.
    /// </summary>
    private int CountMatches(SpiritRitualData ritual)
    {
        int matches = 0;

        if (itemSlot != null && itemSlot.placedItem == ritual.correctItem)
        {
            matches++;
        }

        if (nameSlot != null && IsCorrectName(nameSlot.enteredName, ritual.correctNames))
        {
            matches++;
        }

        if (symbolSlot != null && symbolSlot.selectedSymbol == ritual.correctSymbol)
        {
            matches++;
        }

        if (frequencySlider != null && frequencySlider.CurrentChannel == ritual.correctChannel)
        {
            matches++;
        }

        return matches;
    }

    /// <summary>
    /// Case- and whitespace-insensitive match against any accepted spelling: for example "  Spirit
    /// " and "spirit" both normalize to "spirit".
    /// </summary>
    private bool IsCorrectName(string enteredName, string[] correctNames)
    {
        string normalizedName = NormalizeName(enteredName);

        for (int i = 0; i < correctNames.Length; i++)
        {
            if (normalizedName == NormalizeName(correctNames[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Null, empty or whitespace-only input becomes an empty string; otherwise surrounding spaces
    /// are trimmed and letters lowercased.
    /// </summary>
    private string NormalizeName(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return "";
        }

        return value.Trim().ToLower();
    }
}
