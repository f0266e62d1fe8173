/*
 * Shows a panel where the player enters a question and answer, sends them to the server to bind
 * the account, and reports the reply in a dialog. Open creates at most one panel, from entry 35 of
 * the UI manager's prefab list, and keeps it in Instance; Close destroys it and clears Instance.
 * OK sends the request and shows the waiting UI. OnBindAccountAck hides that UI, then shows either
 * the error text or the success text. An analytics mission begins in Start and is completed only
 * on success.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;


public class UIBindAccount : MonoBehaviour {

    public UIInput inputQuestion;
    public UIInput inputAnswer;
    public UIImageButton btnOK;
    public UIImageButton btnClose;
    public UIPopupList menu;


    public static UIBindAccount Instance;

    private void Start() {

        UIEventListener.Get(btnOK.gameObject).onClick = OnClickOK;
        UIEventListener.Get(btnClose.gameObject).onClick = OnClickClose;

        TDGAMission.OnBegin("绑定账号");
    }

    private void Update() {


    }

    private void OnClickOK(GameObject go) {
        GameWorld.Msg_c2s_BindAccount req = new GameWorld.Msg_c2s_BindAccount();
        req.question = inputQuestion.value;
        req.answer = inputAnswer.value;

        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_BindAccount, req);
        Engine.ShowWaitingUI();
    }

    public void OnBindAccountAck(Msg msg) {
        Engine.HideWaitingUI();

        GameWorld.Msg_s2c_BindAccountAck ack = msg.BodyToObject<GameWorld.Msg_s2c_BindAccountAck>();
        if(!string.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error),null,null);
            return;
        }
        UIDialog.Open(DataSet.text("ui_bound_success"),null,null);

        TDGAMission.OnCompleted("绑定账号");
    }

    private void OnClickClose(GameObject go) {

        Close();
    }

    /// <summary>
    /// Copies the picked preset into the question input, so the question sent is whatever the input
    /// holds, preset or typed.
    /// </summary>
    public void OnChangeMenu() {
        inputQuestion.value = menu.value;
    }
    #region Open/Close
    public static UIBindAccount Open() {

        if (Instance != null) {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[35]).GetComponent<UIBindAccount>();
        return Instance;
    }

    public static void Close() {
        if (Instance == null) {
            return;
        }
        DestroyObject(Instance.gameObject);
        Instance = null;
    }
    #endregion
}
