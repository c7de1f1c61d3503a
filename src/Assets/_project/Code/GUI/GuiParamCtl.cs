/*
 * Writes one hero parameter set into paired texts, a main text and a shadow for each stat: move,
 * attack damage, knowledge, attack range, luck and max HP. CalcProps formats every stat the same
 * way and adds a leading plus to the main text only when the value is positive.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui характеристики
/// </summary>
public class GuiParamCtl : MonoBehaviour
{
    public Text paramMoveText;                  //Значение изменения параметра
    public Text paramMoveShadow;

    public Text paramAttackDamageText;           //Значение изменения параметра
    public Text paramAttackDamageShadow;         //Тень
    public Text paramKnowledgeText;              //Значение изменения параметра
    public Text paramKnowledgeShadow;            //Тень
    public Text paramAttackRangeText;           //Значение изменения параметра
    public Text paramAttackRangeShadow;         //Тень
    public Text paramLuckText;                   //Значение изменения параметра
    public Text paramLuckShadow;                 //Тень
    public Text paramHPText;                 //Значение изменения параметра    
    public Text paramHPShadow;                 //Тень    



    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Расчет параметров 
    /// </summary>
    public void CalcProps(tHeroParam cHeroParam)
    {        
        // The five main texts from Move to Luck are written without a null check, so they must be
        // assigned; only the HP text and the shadows may be left empty. Example: Move 3 gives "+3"
        // here and "3" in the shadow, Move -2 gives "-2" in both, and Move 0 gives "0" in both.
        paramMoveText.text = cHeroParam.Move.ToString();

        if (cHeroParam.Move > 0)
        {
            paramMoveText.text = "+" + paramMoveText.text;
        }

        // Shadows get the bare number without the plus sign, so the shadow under a positive stat
        // is one character shorter than its main text.
        if (paramMoveShadow != null)
        {
            paramMoveShadow.text = cHeroParam.Move.ToString();
        }

        paramAttackDamageText.text = cHeroParam.AttackDamage.ToString();

        if (cHeroParam.AttackDamage > 0)
        {
            paramAttackDamageText.text = "+" + paramAttackDamageText.text;
        }

        if (paramAttackDamageShadow != null)
        {
            paramAttackDamageShadow.text = cHeroParam.AttackDamage.ToString();
        }

        paramKnowledgeText.text = cHeroParam.Knowledge.ToString();

        if (cHeroParam.Knowledge > 0)
        {
            paramKnowledgeText.text = "+" + paramKnowledgeText.text;
        }

        if (paramKnowledgeShadow != null)
        {
            paramKnowledgeShadow.text = cHeroParam.Knowledge.ToString();
        }


        paramAttackRangeText.text = cHeroParam.AttackRange.ToString();

        if (cHeroParam.AttackRange > 0)
        {
            paramAttackRangeText.text = "+" + paramAttackRangeText.text;
        }

        if (paramAttackRangeShadow != null)
        {
            paramAttackRangeShadow.text = cHeroParam.AttackRange.ToString();
        }

        paramLuckText.text = cHeroParam.Luck.ToString();

        if (cHeroParam.Luck > 0)
        {
            paramLuckText.text = "+" + paramLuckText.text;
        }

        if (paramLuckShadow != null)
        {
            paramLuckShadow.text = cHeroParam.Luck.ToString();
        }



        // HP is the only stat whose main text is null-checked, so the HP line can be left out of a
        // layout while the other main texts stay required.
        if (paramHPText != null)
        {
            paramHPText.text = cHeroParam.MaxHP.ToString();

            if (cHeroParam.MaxHP > 0)
            {
                paramHPText.text = "+" + paramHPText.text;
            }
        }

        if (paramHPShadow != null)
        {
            paramHPShadow.text = cHeroParam.MaxHP.ToString();
        }
    }



    #endregion

}
