using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно диалога: реплики миссии, ответы, викторина
/// </summary>
public class MySayDialog : MonoBehaviour {
    public Text storyText;                      //Текст реплики
    public GameObject cDialogObj;               //Окно текста
    public GameObject cContinueObj;             //Далее
    public GameObject cAnswerObj;               //Панель ответов
    public GameObject cAnswerTextObj;           //Итог ответа (викторина), Text внутри
    public Button[] cAnswerBtns;                //Ответы, на каждом GuiBtn
    public Button SelectedBtn;                  //Выбранный ответ
    public int SelectedBtnIdx;
    public Image cLevelCharacterImage;          //Персонаж
    public Image cFonImage;                     //Фон, с MyShake
    public MyShake cScreenShake;                //Тряска экрана

    private Mission_c cMission;
    private bool bPaused;                       //Пауза поставлена диалогом
    /// <summary>
    /// Frame of the last Say. Update ignores input on that frame so the press that opened the line
    /// does not also answer it.
    /// </summary>
    private int iSayFrame = -1;
    private float fAlphaUnselected = .5f;

    /// <summary>
    /// Показать реплику
    /// </summary>
    public void Say(MissionString cLine, Mission_c cMission_c) {
        cMission = cMission_c;
        storyText.text = cLine.Says;
        iSayFrame = Time.frameCount;
        // Re-highlights the previous index; SelectBtn ignores out-of-range values.
        SelectBtn(SelectedBtnIdx);

        //Игра ждет, пока идет диалог
        if (GV.GameStatus == tStatus.run) {
            GV.ShowCursor();
            GV.GameStatus = tStatus.pause;
            bPaused = true;
        }
    }

    /// <summary>
    /// Следующая реплика
    /// </summary>
    public void OnBtnClick() {
        if (cMission == null || !gameObject.activeSelf) {
            return;
        }
        //Своя пауза снимается, следующая реплика поставит ее снова
        if (bPaused) {
            bPaused = false;
            // Resumes only if still paused; any other status is left as it is.
            if (GV.GameStatus == tStatus.pause) {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }
        }
        if (cMission.bQuiz) {
            GV.cDialogueCtl.StartDialogQuiz(cMission);
        } else {
            GV.cDialogueCtl.StartDialog(cMission);
        }
    }

    /// <summary>
    /// Выбран ответ
    /// </summary>
    public void OnButtonsClick(GuiBtn cGuiBtn) {
        if (cMission == null || !IsAsking()) {
            return;
        }
        // IndexOf gives -1 for a button outside the array, and SelectBtn ignores that.
        SelectBtn(System.Array.IndexOf(cAnswerBtns, cGuiBtn.GetComponent<Button>()));
        //Викторина: переход на шаг ответа "mID.шаг"
        if (cMission.bQuiz) {
            // Must be set before OnBtnClick hands the mission to StartDialogQuiz.
            cMission.cGoTo_mID = cGuiBtn.mID;
            cMission.cGoTo_CurrInt = cGuiBtn.gID;
        }
        OnBtnClick();
    }

    //Показаны ответы и нет "Далее"
    bool IsAsking() {
        return cAnswerObj.activeSelf && !cContinueObj.activeSelf;
    }

    void SelectBtn(int cIdx) {
        if (cIdx < 0 || cIdx >= cAnswerBtns.Length) {
            return;
        }
        // The old selection is dimmed before the new one is taken.
        if (SelectedBtn != null && SelectedBtn.GetComponent<GuiBtn>().cCanvasGroup != null) {
            SelectedBtn.GetComponent<GuiBtn>().cCanvasGroup.alpha = fAlphaUnselected;
        }
        SelectedBtnIdx = cIdx;
        SelectedBtn = cAnswerBtns[cIdx];
        if (SelectedBtn.GetComponent<GuiBtn>().cCanvasGroup != null) {
            SelectedBtn.GetComponent<GuiBtn>().cCanvasGroup.alpha = 1.0f;
        }
    }

    void Update() {
        if (GV.cAllControllers.pInGame == null) {
            return;
        }
        if (Time.frameCount == iSayFrame) {
            return;
        }
        //Ждем ответа
        if (IsAsking()) {
            if (GV.cAllControllers.pInGame.GetButtonDown("ButtonDownKey")) {
                int tmpIdx = SelectedBtnIdx + 1;
                // Down wraps to 0 at the end or at the first inactive button, so active buttons
                // are expected first.
                if (tmpIdx >= cAnswerBtns.Length || !cAnswerBtns[tmpIdx].gameObject.activeSelf) {
                    tmpIdx = 0;
                }
                SelectBtn(tmpIdx);
            }
            if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUpKey")) {
                int tmpIdx = SelectedBtnIdx - 1;
                // Up from 0 wraps to the last active button. With 4 buttons and 2 active it lands
                // on 1. The loop stops at 0 even if that button is inactive.
                if (tmpIdx < 0) {
                    tmpIdx = cAnswerBtns.Length - 1;
                    while (tmpIdx > 0 && !cAnswerBtns[tmpIdx].gameObject.activeSelf) {
                        tmpIdx--;
                    }
                }
                SelectBtn(tmpIdx);
            }
            if (GV.cAllControllers.pInGame.GetButtonDown("ButtonX")) {
                OnButtonsClick(cAnswerBtns[SelectedBtnIdx].GetComponent<GuiBtn>());
            }
            // Return here so Space cannot also advance while answers are shown.
            return;
        }
        //Как клик по "Далее": только пока оно показано (реплика со звуком идет дальше сама)
        if (cContinueObj.activeSelf && GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace")) {
            OnBtnClick();
        }
    }
}
