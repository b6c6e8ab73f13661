/*
 * Confirms ending a friendship with the friend passed in the Intent. CreateContents reads
 * friend_data and ischeck_block and shows the name and message. It casts ischeck_block directly,
 * so that key must be present whenever friend_data is. OK sends Packet.FriendReject with the
 * friend's m_friendIdx. On result code 1000 the callback sets m_isCheckFriendRemove, shows a toast
 * and removes this view. Any other code goes to the default error handler and leaves the popup
 * open. The close button clears the flag, and DestroyContents reports it under friend_remove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brateto;
using Brateto.UI;
using Brateto.Network;
using Brateto.ErrorHandler;

/// <summary>
/// UIフレンドリムーブポップアップコントローラ
///　友達を絶交するコントローラー
/// </summary>
public class UIFriendRemovePopupController : ViewController
{
    // 変数
    /// <summary>
    /// フレンドステータスデータ
    /// </summary>
    [SerializeField]
    private UIFriendsData m_uiFriendsData;
    /// <summary>
    ///ui表示タイトル
    /// </summary>
    public UILabel m_uiTitle;
    /// <summary>
    /// フレンド名
    /// </summary>
    public UILabel  m_uiName;
    /// <summary>
    /// メッセージ
    /// </summary>
    public UILabel  m_uiMessage;
    /// <summary>
    /// OKボタン
    /// </summary>
    public UILabel  m_uiOk;
    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public UILabel  m_uiCancel;
    /// <summary>
    /// ブロックボタン
    /// </summary>
    public GameObject m_uiBlock;

    /// <summary>
    /// フレンド削除チェック
    /// </summary>
    bool m_isCheckFriendRemove;
    /// <summary>
    /// コンテンツ生成除外チェック
    /// </summary>
    bool m_isCheckCreateContents = true;

    #region Base Function
    /// <summary>
    /// スタート関数
    /// </summary>
    void Start()
    {
        // 表示タイトルの設定
        m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_05");
        // 使うを設定
        m_uiOk.text    = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
        // 使わないを設定
        m_uiCancel.text= SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_04");
    }
    /// <summary>
    /// コンテンツ生成
    /// </summary>
    public override void CreateContents()
    {
        // Intentが空じゃない
        if (Intent != null)
        {
            // キーを持っていたら
            if (Intent.ContainsKey("friend_data") )
            {
                // ブロックボタンの表示設定
                m_uiBlock.SetActive((bool)Intent["ischeck_block"]);
                // フレンドステータスデータを作る
                m_uiFriendsData = (UIFriendsData)Intent["friend_data"];
                // フレンド絶交ポップアップ設定
                SetFriendRemovePopup();
                // Intenの初期化
                Intent = null;
            }
        }
        
        // コンテンツ生成除外チェック
        if (!m_isCheckCreateContents)
        {
            // コンテンツ生成除外チェックを戻しておく
            m_isCheckCreateContents = true;
            
            // メソッド終了
            return;
        }
    }

    /// <summary>
    /// コンテンツ破棄
    /// </summary>
    public override void DestroyContents()
    {
        // returnで渡すディック
        var dic = new Dictionary<string,object>();
        // friend_remove is true only after the server accepted the removal; the close button sets
        // false before removal. UIFriendInfoPopupController reads this key to decide whether to
        // close as well.
        dic.Add("friend_remove", m_isCheckFriendRemove);
        // The same dictionary is assigned as IntentReturn each time the view is destroyed.
        IntentReturn = dic;
    }

    #endregion

    /// <summary>
    /// フレンド絶交ポップアップ設定
    /// </summary>
    void SetFriendRemovePopup()
    {
        // フレンドpf名を取得
        string name = m_uiFriendsData.m_pfName;
        // 名前設定
        m_uiName.text = name;
        // The message is a fixed string from the table; only the name label depends on the friend
        // data.
        m_uiMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_19");
    }

	/// <summary>
    /// フレンド絶交ポップアップ　閉じるボタンクリック
	/// </summary>
    public void OnFriendRemovePopupCloseClick()
    {
        // returnで帰ってくるデータ
        m_isCheckFriendRemove = false;

        // ビューコントローラを削除
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

	/// <summary>
    /// フレンド絶交設定　OKボタンクリック
	/// </summary>
	public void OnFriendRemoveOkClick()
    {
        // フレンドステータスデータがnullかどうか
        if (m_uiFriendsData != null) 
        {
            // ユーザーＩＤ
            long uidx = AppController.Instance.UIdx;
            // 認証コード
            string admitCode = AppController.Instance.AdmitCode;
            // フレンドＩＤ
            long fIdx = m_uiFriendsData.m_friendIdx;
            // フレンド絶交サーバー報告
            Packet.FriendReject(uidx, admitCode, fIdx , FriendRejectCallBack);
        }
    }

    /// <summary>
    /// フレンド絶交のコールバック
    /// </summary>
    /// <param name="json">JSON</param>
    void FriendRejectCallBack(IDictionary json)
    {
        // コードを取得
        long code = (long)json["code"];
        // 1000は成功
        if (code == 1000)	
        {
            // 削除したと叫ぶ
            m_isCheckFriendRemove = true;

            // 成功した
            string toastMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_20");
            // トーストを表示する
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(toastMessage, Global.ToastType.toast_default, 1.0f, 0);

            // フレンド削除したならポップアップを削除
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
        }
        else
        {
            // デフォルトのエラーハンドラを呼ぶ
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }
    
}
