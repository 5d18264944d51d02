/*
 * Plain record of an item's kind, level and count; the default constructor zeroes all three.
 */
using UnityEngine;

public class Item 
{
    public int kind;
    public int level;
    public int num;

    public Item()
    {
        kind = 0;
        level = 0;
        num = 0;
    }

    public Item(int _kind, int _level, int _num)
    {
        kind = _kind;
        level = _level;
        num = _num;
    }
}
