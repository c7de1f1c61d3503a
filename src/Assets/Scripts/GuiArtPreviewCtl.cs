/*
 * Drives an artefact preview panel: Init stores an artefact description and an optional shop item,
 * then FillPreviewNew fills name, descriptions and image and shows how each of six hero stats
 * would change against the artefact already equipped in the same slot. Every refill starts from
 * ClearPreview, so rows and texts from an earlier artefact never linger. While a shop item is
 * held, Update buys it when the use button is pressed and the hero has enough coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiArtPreviewCtl : MonoBehaviour {
	public GuiParamCtl	PreviewParams;
	public Text			PreviewArtefactName;
	public Text			PreviewArtefactDesc;
	public Text			PreviewArtefactFullDesc;
	public Image		PreviewArtefactImage;

	/// <summary>
	/// Artefact being previewed; FillPreviewNew reads only this, so calling it again after Init
	/// redraws the same artefact.
	/// </summary>
	private ArtefactString	tmpArtStr;
	/// <summary>
	/// Shop item behind the preview; when it is null, Update does nothing, so no purchase can
	/// happen.
	/// </summary>
	private ArtefatCtl		tmpArt;

	//ArtShop only! 
	public GameObject	BuyHelper;
	public Text			BuyText;

	/// <summary>
	/// Art and NeedBuy are optional, so a plain preview passes only ArtStr and the price line stays
	/// hidden.
	/// </summary>
	public void Init( ArtefactString ArtStr, ArtefatCtl Art = null, bool NeedBuy = false ) {
		tmpArtStr	= ArtStr;
		tmpArt		= Art;


		if (tmpArt!=null && NeedBuy) {
			BuyText.text = tmpArt.price.ToString();
		
			// Colours the price as a hint only; the actual coin check is repeated in Update at
			// purchase time.
			if (tmpArt.price > GV.MyHero.HeroProps.Coints) {
				BuyText.color = GV.colAccessDenied;
			} else {
				BuyText.color = GV.colAccess;
			}
		}

		if (BuyHelper!=null) {
			BuyHelper.SetActive (NeedBuy);	
		}

		FillPreviewNew ();				
	}

	public void FillPreviewNew() {               
        ClearPreview();

        // A null artefact or ArtID -1 leaves the panel exactly as ClearPreview left it.
        if (tmpArtStr==null) {
			return;
		}

		if (tmpArtStr.ArtID==-1) {
			return;
		}


		if (PreviewArtefactName != null) {
            PreviewArtefactName.text = tmpArtStr.ArtName;
        }

		if (PreviewArtefactDesc != null) {
            PreviewArtefactDesc.text = tmpArtStr.ArtDesc;
        }

		if (PreviewArtefactFullDesc != null) {
			PreviewArtefactFullDesc.text = tmpArtStr.ArtShortDesc;
		}

		if (PreviewArtefactImage != null) {
            PreviewArtefactImage.sprite = GV.cArtefactMngr.GetArtSprite(tmpArtStr);
        }

        PreviewParams.CalcProps(new tHeroParam(0, 0, 0, 0, 0, 0, -1));

        // The drop zone picks the equipment slot, and its int value indexes EquipArt to find what
        // the hero wears there now.
        tDropZone tDr = GV.cArtefactMngr.CheckDropZone(tmpArtStr);

        ArtefactString tmpN = tmpArtStr.GetClone();
        ArtefactString tmpEq = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[(int)tDr]);

        // Previewing the very item already worn, or a slot whose lookup gives null, compares
        // against a blank artefact, so the full stats of the previewed item are shown.
        if (GV.MyHero.EquipArt[(int)tDr] == tmpN.ArtID)
            tmpEq = new ArtefactString();
        if (tmpEq == null)
            tmpEq = new ArtefactString();
        if (tmpEq == null)
            return;


        // Each value is new minus equipped; for example equipped damage 3 and previewed damage 5
        // give -(3-5) = +2.
        PreviewParams.CalcProps(new tHeroParam(
            -(tmpEq.ArtMove - tmpN.ArtMove),
            -(tmpEq.ArtAttackDamage - tmpN.ArtAttackDamage),
            -(tmpEq.ArtKnowledge - tmpN.ArtKnowledge),
            -(tmpEq.ArtAttackRange - tmpN.ArtAttackRange),
            -(tmpEq.ArtLuck - tmpN.ArtLuck),
            -(tmpEq.ArtMaxHP - tmpN.ArtMaxHP),
            -1));


        // Stats the swap would not change are hidden, so only real differences remain visible.
        PreviewParams.paramAttackDamageText.transform.parent.gameObject.SetActive((tmpEq.ArtAttackDamage - tmpN.ArtAttackDamage) == 0 ? false : true);
        PreviewParams.paramAttackRangeText.transform.parent.gameObject.SetActive((tmpEq.ArtAttackRange - tmpN.ArtAttackRange) == 0 ? false : true);
        PreviewParams.paramHPText.transform.parent.gameObject.SetActive((tmpEq.ArtMaxHP - tmpN.ArtMaxHP) == 0 ? false : true);
        PreviewParams.paramKnowledgeText.transform.parent.gameObject.SetActive((tmpEq.ArtKnowledge - tmpN.ArtKnowledge) == 0 ? false : true);
        PreviewParams.paramLuckText.transform.parent.gameObject.SetActive((tmpEq.ArtLuck - tmpN.ArtLuck) == 0 ? false : true);
        PreviewParams.paramMoveText.transform.parent.gameObject.SetActive((tmpEq.ArtMove - tmpN.ArtMove) == 0 ? false : true);






        if (
            tDr == tDropZone.AttackDamage || tDr == tDropZone.AttackRange || tDr == tDropZone.Knowledge
            || tDr == tDropZone.Luck || tDr == tDropZone.MaxHP || tDr == tDropZone.Move
            || tDr == tDropZone.SkillPassive1 || tDr == tDropZone.SkillActive1
            || tDr == tDropZone.SkillActive1 || tmpArtStr.ArtBuffSec != 0
        )
        {
            if (GV.MyHero != null)
            {
                if (tmpEq == null)
                    tmpEq = new ArtefactString();

                // For timed buffs the colours are judged against a blank artefact rather than the
                // equipped one.
                if (tmpN.ArtBuffSec != 0)
                    tmpEq = new ArtefactString();

                // A negative equipped-minus-new means the previewed item is higher, shown green; a
                // higher equipped value shows red, and an equal one is reset to white just below.
                if ((tmpEq.ArtAttackDamage - tmpN.ArtAttackDamage) < 0)
                    PreviewParams.paramAttackDamageText.color = Color.green;
                else
                    PreviewParams.paramAttackDamageText.color = Color.red;

                if (tmpEq.ArtAttackDamage == tmpN.ArtAttackDamage)
                    PreviewParams.paramAttackDamageText.color = Color.white;




                if ((tmpEq.ArtAttackRange - tmpN.ArtAttackRange) < 0)
                    PreviewParams.paramAttackRangeText.color = Color.green;
                else
                    PreviewParams.paramAttackRangeText.color = Color.red;

                if (tmpEq.ArtAttackRange == tmpN.ArtAttackRange)
                    PreviewParams.paramAttackRangeText.color = Color.white;





                if ((tmpEq.ArtMaxHP - tmpN.ArtMaxHP) < 0)
                    PreviewParams.paramHPText.color = Color.green;
                else
                    PreviewParams.paramHPText.color = Color.red;

                if (tmpEq.ArtMaxHP == tmpN.ArtMaxHP)
                    PreviewParams.paramHPText.color = Color.white;




                if ((tmpEq.ArtKnowledge - tmpN.ArtKnowledge) < 0)
                    PreviewParams.paramKnowledgeText.color = Color.green;
                else
                    PreviewParams.paramKnowledgeText.color = Color.red;

                if (tmpEq.ArtKnowledge == tmpN.ArtKnowledge)
                    PreviewParams.paramKnowledgeText.color = Color.white;




                if ((tmpEq.ArtLuck - tmpN.ArtLuck) < 0)
                    PreviewParams.paramLuckText.color = Color.green;
                else
                    PreviewParams.paramLuckText.color = Color.red;

                if (tmpEq.ArtLuck == tmpN.ArtLuck)
                    PreviewParams.paramLuckText.color = Color.white;




                if ((tmpEq.ArtMove - tmpN.ArtMove) < 0)
                    PreviewParams.paramMoveText.color = Color.green;
                else
                    PreviewParams.paramMoveText.color = Color.red;

                if (tmpEq.ArtMove == tmpN.ArtMove)
                    PreviewParams.paramMoveText.color = Color.white;

            }
        }
               

	}

	void Update() {
		if( tmpArt == null )
			return;

		// The purchase happens on the frame the button goes down, and only while a shop item is
		// set, its price is above zero and the hero's coins cover it.
		if( GV.cAllControllers.pInGame.GetButtonDown("ButtonUse") ) {

			if (tmpArt.price > 0) {

				if (tmpArt.price <= GV.MyHero.HeroProps.Coints) {

					GV.MyHero.HeroProps.Coints -= tmpArt.price;

					// Never lets the coin count go negative after paying.
					if (GV.MyHero.HeroProps.Coints < 0) {
						GV.MyHero.HeroProps.Coints = 0;
					}

					// The item is marked sold before HeroTake hands it to the hero.
					tmpArt.isSold = true;

					GV.cPrefabCtl.cAudioCtl.PlayAnother (0.3f, 2);
					tmpArt.HeroTake (GV.MyHero);
				}
			}
		}

	}


	void ClearPreview() {
		// Resets all stat values to zero before the rows are hidden, so a later refill starts from
		// a known state.
		PreviewParams.CalcProps(new tHeroParam(0, 0, 0, 0, 0, 0, -1));

		
		if (PreviewArtefactName != null) {
			PreviewArtefactName.text = string.Empty;
		}

		
		if (PreviewArtefactImage != null) {
			PreviewArtefactImage.sprite = GV.cPrefabCtl.ClearSprite;
		}


		if (PreviewArtefactDesc != null) {
			PreviewArtefactDesc.text = string.Empty;
		}
		

		if (PreviewArtefactFullDesc != null) {
			PreviewArtefactFullDesc.text = string.Empty;
		}                


        // Every stat row starts hidden; FillPreviewNew turns back on only those with a non-zero
        // difference.
        PreviewParams.paramAttackDamageText.transform.parent.gameObject.SetActive(false);
        PreviewParams.paramAttackRangeText.transform.parent.gameObject.SetActive(false);
        PreviewParams.paramHPText.transform.parent.gameObject.SetActive(false);
        PreviewParams.paramKnowledgeText.transform.parent.gameObject.SetActive(false);
        PreviewParams.paramLuckText.transform.parent.gameObject.SetActive(false);
        PreviewParams.paramMoveText.transform.parent.gameObject.SetActive(false);
    }
}
