/*
 * Holds one artefact's data and fills it from a semicolon-separated table row by matching each
 * cell to its column header text; GetClone gives a field-by-field copy.
 */
using System;

[Serializable]
public class ArtefactString
{
	public int ArtID;
	public string ArtName;
	public string ArtShortDesc;
	public string ArtDesc;
	public string ArtSound;
	public string ArtSprite;
	public string ArtSpriteRight;
	public string ArtSpriteDown;
	public string ArtSpriteUp;
	public eArtefact ArtType;
	public eMod ArtTypeMod;
	public int ArtDmg;
	public string ArtShadowColor;
	public eWeapon ArtTypeWeapon;
	public eSkill ArtSkill;
	public int ArtActiveSkillDmg;
	public int ArtActiveSkillMana;
	public int ArtCountSlots;
	public int ArtAttackDamage;
	public int ArtMove;
	public int ArtKnowledge;
	public int ArtAttackRange;
	public int ArtMaxHP;
	public int ArtLuck;
	public int ArtHP_up;
	public int ArtAdd_coin;
	public int ArtAdd_key;
	public int ArtAdd_MP;
	public int ArtBuffSec;
	public int Slot;

	public ArtefactString()
	{
		// ID -1 marks an instance not filled from a row.
		ArtID = -1;
	}

	public ArtefactString(string cLine, string[] cCols)
    {
		// Cells are matched by position to cCols, so a row must not have more cells than the
		// header. A cell whose header matches no text below is ignored.
		string[] cModArt = cLine.Split(";"[0]);
		for (int i = 0; i < cModArt.Length; i++)
		{
			string curStr = string.Empty;
			// Headers tested with == must match exactly; the others match when the header merely
			// contains the text. A non-numeric ID throws, since int.Parse is used.
			if (cCols[i] == "ID") { this.ArtID = int.Parse(cModArt[i]); }
			if (cCols[i] == "Звук поднятия") { this.ArtSound = cModArt[i]; }
			if (cCols[i] == "Имя спрайта") { this.ArtSprite = cModArt[i]; }
			if (cCols[i] == "Имя спрайта справа") { this.ArtSpriteRight = cModArt[i]; }
			if (cCols[i] == "Имя спрайта снизу") { this.ArtSpriteDown = cModArt[i]; }
			if (cCols[i] == "Имя спрайта сверху") { this.ArtSpriteUp = cModArt[i]; }
			if (cCols[i].IndexOf("Тип артефакта") >= 0)
			{
				curStr = cModArt[i];
				if (curStr != null && curStr != string.Empty)
				{
					// Enum cells parse case-insensitively. An empty cell keeps the default, while
					// an unknown name throws.
					this.ArtType = (eArtefact)Enum.Parse(typeof(eArtefact), curStr, true);
				}
			}
			if (cCols[i].IndexOf("Тип мода") >= 0)
			{
				curStr = cModArt[i];
				if (curStr != null && curStr != string.Empty)
				{
					this.ArtTypeMod = (eMod)Enum.Parse(typeof(eMod), curStr, true);
				}
			}
			// TryParse stores 0 when the cell is not a number.
			if (cCols[i].IndexOf("Эффект мода") >= 0) { int.TryParse(cModArt[i], out this.ArtDmg); }
			if (cCols[i].IndexOf("Слот установки") >= 0) { int.TryParse(cModArt[i], out this.Slot); }
			if (cCols[i].IndexOf("Цвет подсветки оружия,") >= 0) { this.ArtShadowColor = cModArt[i]; }
			if (cCols[i] == "Тип оружия")
			{
				curStr = cModArt[i];
				if (curStr != null && curStr != string.Empty)
				{
					this.ArtTypeWeapon = (eWeapon)Enum.Parse(typeof(eWeapon), curStr, true);
				}
			}
			if (cCols[i] == "Тип скилла")
			{
				curStr = cModArt[i];
				if (curStr != null && curStr != string.Empty)
				{
					this.ArtSkill = (eSkill)Enum.Parse(typeof(eSkill), curStr, true);
				}
			}
			if (cCols[i].IndexOf("Эффект скилла (дмг/ХП)") >= 0) { int.TryParse(cModArt[i], out this.ArtActiveSkillDmg); }
			if (cCols[i].IndexOf("Стоимость манны") >= 0) { int.TryParse(cModArt[i], out this.ArtActiveSkillMana); }
			if (cCols[i].IndexOf("Количество слотов") >= 0) { int.TryParse(cModArt[i], out this.ArtCountSlots); }
			if (cCols[i].IndexOf("Атака") >= 0) { int.TryParse(cModArt[i], out this.ArtAttackDamage); }
			if (cCols[i].IndexOf("Скорость") >= 0) { int.TryParse(cModArt[i], out this.ArtMove); }
			if (cCols[i].IndexOf("Знания") >= 0) { int.TryParse(cModArt[i], out this.ArtKnowledge); }
			if (cCols[i].IndexOf("Дальность") >= 0) { int.TryParse(cModArt[i], out this.ArtAttackRange); }
			if (cCols[i].IndexOf("Здоровье") >= 0) { int.TryParse(cModArt[i], out this.ArtMaxHP); }
			if (cCols[i].IndexOf("Удача") >= 0) { int.TryParse(cModArt[i], out this.ArtLuck); }
			if (cCols[i].IndexOf("Плюс здоровье") >= 0) { int.TryParse(cModArt[i], out this.ArtHP_up); }
			if (cCols[i].IndexOf("Плюс деньги") >= 0) { int.TryParse(cModArt[i], out this.ArtAdd_coin); }
			if (cCols[i].IndexOf("Плюс ключи") >= 0) { int.TryParse(cModArt[i], out this.ArtAdd_key); }
			if (cCols[i].IndexOf("Плюс мана") >= 0) { int.TryParse(cModArt[i], out this.ArtAdd_MP); }
			if (cCols[i].IndexOf("Время баффа") >= 0) { int.TryParse(cModArt[i], out this.ArtBuffSec); }
			// Name and description come from the current language's columns, e.g. "l_EN" and
			// "ld_EN" for LangType "en".
			if (cCols[i].StartsWith("l_" + GV.vSave.LangType.ToUpper()))
			{
				this.ArtName = cModArt[i];
			}
			if (cCols[i].StartsWith("ld_" + GV.vSave.LangType.ToUpper()))
			{
				// "Sharp blade[+2 atk]" splits into ArtDesc "Sharp blade" and ArtShortDesc "+2
				// atk", and text after "]" is dropped. The split needs "[" at index 2 or later and
				// at least one character before "]".
				if (cModArt[i].IndexOf("[") != -1 && cModArt[i].IndexOf("]") -1 - cModArt[i].IndexOf("[") > 0 && cModArt[i].IndexOf("[") - 1 > 0){
					this.ArtDesc = cModArt[i].Substring(0, cModArt[i].IndexOf("["));
					this.ArtShortDesc = cModArt[i].Substring(cModArt[i].IndexOf("[") + 1, cModArt[i].IndexOf("]") - 1 - cModArt[i].IndexOf("["));
				} else
                {
					// Otherwise the brackets are removed and ArtShortDesc stays unset.
					this.ArtDesc = cModArt[i].Replace("[", string.Empty).Replace("]", string.Empty);
				}
			}
		}
	}

	public ArtefactString GetClone()
    {
		// Shallow copy; every field is a value type or a string.
		return (ArtefactString)this.MemberwiseClone();
	}
}
