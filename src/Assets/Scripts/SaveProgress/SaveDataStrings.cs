/*
 * Serializable store of named packs, each a list of string entries whose first element is the
 * variable name and whose remaining elements are its values. SetData builds entries, SetPack
 * appends a pack, and GetDataPack and GetData look them up by name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SaveDataStrings  {


    [System.Serializable]
    public struct DataPack
    {
        public string packName;
        public List<DataString> datalist;
        
        public DataPack(string name, List<DataString> list)
        {
            packName = name;
            datalist = list;
        }
    
    }

    [System.Serializable]
    public struct DataString
    {
        public List<string> datalist;
    }
    public List<DataPack> gameData = new List<DataPack>();

    public SaveDataStrings()
    {

    }

	public void SetPack(DataPack pack)
    {
        gameData.Add(pack);
    }

    /// <summary>
    /// Scans every pack; the continue does not stop the loop, so the last pack with the name wins,
    /// and a miss returns a default pack with a null list.
    /// </summary>
    public DataPack GetDataPack(string name)
    {
        DataPack dp;
        dp = new DataPack();
        foreach (DataPack d in gameData)
        {
            if(d.packName == name)
            {
                dp = d;
                continue;
            }
        }
        return dp;
    }

    /// <summary>
    /// Matches on element 0, so the last match wins, and a miss returns an entry with a null list.
    /// </summary>
    public DataString GetData(DataPack pack, string variable)
    {
        DataString ds;
        ds = new DataString();

        foreach(DataString d in pack.datalist)
        {
            if(d.datalist[0] == variable)
            {
                ds = d;
            }
        }

        return ds;
    }
    public DataString SetData(string variable, string value)
    {
        DataString ds = new DataString();
        List<string> l = new List<string>();
        l.Add(variable);
        l.Add(value);
        ds.datalist = l;
        return ds;
    }

    public DataString SetData(string variable, string value1, string value2, string value3)
    {
        DataString ds = new DataString();
        List<string> l = new List<string>();
        l.Add(variable);
        l.Add(value1);
        l.Add(value2);
        l.Add(value3);
        ds.datalist = l;
        return ds;
    }

    /// <summary>
    /// Copies the elements, so later changes to stringList do not affect the entry.
    /// </summary>
    public DataString SetData(string variable, List<string> stringList)
    {
        DataString ds = new DataString();
        ds.datalist = new List<string>();
        ds.datalist.Add(variable);
        for (int i = 0; i < stringList.Count; i++)
        {
            ds.datalist.Add(stringList[i]);
        }
        return ds;
    }
}
