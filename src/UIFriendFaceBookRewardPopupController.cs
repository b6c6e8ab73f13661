/*
 * Shows the Facebook friend-count reward tiers and lets the player claim the ones they qualify
 * for. CreateContents disables every button, then asks the server through Packet.FaceBookCheck
 * which tiers were already claimed. FaceBookCheckCallback stores those in m_receiveRewardList, and
 * SetFaceBookReward then draws each tier, enabling its button only when the logged-in Facebook
 * friend count reaches the tier and the tier is not yet claimed. A click maps the pressed button
 * back to its tier index, and CheckRaceBookReward sends that tier's FriendCount to the server. On
 * success the callback runs CreateContents again, so the view is rebuilt from fresh server data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brateto;
using Brateto.UI;
using Brateto.Network;
using Brateto.ErrorHandler;

/// <summary>
/// UIフェイスブック報酬ポップアップコントローラ
/// </summary>
public class UIFriendFaceBookRewardPopupController : ViewController
{
    // 変数
    public UILabel m_uiTitle;                      // UIタイトル
    /// <summary>
    /// Title, message and cancel text are filled from the string table in Start, not in
    /// CreateContents, so they are set once per instance and not on each rebuild.
    /// </summary>
    public UILabel m_uiMessage;                    // UIメッセージ
    public UILabel m_cancel;                       // キャンセルボタン
    /// <summary>
    /// Entry i shows table tier i + 1 and must have children named Label(FriendCount), Label(Count)
    /// and Texture(Icon).
    /// </summary>
    public List<GameObject> m_rewardGameObject;    // 報酬リスト
    /// <summary>
    /// Indexed in parallel with m_rewardGameObject, so it needs at least as many entries; the
    /// button's name is what OnFaceBookRewardClick uses to find its tier.
    /// </summary>
    public List<UIButton> m_buttonList;            // ボタンリスト

    /// <summary>
    /// フェイスブックの報酬取得済みのリスト
    /// </summary>
    List<long> m_receiveRewardList = new List<long>();
    /// <summary>
    /// インテントリターンチェック
    /// </summary>
    bool m_isCheckIntentReturn;
    /// <summary>
    /// コンテンツ生成除外チェック
    /// </summary>
    bool m_isCheckCreateContents = true;

    /// <summary>
    /// スタート関数
    /// </summary>
    void Start()
    {
        // 初期化
        m_uiTitle.text   = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_12");
        // The message and cancel labels are filled from the same string table as the title.
        m_uiMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_text_05");
        m_cancel.text    = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
    }

    #region Base Function

    /// <summary>
    /// コンテンツ生成
    /// </summary>
    public override void CreateContents()
    {
        // コンテンツ生成除外チェック
        if (!m_isCheckCreateContents)
        {
            // コンテンツ生成除外チェックを戻しておく
            m_isCheckCreateContents = true;

            // メソッド終了
            return;
        }

        // デフォルトボタン
        DefaultButton();
      
        // ユーザーＩＤを取得
        long uidx = AppController.Instance.UIdx;
        // 認証コードを取得
        string admitCode = AppController.Instance.AdmitCode;

        // サーバーに通知
        Packet.FaceBookCheck(uidx, admitCode, FaceBookCheckCallback);
    }

    /// <summary>
    /// コンテンツ破棄
    /// </summary>
    public override void DestroyContents()
    {
        // returnで渡すディック
        var dic = new Dictionary<string, object>();
        // The key facebook_reward carries m_isCheckIntentReturn back through IntentReturn; the
        // close button sets it to false before the view is removed.
        dic.Add("facebook_reward", m_isCheckIntentReturn);
        IntentReturn = dic;
    }

    #endregion

    #region Main Function

    /// <summary>
    /// フェイスブックチェックコールバック
    /// </summary>
    /// <param name="json">JSON</param>
    void FaceBookCheckCallback(IDictionary json)
    {
        // コード取得
        long code = (long)json["code"];
        // フェイスブックチェック
        if (code == 1000)
        {
            // 報酬済みのリスト
            var rewarded = (IList)json["rewarded"];
            // 報酬済みのリストを設定
            SetReceiveRewardList(rewarded);
        }
        else
        {
            // デフォルトのエラーハンドラを呼ぶ
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
        // 報酬の設定
        SetFaceBookReward();
    }

    /// <summary>
    /// デフォルトボタン
    /// </summary>
    void DefaultButton()
    {
        // Every button is disabled before the server request, so no tier can be claimed until the
        // reply has been checked and SetFaceBookReward turns buttons back on.
        for (int i = 0; i < m_buttonList.Count; i++)
        {
            // ボタンをdisabled
            m_buttonList[i].SetState(UIButtonColor.State.Disabled, true);
            // ボタンを押せない状態
            m_buttonList[i].isEnabled = false;
        }
    }

    /// <summary>
    /// 報酬済みのリストを設定する
    /// </summary>
    /// <param name="rewarded">リワード</param>
    void SetReceiveRewardList(IList rewarded)
    {
        // 報酬リストが０よリ大きい時
        if (rewarded.Count > 0)
        {
            // 報酬数分行う
            for (int i = 0; i < rewarded.Count; i++)
            {
                // 取得済みの報酬
                m_receiveRewardList.Add((long)rewarded[i]);
            }
        }
    }

    /// <summary>
    /// フェイスブックの報酬を設定する
    /// </summary>
    void SetFaceBookReward()
    {
        // フェイスブック認証していないを初期値
        long faceBookCount = -1;

        // faceBookCount stays -1 unless the Facebook social type is active and logged in, so every
        // tier stays disabled even if a tier needs 0 friends.
        if (SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsActiveType(typeof(NorbeRia.SocialFaceBook)))
        {
            // Only friends who have the app installed are counted.
            if (SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsLogin)
            {
                // フェイスブックのインストール済みの友人数を取得
                faceBookCount = SingletonMonoBehaviour<SocialFriendsManager>.Instance.InstalledFriends().Count;
            }
        }

        // 表示リワード数
        for (int i = 0; i < m_rewardGameObject.Count; i++)
        {
            // 友達の数が表示されるUI
            var uiFriendCountLabel = Util.GetComponentInChildren<UILabel>(m_rewardGameObject[i],"Label(FriendCount)");
            // 報酬の数が表示されるUI
            var uiRewardCountLabel = Util.GetComponentInChildren<UILabel>(m_rewardGameObject[i],"Label(Count)");
            // 報酬のアイコンが表示されるUI
            var uiRewardIcon       = Util.GetComponentInChildren<UITexture>(m_rewardGameObject[i],"Texture(Icon)");
            // 友だち数テキスト
            string friendCount = string.Empty;
            // 報酬数テキスト
            string rewardCount = string.Empty;
            // インデックスを取得
            long index = (i + 1);
            // ボタン押せチェック用
            long requiredCount = 0;
            // ボタン押せるか
            bool isButton = false;
            
            // ＴＢＦＡＣＥＢＯＯＫリワードを取得
            var faceBookReward = SingletonMonoBehaviour<TableManager>.Instance.GetFaceBookReward(index);
            // nullじゃなかったら
            if (faceBookReward != null)
            {
                // 友人数
                requiredCount = faceBookReward.FriendCount;
                // 友だち数のテキスト
                friendCount = faceBookReward.FriendCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_02");
                // 報酬数のテキスト
                rewardCount = "x " + Util.GetComma(faceBookReward.RewardCount);
                // アイコン
                uiRewardIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(faceBookReward.RewardType, faceBookReward.RewardIdx);
                // アイコンをGray
                uiRewardIcon.color = Color.gray;
                // フェイスブック友人数が必要な友達数以上か
                if (faceBookCount >= faceBookReward.FriendCount)
                {
                    // ボタンが押せるか
                    isButton = true;
                    // アイコン
                    uiRewardIcon.color = Color.white;
                    // 取得済みの報酬リストが０より大きい
                    if (m_receiveRewardList.Count > 0)
                    {
                        // Claimed tiers are identified by their FriendCount, the same value
                        // CheckRaceBookReward sends. For example, with a tier needing 5 friends, 7
                        // installed friends and 5 in the list, the icon goes back to gray and the
                        // button stays disabled.
                        for (int j = 0; j < m_receiveRewardList.Count; j++)
                        {
                            // 取得済みの報酬
                            long rRewarded = m_receiveRewardList[j];
                            // 取得済みの報酬なら
                            if (requiredCount == rRewarded)
                            {
                                // アイコンをGray
                                uiRewardIcon.color = Color.gray;
                                // 受け取りは押せない
                                isButton = false;
                            }
                        }
                    }
                }
            }
            // フレンド人数
            uiFriendCountLabel.text = friendCount;
            // 報酬人数
            uiRewardCountLabel.text = rewardCount;
            // ボタンをで押せるか
            m_buttonList[i].isEnabled = isButton;
        }
    }

    /// <summary>
    /// フレンド報酬ポップアップ閉じるボタン
    /// </summary>
    public void OnFriendFaceBookRewardPopupCloseClick()
    {
        // インテントリターンチェックを渡しておく
        m_isCheckIntentReturn = false;

        // リストがよりコンテントを削除
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    /// <summary>
    /// フェイスブック報酬ボタンクリック
    /// 登録リワードを送る
    /// </summary>
    public void OnFaceBookRewardClick()
    {
        // ボタンのリストがあるかチェック
        bool tableCheck = false;

        // 押されたボタン
        Transform currentObj = UIButton.current.transform;

        // Tiers are numbered from 1, so 0 means the pressed button was not found, and
        // CheckRaceBookReward then does nothing.
        long rewardIdx = 0;

        // nullチェック
        if (currentObj != null)
        {
            // name
            string currentButtonName = currentObj.name;
            // Pressing the third button in the list gives rewardIdx 3, which is then looked up in
            // the table with GetFaceBookReward(3).
            for (int i = 0; i < m_buttonList.Count; i++)
            {
                string tableName = m_buttonList[i].name; 
                // Matching is by GameObject name, so buttons need unique names; with duplicate
                // names the last match wins.
                if (currentButtonName == tableName)
                {
                    // リストがある
                    tableCheck = true;
                    // 送る
                    rewardIdx = (i + 1);
                }
            }
        }
        // リワードを送る
        CheckRaceBookReward(tableCheck, rewardIdx);
    }
    /// <summary>
    /// フェイスブック報酬ボタンクリック
    /// 登録報酬を探して、飛ばす
    /// </summary>
    /// <param name="compareBool">Compare bool.</param>
    /// <param name="compareReward">Compare reward.</param>
    void CheckRaceBookReward(bool compareBool, long compareReward)
    {
        // 一致したら
        if (compareBool && compareReward > 0)
        {
            // フェイスブック取得
            var faceBookRaward = SingletonMonoBehaviour<TableManager>.Instance.GetFaceBookReward(compareReward);

            // A tier index with no table row is ignored, and no request is sent.
            if (faceBookRaward != null)
            {
                // 必要な人数
                long sendRaward = faceBookRaward.FriendCount;
                // ユーザーＩＤを取得
                long uidx = AppController.Instance.UIdx;
                // 認証コードを取得
                string admitCode = AppController.Instance.AdmitCode;

                // サーバーに報酬を通知
                Packet.FaceBookReward(uidx, admitCode, sendRaward, FaceBookRewardCallback);
            }
        }
    }

    /// <summary>
    /// フェイスブックリワードコールバック
    /// </summary>
    /// <param name="json">JSON</param>
    void FaceBookRewardCallback(IDictionary json)
    {
        // コード取得
        long code = (long)json["code"];

        // フェイスブックチェック
        if (code == 1000)
        {
            // 作り直す
            CreateContents();

            // 報酬を受け取りました
            string toastMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("friend_ui_text_07"); 
            // トーストを表示する
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(toastMessage, Global.ToastType.toast_default, 1.0f, 0f);
        }
        else if (code == 2025)
        {
            // Result code 2025 gets its own message box instead of the default error handler.
            string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("facebook_reward_01");

            // This runs only when the player presses OK in the message box and sets the manager's
            // IsCheckDontCreateContents flag.
            UIMessageBoxController.DelegateOk callback = () =>
            {
                // コンテンツ生成を除外する
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            };
            // The view is not rebuilt here, so the buttons keep the state they had before the
            // click.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, callback);
        }
        else
        {
            // デフォルトのエラーハンドラを呼ぶ
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    #endregion
}
