/*
 * Loads cash shop products keyed by CashKind, each with a type, amount, cost, title, image, show
 * flag, second amount and order value. Rows arrive through Add or through LoadTXT's own parse. The
 * first row for a CashKind is kept and later ones are ignored. Get returns a product or null.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class NrBuyCashInfo : ISetRow
{
    public int CashKind;
    public string Type = string.Empty;
    public int Mount;
    /// <summary>
    /// Cost is read-only from outside and is set only by SetData.
    /// </summary>
    int m_i32Cost;
    public string Title_Type = string.Empty;
    public string Title_Idx = string.Empty;
    public string Title = string.Empty;
    public string Img = string.Empty;
    public byte IsShow;  //show is 1, no is 0
    public int Mount2; //mount에 해당되는 리소스 량임.
    public int Order;

    public int Cost
    {
        get { return m_i32Cost; }
    }

    public NrBuyCashInfo() { }

    /// <summary>
    /// Two columns are skipped between fields, so the file layout is: kind, type, amount, cost, a
    /// skipped column, title type, title index, title, a skipped column, image, show flag, second
    /// amount, order.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;
        row.GetColumn(index++, ref this.CashKind);
        row.GetColumn(index++, ref this.Type);
        row.GetColumn(index++, ref this.Mount);
        row.GetColumn(index++, ref this.m_i32Cost);
        ++index; // PRO_NAME column skip
        row.GetColumn(index++, ref this.Title_Type);
        row.GetColumn(index++, ref this.Title_Idx);
        row.GetColumn(index++, ref this.Title);
        // The title read from the file is overwritten by NTextManager's text for the title type
        // and index.
        this.Title = NTextManager.Instance.GetText(this.Title_Type, this.Title_Idx, string.Empty);
        ++index; // IMG_TYPE column skip
        row.GetColumn(index++, ref this.Img);
        row.GetColumn(index++, ref this.IsShow);
        row.GetColumn(index++, ref this.Mount2);
        row.GetColumn(index++, ref this.Order);
    }
}

public class TableBuyCash : NrTSingleton<TableBuyCash>, ITable
{
    /// <summary>
    /// Public, so entries can be changed directly by any caller.
    /// </summary>
    public Dictionary<int, NrBuyCashInfo> buyCashInfoList = new Dictionary<int, NrBuyCashInfo>();

    TableBuyCash() { }
    public bool Initialize() { return true; }

    public void Clear()
    {
        this.buyCashInfoList.Clear();
    }

    public void Add(ValtaNix.ISetRow isr)
    {
        NrBuyCashInfo info = isr as NrBuyCashInfo;
        if (info != null) AddLevelInfo(info);
        else Debug.LogError("NrBuyCashInfo cast error!");
    }

    void AddLevelInfo(NrBuyCashInfo info)
    {
        if (!this.buyCashInfoList.ContainsKey(info.CashKind))
        {
            this.buyCashInfoList.Add(info.CashKind, info);
        }
    }

    void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrBuyCashInfo info = new NrBuyCashInfo();
            info.SetData(row);

            if (!this.buyCashInfoList.ContainsKey(info.CashKind))
            {
                this.buyCashInfoList.Add(info.CashKind, info);
            }
            // Counts every row read, duplicates included.
            count++;
        }
        NDebug.Log("buycash Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader NDataReader = new ValtaNix.NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }
    }

    public NrBuyCashInfo Get(int cashKind)
    {
        if (!buyCashInfoList.ContainsKey(cashKind))
        {
            return null;
        }

        return this.buyCashInfoList[cashKind];
    }


}
