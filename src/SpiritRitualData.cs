/*
 * Inspector-filled answer key for one spirit's ritual. It holds the expected item, name, symbol
 * and channel, plus the lines for each wrong answer, for weak contact and for success.
 */
using System;
using UnityEngine;

[Serializable]
public class SpiritRitualData
{
    public TVSpiritSwitcher.SpiritType spirit;

    public InventoryItemType correctItem;

    public string[] correctNames;  // возможные варианты ответа

    public RitualSymbolType correctSymbol;

    public int correctChannel;

    [TextArea]
    public string weakContactLine;

    [TextArea]
    public string wrongItemLine;

    [TextArea]
    public string wrongNameLine;

    [TextArea]
    public string wrongSymbolLine;

    [TextArea]
    public string wrongChannelLine;

    [TextArea]
    public string successLine;
    
    public string demonNameFragment; // показ имени демона
}
