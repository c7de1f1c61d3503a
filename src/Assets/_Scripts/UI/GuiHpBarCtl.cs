/*
 * Draws hit points and mana as rows of UI image slots, each worth a fixed amount. HP methods read
 * current and maximum HP from an HP_ctl, and MP methods read MP and Knowledge from a HeroCtl. Each
 * of the three layouts has its own pair of methods: sprite swapping per 50 HP, quarter sprites per
 * 200 HP or four MP, and paired filled/empty images. No state is kept between calls, so every call
 * redraws its whole row and slots beyond the maximum are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiHpBarCtl : MonoBehaviour {
    public Image[] HpSprites;
    public Sprite HP_0;
    public Sprite HP_1;

    public Image[] HpSprites2;
    public Sprite HP2_0;
    public Sprite HP2_1_4;
    public Sprite HP2_2_4;
    public Sprite HP2_3_4;
    public Sprite HP2_4_4;

    public Image[] MpSprites2;
    public Sprite MP2_0;
    public Sprite MP2_1_4;
    public Sprite MP2_2_4;
    public Sprite MP2_3_4;
    public Sprite MP2_4_4;

    public Image[] HpSprites3_Filled;
    public Image[] HpSprites3_Empty;

    public Image[] MpSprites3_Filled;
    public Image[] MpSprites3_Empty;

    /// <summary>
    /// Slot i covers HP from i*50 to (i+1)*50. For example, maxHP 120 gives two visible slots, and
    /// currHP 75 shows slot 0 filled and slot 1 empty. HpSprites3_Empty is indexed alongside the
    /// filled array, so it needs at least as many entries.
    /// </summary>
    public void CalcHP3(HP_ctl cHPctl) {
        for(int i = 0; i < HpSprites3_Filled.Length; i++) {
            if((i + 1) > (int)cHPctl.maxHP / 50) {
                HpSprites3_Filled[i].gameObject.SetActive(false);
                HpSprites3_Empty[i].gameObject.SetActive(false);
            } else if(cHPctl.currHP >= (i + 1) * 50) {
                HpSprites3_Filled[i].gameObject.SetActive(true);
                HpSprites3_Empty[i].gameObject.SetActive(false);
            } else {
                HpSprites3_Filled[i].gameObject.SetActive(false);
                HpSprites3_Empty[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// One slot per Knowledge point. MP 3 with Knowledge 5 shows three filled, two empty and the
    /// rest hidden.
    /// </summary>
    public void CalcMP3(HeroCtl cHeroCtl) {
        for(int i = 0; i < MpSprites3_Filled.Length; i++) {
            if((i + 1) > cHeroCtl.HeroParam.Knowledge) {
                MpSprites3_Filled[i].gameObject.SetActive(false);
                MpSprites3_Empty[i].gameObject.SetActive(false);
            } else if(cHeroCtl.HeroProps.MP >= (i + 1)) {
                MpSprites3_Filled[i].gameObject.SetActive(true);
                MpSprites3_Empty[i].gameObject.SetActive(false);
            } else {
                MpSprites3_Filled[i].gameObject.SetActive(false);
                MpSprites3_Empty[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A slot shows HP_1 only once its full 50 is reached, so a partial block stays HP_0.
    /// </summary>
    public void CalcHP(HP_ctl cHPctl) {
        for(int i = 0; i < HpSprites.Length; i++) {
            if((i + 1) > (int)cHPctl.maxHP / 50) {
                HpSprites[i].gameObject.SetActive(false);
            } else {
                HpSprites[i].gameObject.SetActive(true);
                HpSprites[i].sprite = HP_0;
            }
            if(cHPctl.currHP >= (i + 1) * 50) {
                HpSprites[i].sprite = HP_1;
            }
        }
    }

    public void CalcHP2(HP_ctl cHPctl) {
        if(HpSprites2 == null) {
            return;
        }
        if(HpSprites2.Length == 0) {
            return;
        }
        for(int i = 0; i < HpSprites2.Length; i++) {
            // Float division gives a partial 200 block its own slot: maxHP 250 gives 1.25, so
            // slots 0 and 1 show.
            if(i >= cHPctl.maxHP / 200f) {
                HpSprites2[i].gameObject.SetActive(false);
            } else {
                HpSprites2[i].gameObject.SetActive(true);
                HpSprites2[i].sprite = HP2_0;
            }
            // Later checks override earlier ones, so the narrowest matching quarter wins. With
            // currHP 330, slot 0 stays 4/4, while slot 1 passes the below-351 test and ends at
            // 3/4.
            if(cHPctl.currHP > i * 200) {
                HpSprites2[i].sprite = HP2_4_4;
            }
            if(cHPctl.currHP > i * 200 && cHPctl.currHP < i * 200 + 151) {
                HpSprites2[i].sprite = HP2_3_4;
            }
            if(cHPctl.currHP > i * 200 && cHPctl.currHP < i * 200 + 101) {
                HpSprites2[i].sprite = HP2_2_4;
            }
            if(cHPctl.currHP > i * 200 && cHPctl.currHP < i * 200 + 51) {
                HpSprites2[i].sprite = HP2_1_4;
            }
        }
    }

    public void CalcMP2(HeroCtl cHeroCtl) {
        if(MpSprites2 == null) {
            return;
        }
        if(MpSprites2.Length == 0) {
            return;
        }
        for(int i = 0; i < MpSprites2.Length; i++) {
            if(i >= cHeroCtl.HeroParam.Knowledge / 4f) {
                MpSprites2[i].gameObject.SetActive(false);
            } else {
                MpSprites2[i].gameObject.SetActive(true);
                MpSprites2[i].sprite = MP2_0;
            }
            // Scaling MP by 50 makes four MP fill one 200-wide slot. With MP 6 (300), slot 0 is
            // full and slot 1 ends at 2/4.
            int MP = cHeroCtl.HeroProps.MP * 50;
            if(MP >= (i + 1) * 200) {
                MpSprites2[i].sprite = MP2_4_4;
            }
            if(MP > i * 200 && MP < i * 200 + 151) {
                MpSprites2[i].sprite = MP2_3_4;
            }
            if(MP > i * 200 && MP < i * 200 + 101) {
                MpSprites2[i].sprite = MP2_2_4;
            }
            if(MP > i * 200 && MP < i * 200 + 51) {
                MpSprites2[i].sprite = MP2_1_4;
            }
        }
    }
}
