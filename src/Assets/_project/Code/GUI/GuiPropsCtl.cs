/*
 * Writes the hero's coin, flask and key counts from HeroProps into main and shadow texts. Every
 * text is null-checked, so a layout may wire any subset of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiPropsCtl : MonoBehaviour
{
    public Text CoinsText;
    public Text CoinsTextShadow;
    public Text FlasksText;
    public Text FlasksTextShadow;
    public Text KeysText;
    public Text KeysTextShadow;

    #region Системные функции  
    // Start is called before the first frame update
    void Start()
    {
        
    }

    #endregion

    #region Функции

    /// <summary>
    /// Расчет параметров 
    /// </summary>
    public void CalcProps(HeroCtl cPlayerCtl)
    {
        if (CoinsText != null)
        {
            // Coins and keys get an "x" prefix on the main text only: 12 coins shows "x12" here
            // and "12" in the shadow. The flask text shows MP with no prefix.
            CoinsText.text = "x" + cPlayerCtl.HeroProps.Coints.ToString();
        }

        if (CoinsTextShadow != null)
        {
            CoinsTextShadow.text = cPlayerCtl.HeroProps.Coints.ToString();
        }

        if (FlasksText != null)
        {
            FlasksText.text = cPlayerCtl.HeroProps.MP.ToString();
        }

        if (FlasksTextShadow != null)
        {
            FlasksTextShadow.text = cPlayerCtl.HeroProps.MP.ToString();
        }

        if (KeysText != null)
        {
            KeysText.text = "x" + cPlayerCtl.HeroProps.Key.ToString();
        }

        if (KeysTextShadow != null)
        {
            KeysTextShadow.text = cPlayerCtl.HeroProps.Key.ToString();
        }


    }
    #endregion
}
