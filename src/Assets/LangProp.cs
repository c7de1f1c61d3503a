/*
 * Loads a semicolon-separated language table from a Resources text asset into a dictionary keyed
 * by the trimmed Russian text, then uses it to translate UI Text components whose object names
 * begin with "lang_". LoadLangStaff must run before CheckAndReplace or FindAndReplace, because
 * both look up the shared singleton's LangStaff. A header line (the first line, or any line
 * starting with "ID") sets the column names, and each later data row is split and matched against
 * them by index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class LangString
{
    public int LangID;
    public string LangName;
    public string LangNameRU;

    public LangString()
    {
        LangID = -1;
    }

    /// <summary>
    /// Each cell is matched to the header at the same index: the ID column is parsed as an int, a
    /// column starting with l_RU gives the trimmed Russian key, and the column for the save's
    /// language type in upper case gives the untrimmed translation.
    /// </summary>
    public LangString(string cLine, string[] cCols)
    {


        string[] arrCurs = cLine.Split(";" [0]);

        for (int I = 0; I < arrCurs.Length; I++)
        {
            if (cCols[I] == "ID фразы") LangID = int.Parse(arrCurs[I]);
            if (cCols[I].StartsWith("l_RU")) LangNameRU = arrCurs[I].Trim();
            if (cCols[I].StartsWith("l_" + GV.vSave.LangType.ToUpper())) LangName = arrCurs[I];
        }



    }



}

public class LangLoader
{
    private static LangLoader instance;

    public Dictionary<string, LangString> LangStaff = new Dictionary<string, LangString>();

    private string CurrLangType = string.Empty;
    private string CurrSaveName = string.Empty;

    public static LangLoader GI
    {
        get
        {
            if (instance == null)
            {
                instance = new LangLoader();
            }
            return instance;
        }
    }

    public static void LoadLangStaff()
    {
        // A changed language or save name replaces the singleton, so the table is rebuilt;
        // otherwise a filled table returns early.
        if (GI.CurrLangType != GV.vSave.LangType || GI.CurrSaveName != GV.SaveName) instance = new LangLoader();
        GI.CurrLangType = GV.vSave.LangType;
        GI.CurrSaveName = GV.SaveName;
        if (GI.LangStaff.Count > 0) return;
        TextAsset txtP;
        if (GV.cGT == eGT.SI) txtP = (TextAsset)Resources.Load("Lang_ssi");
        else txtP = (TextAsset)Resources.Load("Lang");
        string txtPStr = txtP.text;
        string[] txtPLines = txtPStr.Split("\n" [0]);
        GI.LangStaff.Clear();
        string[] arrCols = new string[0];
        for (int I = 0; I < txtPLines.Length; I++)
        {
            if (I == 0 || txtPLines[I].IndexOf("ID") == 0) arrCols = txtPLines[I].Split(";" [0]);
            else if (txtPLines[I] != string.Empty && txtPLines[I].IndexOf(";") != 0 && txtPLines[I].IndexOf(",") != 0)
            {
                LangString tmpLangString = new LangString(txtPLines[I], arrCols);

                // Dictionary.Add throws if two rows share the same Russian text.
                GI.LangStaff.Add(tmpLangString.LangNameRU.Trim(), tmpLangString);

            }
        }

    }

    public void FindAndReplace()
    {

        Text[] res = Resources.FindObjectsOfTypeAll<Text>();
        foreach (Text textComponent in res)
        {
            if (textComponent.name.IndexOf("lang_") == 0)
            {
                textComponent.GetComponent<Text>().text = CheckAndReplace(textComponent.GetComponent<Text>().text);
            }
        }

    }

    public string CheckAndReplace(string RuLang)
    {
        string Result = "нема " + RuLang;
        LangString cLs;

        if (GI.LangStaff.TryGetValue(RuLang.Trim(), out cLs))
        {
            // The case of the input's first letter is copied onto the translation, so input "Abc"
            // with LangName "xyz" gives "Xyz"; text with no entry returns the fixed prefix plus
            // the input.
            if (char.IsUpper(RuLang, 0)) Result = cLs.LangName.Substring(0, 1).ToUpper() + (cLs.LangName.Length > 1 ? cLs.LangName.Substring(1) : string.Empty);
            else Result = cLs.LangName.Substring(0, 1).ToLower() + (cLs.LangName.Length > 1 ? cLs.LangName.Substring(1) : string.Empty);
        }
        return Result;
    }

}
