/*
 * Builds the menu and game scenes in code. Register hands each builder to PlayerLoop under its
 * scene name, and each builder creates objects with Make, Ui, ButtonObject and Text, then wires
 * the game's components together through their fields and button listeners. Fields whose names
 * follow a pattern are set by reflection through SetField, so the item, symbol, spirit, source and
 * clip names here must match those fields' names. BuildGame creates the inactive Prefabs holder
 * before anything calls Prefab, which parents new objects under the static prefabs field. Objects
 * there are inactive in hierarchy, so CommandRunner neither finds nor prints them.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The two scenes, built in code with the game's scripts, their fields set as the scene would set
/// them. Prefabs sit under an inactive holder, so they are in no way part of the running scene.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Layer given to the three ritual slots and the TV; the selection clearer's mask is built from
    /// it, so both change together.
    /// </summary>
    const int RitualLayer = 6;

    /// <summary>
    /// Seven item types, with None left out; their order must match ItemTexts, because BuildGame
    /// pairs the two arrays by index.
    /// </summary>
    static readonly InventoryItemType[] Items =
    {
        InventoryItemType.PlushRabbit, InventoryItemType.PrayerBook, InventoryItemType.VHSTape, InventoryItemType.Basketball,
        InventoryItemType.FamilyPhoto, InventoryItemType.NurseryKey, InventoryItemType.ChildDrawing
    };

    /// <summary>
    /// Name, then description, for Items[i]; a missing row makes the itemData query throw
    /// IndexOutOfRangeException.
    /// </summary>
    static readonly string[][] ItemTexts =
    {
        new[] { "Плюшевый кролик", "Потёртый кролик без одного уха. На бирке детским почерком: «Т.»" },
        new[] { "Молитвенник", "Старая книга в кожаном переплёте, на обложке вытиснен крест." },
        new[] { "Видеокассета", "Кассета без подписи. Плёнка местами смята." },
        new[] { "Баскетбольный мяч", "Сдутый мяч с выцветшим номером на боку." },
        new[] { "Семейное фото", "Четверо на крыльце дома, над крышей висит луна." },
        new[] { "Ключ от детской", "Маленький ключ на красной ленте." },
        new[] { "Детский рисунок", "Солнце, дом и чёрная фигура в окне." }
    };

    /// <summary>
    /// Each name must match the RitualSymbolPanel method Select plus the name, its field name plus
    /// Frame, and the RitualSymbolSlot field name plus Prefab; a mismatch throws while the scene is
    /// built.
    /// </summary>
    static readonly string[] Symbols = { "Sun", "ClosedDoor", "Eye", "Spiral", "Moon", "Cross", "Triangle", "Hand" };

    /// <summary>
    /// Parent used by Prefab; BuildGame sets it to the inactive holder, and that must happen before
    /// the first Prefab call.
    /// </summary>
    static Transform prefabs;

    public static void Register()
    {
        // The scene names are the ones passed to Load; Program starts with "MainMenuScene".
        PlayerLoop.RegisterScene("MainMenuScene", BuildMainMenu);
        PlayerLoop.RegisterScene("GameScene", BuildGame);
    }

    static void BuildMainMenu()
    {
        MainCamera();
        Make("EventSystem", null, typeof(EventSystem));
        Audio();
        Transform canvas = Ui("Canvas", null, typeof(Canvas)).transform;

        GameObject panel = Ui("MenuPanel", canvas);
        MenuUI menu = panel.AddComponent<MenuUI>();
        menu.menuPanel = panel;
        // Each listener is bound to this MenuUI instance, so the buttons act on the panel it
        // holds.
        ButtonObject("StartButton", panel.transform, menu.StartGame);
        ButtonObject("QuitButton", panel.transform, menu.QuitGame);
        ButtonObject("HideMenuButton", panel.transform, menu.HideMenu);
        // ShowMenuButton sits on the canvas, not under MenuPanel, so deactivating the panel leaves
        // this button active.
        ButtonObject("ShowMenuButton", canvas, menu.ShowMenu);

        Slider volume = Ui("VolumeSlider", canvas, typeof(Slider)).GetComponent<Slider>();
        // The slider and its VolumeSettings share one object, and the component gets the slider
        // through its field.
        volume.gameObject.AddComponent<VolumeSettings>().volumeSlider = volume;
    }

    static void BuildGame()
    {
        // The camera's BadTVEffect is kept here and later handed to FinalSequenceController.
        BadTVEffect badTV = MainCamera().AddComponent<BadTVEffect>();
        Make("EventSystem", null, typeof(EventSystem));
        Audio();
        SceneAudioStarter starter = Make("SceneAudioStarter", null).AddComponent<SceneAudioStarter>();
        starter.musicClip = Clip("Music");
        starter.ambienceClip = Clip("Ambience");
        starter.tvNoiseClip = Clip("TVNoise");
        prefabs = Make("Prefabs", null).transform;
        // Deactivated at once, so everything that Prefab later parents here is inactive in
        // hierarchy.
        prefabs.gameObject.SetActive(false);
        Transform canvas = Ui("Canvas", null, typeof(Canvas)).transform;

        // Inventory
        GameObject inventory = Make("Inventory", null);
        InventoryManager manager = inventory.AddComponent<InventoryManager>();
        InventoryInspectUI inspect = inventory.AddComponent<InventoryInspectUI>();
        manager.inspectUI = inspect;
        // 1 << 6 = 64, a mask holding only RitualLayer, which is the layer of the item, name and
        // symbol slots and the TV.
        inventory.AddComponent<InventorySelectionClearer>().ignoreLayers = new LayerMask { value = 1 << RitualLayer };

        foreach (InventoryItemType item in Items)
        {
            // No listener is passed; each slot button gets an InventorySlotUI with its item type
            // and a SelectedFrame child.
            InventorySlotUI slot = ButtonObject("Slot_" + item, canvas, null).AddComponent<InventorySlotUI>();
            slot.itemType = item;
            slot.selectedFrame = Ui("SelectedFrame", slot.transform);
        }

        inspect.inspectButton = ButtonObject("InspectButton", canvas, inspect.OpenSelectedItem);
        inspect.inspectPanel = Ui("InspectPanel", canvas);
        inspect.itemNameText = Text("ItemName", inspect.inspectPanel.transform, "");
        inspect.descriptionText = Text("ItemDescription", inspect.inspectPanel.transform, "");
        // The cast works because Ui makes the object's transform a RectTransform.
        inspect.rotateArea = (RectTransform)Ui("RotateArea", inspect.inspectPanel.transform).transform;
        ButtonObject("InspectCloseButton", inspect.inspectPanel.transform, inspect.CloseInspectPanel);
        inspect.canvas = canvas.GetComponent<Canvas>();
        inspect.modelSpawnPoint = Make("ModelSpawnPoint", null).transform;
        // The index pairs each item with its ItemTexts row; model prefabs are named after the item
        // plus Model, e.g. PlushRabbitModel, and are separate from the ritual prefab PlushRabbit.
        inspect.itemData = Items.Select((item, i) => new InventoryInspectItemData
        {
            itemType = item,
            itemName = ItemTexts[i][0],
            description = ItemTexts[i][1],
            modelPrefab = Prefab(item + "Model")
        }).ToArray();
        // Floor is the only collider here left on the default layer, outside the mask above.
        Make("Floor", null, typeof(Collider));

        // Ritual slots
        RitualItemSlot itemSlot = Make("ItemSlot", null, typeof(Collider)).AddComponent<RitualItemSlot>();
        itemSlot.gameObject.layer = RitualLayer;

        foreach (InventoryItemType item in Items)
        {
            // E.g. PlushRabbit fills the field PlushRabbitPrefab, matched with case ignored, with
            // a prefab named PlushRabbit.
            SetField(itemSlot, item.ToString() + "Prefab", Prefab(item.ToString()));
        }

        RitualNameSlot nameSlot = Make("NameSlot", null, typeof(Collider)).AddComponent<RitualNameSlot>();
        nameSlot.gameObject.layer = RitualLayer;
        // A world-space TextMeshPro under the slot, unlike the UI texts that Text makes.
        nameSlot.nameText = Make("NameText", nameSlot.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
        nameSlot.namePanel = Ui("NamePanel", canvas).AddComponent<RitualNamePanel>();
        nameSlot.namePanel.nameInput = Ui("NameInput", nameSlot.namePanel.transform, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        ButtonObject("NameConfirmButton", nameSlot.namePanel.transform, nameSlot.namePanel.ConfirmName);

        RitualSymbolSlot symbolSlot = Make("SymbolSlot", null, typeof(Collider)).AddComponent<RitualSymbolSlot>();
        symbolSlot.gameObject.layer = RitualLayer;
        symbolSlot.symbolPanel = Ui("SymbolPanel", canvas).AddComponent<RitualSymbolPanel>();

        foreach (string symbol in Symbols)
        {
            // Binds the panel's instance method named Select plus the symbol, e.g. SelectSun;
            // CreateDelegate throws ArgumentException if no such method exists.
            UnityAction select = (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), symbolSlot.symbolPanel, "Select" + symbol);
            GameObject button = ButtonObject(symbol + "Button", symbolSlot.symbolPanel.transform, select);
            // The selection frame is a child of its own button and goes into the panel field named
            // after the symbol plus Frame.
            SetField(symbolSlot.symbolPanel, symbol + "Frame", Ui(symbol + "Frame", button.transform));
            SetField(symbolSlot, symbol + "Prefab", Prefab(symbol));
        }

        ButtonObject("SymbolConfirmButton", symbolSlot.symbolPanel.transform, symbolSlot.symbolPanel.ConfirmSelection);

        Slider slider = Ui("FrequencySlider", canvas, typeof(Slider)).GetComponent<Slider>();
        // The rituals' channels, 3 to 21, lie within this maximum.
        slider.maxValue = 30f;
        FrequencySliderUI frequency = slider.gameObject.AddComponent<FrequencySliderUI>();
        frequency.frequencySlider = slider;
        frequency.channelText = Text("ChannelText", slider.transform, "");

        // TV
        GameObject tv = Make("TV", null, typeof(Collider));
        tv.layer = RitualLayer;
        TVScreenActivator activator = tv.AddComponent<TVScreenActivator>();
        TVStateController tvState = Make("TVStateController", tv.transform).AddComponent<TVStateController>();
        // The TV starts in IdleNoise.
        tvState.selectedState = TVStateController.TVState.IdleNoise;
        tvState.screenBack = Make("ScreenBack", tvState.transform);
        tvState.screenGlow = Make("ScreenGlow", tvState.transform);
        tvState.screenLight = Make("ScreenLight", tvState.transform, typeof(Light)).GetComponent<Light>();
        tvState.noiseAnimator = Make("Noise", tvState.transform).AddComponent<TVNoiseAnimator>();
        // Three inactive frames for each set, named NoiseFrame1 to NoiseFrame3 and GlitchFrame1 to
        // GlitchFrame3.
        tvState.noiseAnimator.normalNoiseFrames = Frames("NoiseFrame", tvState.noiseAnimator.transform);
        tvState.noiseAnimator.glitchNoiseFrames = Frames("GlitchFrame", tvState.noiseAnimator.transform);
        tvState.spiritSwitcher = Make("Spirits", tvState.transform).AddComponent<TVSpiritSwitcher>();

        foreach (string spirit in new[] { "Timmy", "Eliza", "Steve", "Sarah", "Demon" })
        {
            GameObject spiritObject = Make(spirit, tvState.spiritSwitcher.transform);
            // Every spirit starts inactive and is stored in the switcher field named after it plus
            // Spirit.
            spiritObject.SetActive(false);
            SetField(tvState.spiritSwitcher, spirit + "Spirit", spiritObject);
        }

        // Ritual, subtitles, demon name and finale
        RitualController ritual = Make("RitualController", null).AddComponent<RitualController>();
        // The TV's activator, the three slots, the slider and the TV state all connect through
        // this one RitualController.
        activator.ritualController = ritual;
        ritual.itemSlot = itemSlot;
        ritual.nameSlot = nameSlot;
        ritual.symbolSlot = symbolSlot;
        ritual.frequencySlider = frequency;
        ritual.tvStateController = tvState;

        ritual.subtitleUI = Ui("SubtitleUI", canvas).AddComponent<SubtitleUI>();
        ritual.subtitleUI.subtitlePanel = Ui("SubtitlePanel", ritual.subtitleUI.transform);
        ritual.subtitleUI.subtitleText = Text("SubtitleText", ritual.subtitleUI.subtitlePanel.transform, "");
        ritual.demonNameUI = Ui("DemonNameUI", canvas).AddComponent<DemonNameUI>();
        ritual.demonNameUI.demonNameText = Text("DemonNameText", ritual.demonNameUI.transform, "");

        FinalSequenceController final = Make("FinalSequenceController", null).AddComponent<FinalSequenceController>();
        ritual.finalSequenceController = final;
        final.fadeImage = Ui("FadeImage", canvas, typeof(Image)).GetComponent<Image>();
        // Black with alpha 0, so the fade image starts fully transparent.
        final.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        final.endPanel = Ui("EndPanel", canvas);
        final.endText = Text("EndText", final.endPanel.transform, "");
        final.noSignalObject = Ui("NoSignal", canvas, typeof(Image));
        final.noSignalImage = final.noSignalObject.GetComponent<Image>();
        // A placeholder sprite with a name, so Show can print it.
        final.noSignalImage.sprite = new Sprite { name = "NoSignal" };
        final.badTVEffect = badTV;

        ritual.demonMusicClip = Clip("DemonMusic");
        // The four rituals' fragments, joined in array order, spell the name in the second line.
        ritual.finalDemonLines = new[]
        {
            "Вы собрали меня по частям.",
            "ИРВЕЛАСУ... я вспомнил своё имя.",
            "Теперь этот сигнал мой."
        };
        // Four rituals, one for each spirit except the demon, each pairing an item, names in two
        // scripts, a symbol and a channel; VHSTape, NurseryKey and ChildDrawing are correct for
        // none of them.
        ritual.rituals = new[]
        {
            Ritual(TVSpiritSwitcher.SpiritType.Timmy, InventoryItemType.PlushRabbit, new[] { "Timmy", "Тимми" },
                RitualSymbolType.Sun, 3, "ИР",
                "...холодно... кто здесь?..",
                "Это не моё... где мой зайчик?",
                "Ты зовёшь не меня...",
                "Не тот знак... я люблю, когда светло.",
                "Шипит... я тебя почти не слышу.",
                "Мой зайчик... Спасибо. Он шепчет мне своё имя..."),
            Ritual(TVSpiritSwitcher.SpiritType.Eliza, InventoryItemType.PrayerBook, new[] { "Eliza", "Элиза" },
                RitualSymbolType.Cross, 7, "ВЕ",
                "...тишина... одни помехи...",
                "Дай мне то, с чем я молилась.",
                "Это имя мне чужое.",
                "Не этот знак хранил меня.",
                "Голос тонет в шуме... найди мою волну.",
                "Я помню... Он сказал мне часть своего имени..."),
            Ritual(TVSpiritSwitcher.SpiritType.Steve, InventoryItemType.Basketball, new[] { "Steve", "Стив" },
                RitualSymbolType.Triangle, 12, "ЛА",
                "...эй... есть тут кто?..",
                "Это не моя вещь. Где мой мяч?",
                "Меня зовут не так.",
                "Не тот знак. Посмотри на мою форму.",
                "Не тот канал, всё рябит.",
                "Вот он, мой мяч... Слушай, я слышал, как его зовут..."),
            Ritual(TVSpiritSwitcher.SpiritType.Sarah, InventoryItemType.FamilyPhoto, new[] { "Sarah", "Сара" },
                RitualSymbolType.Moon, 21, "СУ",
                "...темно... мне страшно...",
                "Это не то... где мы все вместе?",
                "Ты не помнишь, как меня зовут?",
                "Не этот знак... ночью светит другой.",
                "Я тебя не слышу... другой канал.",
                "Мы все вместе... Возьми последнюю часть его имени...")
        };

        // Documents
        GameObject documentsObject = Ui("DocumentsPanel", canvas);
        DocumentsPanel documents = documentsObject.AddComponent<DocumentsPanel>();
        // panelRoot points at the same object that carries DocumentsPanel.
        documents.panelRoot = documentsObject;
        ButtonObject("DocumentsButton", canvas, documents.Open);
        ButtonObject("FilesTabButton", documentsObject.transform, documents.OpenFilesTab);
        ButtonObject("ChannelsTabButton", documentsObject.transform, documents.OpenChannelsTab);
        ButtonObject("NewspaperTabButton", documentsObject.transform, documents.OpenNewspaperTab);
        ButtonObject("RulesTabButton", documentsObject.transform, documents.OpenRitualRulesTab);
        ButtonObject("DocumentsCloseButton", documentsObject.transform, documents.Close);

        documents.filesTab = Ui("FilesTab", documentsObject.transform);
        documents.titleText = Text("FileTitle", documents.filesTab.transform, "");
        documents.photoImage = Ui("FilePhoto", documents.filesTab.transform, typeof(Image)).GetComponent<Image>();
        documents.shortInfoText = Text("FileShortInfo", documents.filesTab.transform, "");
        documents.bodyText = Text("FileBody", documents.filesTab.transform, "");
        ButtonObject("PreviousFileButton", documents.filesTab.transform, documents.PreviousPersonalFile);
        ButtonObject("NextFileButton", documents.filesTab.transform, documents.NextPersonalFile);

        documents.channelsTab = Ui("ChannelsTab", documentsObject.transform);
        // The listed channels match the four rituals' correctChannel values.
        Text("ChannelsText", documents.channelsTab.transform, "03 — детский час\n07 — вечерняя служба\n12 — спорт\n21 — ночной эфир");
        documents.newspaperTab = Ui("NewspaperTab", documentsObject.transform);
        Text("NewspaperText", documents.newspaperTab.transform, "Семья пропала из дома на окраине. Соседи всю ночь слышали шум телевизора.");
        documents.ritualRulesTab = Ui("RulesTab", documentsObject.transform);
        Text("RulesText", documents.ritualRulesTab.transform, "Положи вещь духа. Назови его имя. Выбери его знак. Найди его канал. Коснись экрана.");

        // Four pages, one per ritual spirit; the fourth has no photo, so File gives it a null
        // sprite.
        documents.personalFiles = new[]
        {
            File("Тимми", "Младший сын, 6 лет", "TimmyPhoto",
                "Не расставался с плюшевым кроликом и рисовал солнце на каждом листе. Мультфильмы смотрел по третьему каналу."),
            File("Элиза", "Мать, 38 лет", "ElizaPhoto",
                "Каждый вечер читала молитвенник и не снимала нательный крест. Слушала службы на седьмом канале."),
            File("Стив", "Старший сын, 15 лет", "StevePhoto",
                "Капитан школьной команды, с мячом не расставался. На форме — треугольная эмблема. Матчи смотрел на двенадцатом."),
            File("Сара", "Дочь, 11 лет", null,
                "Хранила семейное фото под подушкой и засыпала, только глядя на луну. Ночью включала двадцать первый канал.")
        };

        // Exit to menu
        GameObject pause = ButtonObject("PauseButton", canvas, null);
        PauseExitToMenuUI pauseUI = pause.AddComponent<PauseExitToMenuUI>();
        // The listener is added only after the component exists, because AskExitToMenu is bound to
        // this PauseExitToMenuUI instance.
        pause.GetComponent<Button>().onClick.AddListener(pauseUI.AskExitToMenu);
        pauseUI.confirmPanel = Ui("ConfirmPanel", canvas);
        ButtonObject("ConfirmYesButton", pauseUI.confirmPanel.transform, pauseUI.ConfirmExitToMenu);
        ButtonObject("ConfirmNoButton", pauseUI.confirmPanel.transform, pauseUI.CancelExitToMenu);
    }

    static GameObject MainCamera()
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera));
        // Camera.main returns only a camera on an object with this tag, so without it Camera.main
        // is null.
        camera.tag = "MainCamera";
        return camera;
    }

    static void Audio()
    {
        GameObject audioObject = Make("AudioManager", null);
        AudioManager audio = audioObject.AddComponent<AudioManager>();

        foreach (string source in new[] { "music", "ambience", "tvNoise", "contactNoise", "channelTune", "typing", "badTV", "oneShot" })
        {
            // Eight AudioSources share one object; e.g. tvNoise fills tvNoiseSource.
            SetField(audio, source + "Source", audioObject.AddComponent<AudioSource>());
        }

        foreach (string clip in new[] { "ContactNoise", "ChannelTune", "SpiritTyping", "DemonTyping", "BadTV", "ButtonClick", "WrongContact", "SuccessContact", "DemonAppear", "RitualPartPlaced", "NoSignal" })
        {
            // E.g. SpiritTyping fills spiritTypingClip, matched with case ignored; the clip's name
            // is what AudioSource prints when it plays.
            SetField(audio, clip + "Clip", Clip(clip));
        }
    }

    static SpiritRitualData Ritual(TVSpiritSwitcher.SpiritType spirit, InventoryItemType item, string[] names, RitualSymbolType symbol,
        int channel, string fragment, string weak, string wrongItem, string wrongName, string wrongSymbol, string wrongChannel, string success)
    {
        return new SpiritRitualData
        {
            spirit = spirit,
            correctItem = item,
            correctNames = names,
            correctSymbol = symbol,
            correctChannel = channel,
            demonNameFragment = fragment,
            weakContactLine = weak,
            wrongItemLine = wrongItem,
            wrongNameLine = wrongName,
            wrongSymbolLine = wrongSymbol,
            wrongChannelLine = wrongChannel,
            successLine = success
        };
    }

    static PersonalFilePage File(string title, string shortInfo, string photo, string body)
    {
        return new PersonalFilePage
        {
            title = title,
            shortInfo = shortInfo,
            bodyText = body,
            photo = photo == null ? null : new Sprite { name = photo }
        };
    }

    static GameObject[] Frames(string name, Transform parent)
    {
        // Three inactive objects with Renderers, numbered 1 to 3 after the given name.
        return Enumerable.Range(1, 3).Select(i =>
        {
            GameObject frame = Make(name + i, parent, typeof(Renderer));
            frame.SetActive(false);
            return frame;
        }).ToArray();
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject gameObject = new GameObject(name, types);
        // A null parent leaves the object at the top of the hierarchy.
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        // RectTransform goes first among the types, so the object's transform is a RectTransform.
        return Make(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
    }

    static GameObject ButtonObject(string name, Transform parent, UnityAction onClick)
    {
        GameObject button = Ui(name, parent, typeof(Button), typeof(UIButtonClickSound));

        if (onClick != null)
        {
            // A null action adds no listener; some callers attach theirs afterwards.
            button.GetComponent<Button>().onClick.AddListener(onClick);
        }

        return button;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        TextMeshProUGUI textComponent = Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        textComponent.text = text;
        return textComponent;
    }

    static GameObject Prefab(string name)
    {
        // Parented under the inactive holder, so prefabs never appear in Find or Show results.
        return Make(name, prefabs);
    }

    static AudioClip Clip(string name)
    {
        // A clip that has only a name; the name is what the audio lines print.
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Sets a serialized field by its name, as a scene file does; case is ignored.
    /// </summary>
    static void SetField(object target, string field, object value)
    {
        // Only public instance fields are found; a name that matches nothing makes GetField return
        // null, and the call then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase).SetValue(target, value);
    }
}
