/*
 * Shows a preview of an artefact: its name, descriptions, sprite and stat bonuses, plus an
 * optional purchase price, and buys it on the use button. Init stores the artefact data and the
 * optional scene object, colours the price by whether the hero's coins cover it, toggles the buy
 * helper, then calls FillPreviewNew. FillPreviewNew clears every field before refilling. When the
 * artefact fits a stat or skill zone, or is a timed buff, it shows the stats of what is equipped
 * in that zone and colours each new stat against it. Update polls the use button, and DoBuy pays
 * coins, marks the item sold, plays a sound and hands it to the hero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью артефактов
/// </summary>
public class GuiPreviewCtl : MonoBehaviour
{
    /// <summary>
    /// Stats of the previewed artefact. ClearPreview and FillPreviewNew use it without a null
    /// check, so it must be assigned.
    /// </summary>
    public GuiParamCtl PreviewParams;
    /// <summary>
    /// Stats of the artefact currently equipped in the same zone. It is hidden by ClearPreview and
    /// shown only by the comparison branch.
    /// </summary>
    public GuiParamCtl PreviewEqualsParams;
    public Text PreviewArtefactName;                                     //Название превью
    public Text PreviewArtefactDesc;                                     //Описание превью
    public Text PreviewArtefactFullDesc;                                 //Полное описание превью
    public Image PreviewArtefactImage;                                   //Изображение превью
    /// <summary>
    /// Artefact data being previewed. When it is null, FillPreviewNew stops right after clearing.
    /// </summary>
    private ArtefactString tmpArtStr;
    /// <summary>
    /// Scene artefact offered for sale. When it is null, Update and DoBuy do nothing.
    /// </summary>
    private ArtefatCtl tmpArt;

    public GameObject BuyHelper;
    public Text BuyText;
    

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>
    public void Init(ArtefactString ArtStr, ArtefatCtl Art=null, bool NeedBuy = false)
    {
        tmpArtStr = ArtStr;
        tmpArt = Art;

        // The price is written only when both an object and NeedBuy are given. Only a price
        // strictly above the hero's coins is denied: with price 15, 10 coins gives the denied
        // colour and 15 coins gives the access colour.
        if (tmpArt != null && NeedBuy)
        {
            BuyText.text = tmpArt.price.ToString();

            if (tmpArt.price > GV.MyHero.HeroProps.Coints)
            {
                BuyText.color = GV.colAccessDenied;
            }
            else
            {
                BuyText.color = GV.colAccess;
            }
            
        }

        // The buy helper is visible exactly when NeedBuy is true, so a plain preview hides it.
        if (BuyHelper != null)
        {
            BuyHelper.SetActive(NeedBuy);
        }
           
        FillPreviewNew();
    }


    /// <summary>
    /// Заполнение превью новыми данными
    /// </summary>
    public void FillPreviewNew()
    {
        // Clearing first means a null artefact leaves an empty preview instead of the previous
        // one.
        ClearPreview();
        if (tmpArtStr == null)
        {
            return;
        }
        if (PreviewArtefactName != null)
        {
            PreviewArtefactName.text = tmpArtStr.ArtName;
        }

        if (PreviewArtefactDesc != null)
        {
            PreviewArtefactDesc.text = tmpArtStr.ArtDesc;
        }

        if (PreviewArtefactFullDesc != null)
        {
            PreviewArtefactFullDesc.text = tmpArtStr.ArtShortDesc;
        }

        if (PreviewArtefactImage != null)
        {
            PreviewArtefactImage.sprite = GV.cArtefactMngr.GetArtSprite(tmpArtStr);
        }

        // Arguments follow tHeroParam's constructor order: move, damage, knowledge, range, luck,
        // max HP.
        PreviewParams.CalcProps(new tHeroParam(tmpArtStr.ArtMove, tmpArtStr.ArtAttackDamage, tmpArtStr.ArtKnowledge, tmpArtStr.ArtAttackRange, tmpArtStr.ArtLuck, tmpArtStr.ArtMaxHP, -1f));
        
        // Each stat row (the parent of its text) is shown only when the artefact changes that
        // stat. For example, ArtLuck 0 hides the luck row.
        PreviewParams.paramAttackDamageText.transform.parent.gameObject.SetActive(!(tmpArtStr.ArtAttackDamage==0));
        PreviewParams.paramAttackRangeText.transform.parent.gameObject.SetActive(!(tmpArtStr.ArtAttackRange == 0));
        PreviewParams.paramHPText.transform.parent.gameObject.SetActive(!(tmpArtStr.ArtMaxHP == 0));
        PreviewParams.paramKnowledgeText.transform.parent.gameObject.SetActive(!(tmpArtStr.ArtKnowledge == 0));
        PreviewParams.paramLuckText.transform.parent.gameObject.SetActive(!(tmpArtStr.ArtLuck == 0));
        PreviewParams.paramMoveText.transform.parent.gameObject.SetActive(!(tmpArtStr.ArtMove == 0));


        //Если мы можем одеть, покажем
        tDropZone CurrZone = GV.cArtefactMngr.CheckDropZone(tmpArtStr);
        // Comparison runs for the stat zones and the skill zones listed here. It also runs for any
        // artefact with a nonzero ArtBuffSec, whatever its zone.
        if (CurrZone == tDropZone.AttackDamage || CurrZone == tDropZone.AttackRange || CurrZone == tDropZone.Knowledge || CurrZone == tDropZone.Luck || CurrZone == tDropZone.MaxHP || CurrZone == tDropZone.Move || CurrZone == tDropZone.SkillPassive1 || CurrZone == tDropZone.SkillActive1 || CurrZone == tDropZone.SkillActive1 || tmpArtStr.ArtBuffSec != 0)
        {
            // Without a hero there is nothing to compare, so the comparison panel stays hidden as
            // ClearPreview left it.
            if (GV.MyHero != null)
            {
                PreviewEqualsParams.gameObject.SetActive(true);

                // The zone enum, cast to int, indexes the hero's EquipArt slots. If no artefact
                // string comes back, a fresh ArtefactString is used, so every stat is compared
                // against its defaults.
                ArtefactString CurrEquipartStr = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[(int)CurrZone]);
                if (CurrEquipartStr == null)
                {
                    CurrEquipartStr = new ArtefactString();
                }

                //Если это сапожки временные, то ввиду невозможности отобразить накрытие бафа - расписываем в белую
                if (tmpArtStr.ArtBuffSec != 0)
                {
                    // Timed buffs always compare against a fresh ArtefactString, whatever is
                    // equipped.
                    CurrEquipartStr = new ArtefactString();
                }

                PreviewEqualsParams.CalcProps(new tHeroParam(CurrEquipartStr.ArtMove, CurrEquipartStr.ArtAttackDamage, CurrEquipartStr.ArtKnowledge, CurrEquipartStr.ArtAttackRange, CurrEquipartStr.ArtLuck, CurrEquipartStr.ArtMaxHP, -1f));

                // Each stat uses the same three-step colour rule. It is green when the new value
                // is above the equipped one and positive, red otherwise, and white when the two
                // are equal. For example, equipped 2 against new 5 gives green, against new 1
                // gives red, and 0 against 0 gives white.
                if ((CurrEquipartStr.ArtAttackDamage - tmpArtStr.ArtAttackDamage) < 0 && tmpArtStr.ArtAttackDamage > 0)
                {
                    PreviewParams.paramAttackDamageText.color = Color.green;
                }
                else
                {
                    PreviewParams.paramAttackDamageText.color = Color.red;
                }
                // The equality check runs after the green/red choice, so equality always overrides
                // it.
                if (CurrEquipartStr.ArtAttackDamage == tmpArtStr.ArtAttackDamage)
                {                    
                    PreviewParams.paramAttackDamageText.color = Color.white;
                }

                // Range follows the same rule: a negative new value is red even when it beats a
                // lower equipped value.
                if ((CurrEquipartStr.ArtAttackRange - tmpArtStr.ArtAttackRange) < 0 && tmpArtStr.ArtAttackRange > 0)
                {
                    PreviewParams.paramAttackRangeText.color = Color.green;
                }
                else
                {
                    PreviewParams.paramAttackRangeText.color = Color.red;
                }
                if (CurrEquipartStr.ArtAttackRange == tmpArtStr.ArtAttackRange)
                {
                    PreviewParams.paramAttackRangeText.color = Color.white;
                }

                // Max HP follows the same rule, with its colour set on paramHPText.
                if ((CurrEquipartStr.ArtMaxHP - tmpArtStr.ArtMaxHP) < 0 && tmpArtStr.ArtMaxHP > 0)
                {
                    PreviewParams.paramHPText.color = Color.green;
                }
                else
                {
                    PreviewParams.paramHPText.color = Color.red;
                }
                if (CurrEquipartStr.ArtMaxHP == tmpArtStr.ArtMaxHP)
                {
                    PreviewParams.paramHPText.color = Color.white;
                }

                if ((CurrEquipartStr.ArtKnowledge - tmpArtStr.ArtKnowledge) < 0 && tmpArtStr.ArtKnowledge>0)
                {
                    PreviewParams.paramKnowledgeText.color = Color.green;
                }
                else
                {
                    PreviewParams.paramKnowledgeText.color = Color.red;
                }
                if (CurrEquipartStr.ArtKnowledge == tmpArtStr.ArtKnowledge)
                {
                    PreviewParams.paramKnowledgeText.color = Color.white;
                }

                if ((CurrEquipartStr.ArtLuck - tmpArtStr.ArtLuck) < 0 && tmpArtStr.ArtLuck>0)
                {
                    PreviewParams.paramLuckText.color = Color.green;
                }
                else
                {
                    PreviewParams.paramLuckText.color = Color.red;
                }
                if (CurrEquipartStr.ArtLuck == tmpArtStr.ArtLuck)
                {
                    PreviewParams.paramLuckText.color = Color.white;
                }

                // Move is the last stat to get the same green, red and white treatment.
                if ((CurrEquipartStr.ArtMove - tmpArtStr.ArtMove) < 0 && tmpArtStr.ArtMove>0)
                {
                    PreviewParams.paramMoveText.color = Color.green;
                }
                else
                {
                    PreviewParams.paramMoveText.color = Color.red;
                }
                if (CurrEquipartStr.ArtMove == tmpArtStr.ArtMove)
                {
                    PreviewParams.paramMoveText.color = Color.white;
                }


                // Panel visibility is adjusted only when a full-description field exists and the
                // comparison branch ran. Otherwise PreviewParams keeps whatever activity it had.
                if (PreviewArtefactFullDesc != null)
                {
                    // An artefact whose six stats are all zero hides the stats panel. For example,
                    // a pure skill artefact shows only its texts.
                    if (tmpArtStr.ArtAttackDamage == 0 && tmpArtStr.ArtAttackRange == 0 && tmpArtStr.ArtMaxHP == 0 && tmpArtStr.ArtKnowledge == 0 && tmpArtStr.ArtLuck == 0 && tmpArtStr.ArtMove == 0)
                    {
                        PreviewParams.gameObject.SetActive(false);
                    }
                    else
                    {
                        PreviewParams.gameObject.SetActive(true);
                    }

                    // The full-description field holds ArtShortDesc, and it is hidden when that
                    // text is empty.
                    PreviewArtefactFullDesc.gameObject.SetActive(PreviewArtefactFullDesc.text != string.Empty);
                }
            }
        }


        
    }




    /// <summary>
    /// Полная очистка превью
    /// </summary>
    private void ClearPreview()
    {
        // Stat values are zeroed here, but PreviewParams is not hidden; its visibility changes
        // only in the comparison branch.
        PreviewParams.CalcProps(new tHeroParam(0, 0, 0, 0, 0, 0, -1f));

        if (PreviewArtefactName != null)
        {
            PreviewArtefactName.text = string.Empty;
        }

        if (PreviewArtefactImage != null)
        {
            PreviewArtefactImage.sprite = GV.cPrefabCtl.ClearSprite;
        }

        if (PreviewArtefactDesc != null)
        {
            PreviewArtefactDesc.text = string.Empty;
        }

        if (PreviewArtefactFullDesc != null)
        {
            PreviewArtefactFullDesc.text = string.Empty;
        }

        if (PreviewEqualsParams != null)
        {
            PreviewEqualsParams.CalcProps(new tHeroParam(0, 0, 0, 0, 0, 0, -1f));
            // The comparison panel starts hidden on every refill.
            PreviewEqualsParams.gameObject.SetActive(false);
        }
    }

    void Update()
    {

        // Only previews bound to a scene artefact react to the use button.
        if (tmpArt == null)
        {
            return;
        }


        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUse"))
        {
            DoBuy();
        }
    }

    public void DoBuy()
    {
        if (tmpArt == null)
        {
            return;
        }

        // A purchase needs an unsold item, a positive price and enough coins. For example, 20
        // coins and price 15 leave 5 coins, and an item priced 0 can't be bought here.
        if (!tmpArt.isSold && tmpArt.price >0 && (tmpArt.price <= GV.MyHero.HeroProps.Coints))
        {
            GV.MyHero.HeroProps.Coints = GV.MyHero.HeroProps.Coints - tmpArt.price;
            if (GV.MyHero.HeroProps.Coints < 0)
            {
                GV.MyHero.HeroProps.Coints = 0;
            }

            // Marking the item sold before HeroTake makes any later press fail the isSold check,
            // so it can't be bought twice.
            tmpArt.isSold = true;
                        
            GV.cPrefabCtl.cAudioCtl.PlayAnother(0.3f, 2);

            tmpArt.HeroTake(GV.MyHero);
        }
        
    }
    #endregion
}
