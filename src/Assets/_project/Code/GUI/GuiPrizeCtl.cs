using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui показ приза
/// </summary>
public class GuiPrizeCtl : MonoBehaviour
{
    public Text paramMoveText;                  //Значение изменения параметра

    public Text paramAttackDamageText;           //Значение изменения параметра    
    public Text paramKnowledgeText;              //Значение изменения параметра    
    public Text paramAttackRangeText;           //Значение изменения параметра    
    public Text paramLuckText;                   //Значение изменения параметра    
    public Text paramMaxHPText;                 //Значение изменения параметра        

    public GameObject paramMoveObj;                  //Объект с данными
    public GameObject paramAttackDamageObj;           //Объект с данными    
    public GameObject paramKnowledgeObj;              //Объект с данными    
    public GameObject paramAttackRangeObj;           //Объект с данными    
    public GameObject paramLuckObj;                   //Объект с данными    
    public GameObject paramMaxHPObj;                 //Объект с данными        

    public Image ArtIco;
    public Text ArtText;


    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Расчет параметров 
    /// </summary>
    public void CalcPrize(int paramMove, int paramAttackDamage, int paramKnowledge, int paramAttackRange, int paramLuck, int paramMaxHP, string ArtName, Sprite ArtImg)
    {
        ArtIco.sprite = ArtImg;
        ArtText.text = ArtName;



        paramMoveText.text = "+ " + paramMove.ToString();
        paramAttackDamageText.text = "+ " + paramAttackDamage.ToString();
        paramKnowledgeText.text = "+ " + paramKnowledge.ToString();
        paramAttackRangeText.text = "+ " + paramAttackRange.ToString();
        paramLuckText.text = "+ " + paramLuck.ToString();
        paramMaxHPText.text = "+ " + paramMaxHP.ToString();

        paramMoveObj.SetActive(!(paramMove == 0));
        paramAttackDamageObj.SetActive(!(paramAttackDamage == 0));
        paramKnowledgeObj.SetActive(!(paramKnowledge == 0));
        paramAttackRangeObj.SetActive(!(paramAttackRange == 0));
        paramLuckObj.SetActive(!(paramLuck == 0));
        paramMaxHPObj.SetActive(!(paramMaxHP == 0));
    }


    #endregion

}
