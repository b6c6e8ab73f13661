/*
 * Shows a friend's name and level taken from the Intent keys friend_data and type_data. The value
 * myfriend shows the reject panel, recommend shows the info panel, and any other value leaves both
 * panels as they were. The reject button opens Panel(FriendRemovePopup) with the same friend data,
 * and its callback closes this popup too when the friend was removed. DestroyContents reports
 * through check_return whether the popup closed because of a removal.
 */
using System.Collections.Generic;
using UnityEngine;
using Brateto;
using Brateto.UI;

/// <summary>
/// UIフレンド情報ポップアップコントローラ
/// </summary>
public class UIFriendInfoPopupController : ViewController
{
    // 変数
    /// <summary>
    /// フレンドステータスデータ
    /// </summary>
    [SerializeField]
    private UIFriendsData m_uiFriendsData;
    /// <summary>
    /// uiタイトル
    /// </summary>
    public UILabel m_uiTitle;
    /// <summary>
    /// フレンド名ラベル
    /// </summary>
    public UILabel m_uiName;
    /// <summary>
    /// フレンドレベルラベル
    /// </summary>
    public UILabel m_uiLevel;
    /// <summary>
    /// フレンドリジェクト
    /// </summary>
    public GameObject m_friendInfoReject;
    /// <summary>
    /// フレンド回答
    /// </summary>
    public GameObject m_friendInfo;

    /// <summary>
    /// Indentリタチェック
    /// </summary>
    bool m_isCheckIntentReturn;
    /// <summary>
    /// Zoneinfoかrecommendか判断する
    /// </summary>
    string m_typeData = string.Empty;
    /// <summary>
    /// コンテンツ生成除外チェック
    /// </summary>
    bool m_isCheckCreateContents = true;

    /// <summary>
    /// スタート関数
    /// </summary>
    void Start()
    {
        // The title is set once in Start; the name, level and panel text are set in CreateContents
        // from the Intent.
        m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_17");
    }

    /// <summary>
    /// フレンドリムーブポップアップコールバック
    /// </summary>
    /// <param name="dic">ディック</param>
    void FriendRemovePopupCallBack(Dictionary<string, object> dic)
    {
        // A null result, such as from a popup that returned nothing, leaves this popup open.
        if (dic != null)
        {
            // The key matches the one UIFriendRemovePopupController writes into IntentReturn in
            // its DestroyContents.
            if (dic.ContainsKey("friend_remove"))
            {
                // popupからIntenをreturnされる
                bool isCheckFrinedRemove = (bool)dic["friend_remove"];
                // false means the remove popup was closed without a removal, so the friend stays
                // and this popup remains open.
                if (isCheckFrinedRemove)
                {
                    // 削除されたらフレンド情報ポップアップも削除チェック
                    m_isCheckIntentReturn = true;
                    // リストから削除
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
                }
            } 
        }
    }
    #region Base Function

    /// <summary>
    /// コンテンツ生成
    /// </summary>
    public override void CreateContents()
    {
        // Intentが空じゃない
        if (Intent != null)
        {
            // キーを持っていたら
            if (Intent.ContainsKey("friend_data") && Intent.ContainsKey("type_data"))
            {
                // フレンドステータスデータを作る
                m_uiFriendsData = (UIFriendsData)Intent["friend_data"];
                // zoneinfoかrecommend判断する
                m_typeData = (string)Intent["type_data"];
                // フレンド情報ポップアップ設定
                SetFriendInfoPopup(m_typeData);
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
        // check_return is true only when this popup closed because the friend was removed; the
        // close button sets it to false.
        dic.Add("check_return", m_isCheckIntentReturn);
        IntentReturn = dic;
    }

    #endregion


    #region Main Function
    
    /// <summary>
    /// フレンド情報ポップアップ設定
    /// </summary>
    /// <param name="typeData">タイプデータ</param>
    void SetFriendInfoPopup(string typeData)
    {
        // フレンドのレベルを取得
        long level = m_uiFriendsData.m_level;
        // フレンドpf名
        string name = m_uiFriendsData.m_pfName;
        // フレンド名を設定
        m_uiName.text = name;
        // レベルを設定
        m_uiLevel.text = level.ToString();

        // マイフレンドなら
        if (typeData == "myfriend")
        {
            // 絶交する
            m_friendInfoReject.SetActive(true);
            // 回答は見えない
            m_friendInfo.SetActive(false);

            // 絶交させるボタン
            UILabel uiReject = Util.GetComponentInChildren<UILabel>(m_friendInfoReject,"Label(Reject)");
            // 解除ボタン
            UILabel uiRejectClose = Util.GetComponentInChildren<UILabel>(m_friendInfoReject,"Label(RejectClose)");
            // 絶交
            uiReject.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_05");
            // 解除
            uiRejectClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_18");
        }
        // レコメンドなら
        else if (typeData == "recommend")
        {
            // 絶交が見えない
            m_friendInfoReject.SetActive(false);
            // 回答が見える
            m_friendInfo.SetActive(true); 

            // 解除UIの文字設定
            var uiClose = Util.GetComponentInChildren<UILabel>(m_friendInfo,"Label(InfoClose)");
            // 解除ボタンの文字設定
            uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_18");
        }
    }

    /// <summary>
    /// フレンド情報ポップアップ閉じるボタンクリック
    /// </summary>
    public void OnFriendInfoPopupCloseClick()
    {
        // リタチェック
        m_isCheckIntentReturn = false;

        // リストからコンテント削除
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

	/// <summary>
    /// フレンド絶交ポップアップを開く　クリック
	/// </summary>
    public void OnFriendRemovePopupOpenClick()
    {
        // フレンドステータスデータがnullじゃない
        if (m_uiFriendsData != null)
        {
            // The Intent for the remove popup; it is built only when friend data has been received
            // in CreateContents.
            var dic = new Dictionary<string, object>();

            // The same UIFriendsData object is passed on, and the remove popup reads m_pfName and
            // m_friendIdx from it.
            dic.Add("friend_data", m_uiFriendsData);

            // UIFriendRemovePopupController passes this value to m_uiBlock.SetActive, so false
            // hides its block button.
            dic.Add("ischeck_block", false);

            // FriendRemovePopupCallBack is given as the return handler, and it looks for the
            // friend_remove flag.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController(
                "Panel(FriendRemovePopup)",
                dic,
                FriendRemovePopupCallBack
                );
        }
    }
    #endregion
}
