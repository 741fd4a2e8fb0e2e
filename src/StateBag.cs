/*
 * Holds one set of state values behind paired get and set methods, with no checks. The lists and
 * array are stored and returned as the same references, so changes made through a getter's result
 * change what the bag holds. Numbers start at 0, the flag at false and the collections at null
 * until set.
 */
using System.Collections.Generic;

internal sealed class StateBag
{
    private byte flagByte;
    private bool isEnabled;
    private int levelIndex;
    private int counter;
    private int retryCount;
    /// <summary>
    /// This stays null until SetLayerItems runs, so callers reading it first must handle null.
    /// </summary>
    private List<GridState> layerItems;
    private List<Vector2> offsetItems;
    /// <summary>
    /// Like the lists, slots is null until SetSlots assigns it.
    /// </summary>
    private LongPoint[] slots;

    public byte GetFlagByte()
    {
        return flagByte;
    }

    public void SetFlagByte(byte value)
    {
        flagByte = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public int GetLevelIndex()
    {
        return levelIndex;
    }

    public void SetLevelIndex(int value)
    {
        levelIndex = value;
    }

    public int GetCounter()
    {
        return counter;
    }

    public void SetCounter(int value)
    {
        counter = value;
    }

    public int GetRetryCount()
    {
        return retryCount;
    }

    public void SetRetryCount(int value)
    {
        retryCount = value;
    }

    public List<GridState> GetLayerItems()
    {
        return layerItems;
    }

    public void SetLayerItems(List<GridState> value)
    {
        layerItems = value;
    }

    public List<Vector2> GetOffsetItems()
    {
        return offsetItems;
    }

    public void SetOffsetItems(List<Vector2> value)
    {
        offsetItems = value;
    }

    public LongPoint[] GetSlots()
    {
        return slots;
    }

    public void SetSlots(LongPoint[] value)
    {
        slots = value;
    }
}
