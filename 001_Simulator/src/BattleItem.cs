/*
 * Holds a battle item's kind, level and count, fetching its table entry by kind and level at
 * construction and starting its cooldown at zero.
 */
using UnityEngine;
using BaseTable;

public class BattleItem
{
    public int kind;
    public int level;
    public int num;

    public NrItemInfo iteminfo;
    public float cooltime;
    public float fillAmount;

	public int control_index;

    public BattleItem(int _kind, int _level, int _num)
    {
        kind = _kind;
        level = _level;
        num = _num;

        iteminfo    = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);
        cooltime    = 0f;
    }
};
