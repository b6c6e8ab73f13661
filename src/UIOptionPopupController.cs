using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// <ko>
/// UI옵션팝업.
/// </ko>
/// <eo>
/// UI option
/// </eo>
/// <jp>
/// UIオプションポップアップ.
/// </jp>
/// <cn>
/// UI选项
/// </cn>
/// <tw>
/// UI選項
/// </tw>
/// </summary>
public class UIOptionPopupController : ViewController 
{
	/// <summary>
	/// <ko>
	/// UI옵션제목.
	/// </ko>
	/// <eo>
	/// UI option title
	/// </eo>
	/// <jp>
	/// UIオプションタイトル.
	/// </jp>
	/// <cn>
	/// UI选项主题
	/// </cn>
	/// <tw>
	/// UI選項主題
	/// </tw>
	/// </summary>
	public UILabel m_uiTitle;

	/// <summary>
	/// <ko>
	/// UIBGM.
	/// </ko>
	/// <eo>
	/// UI BGM
	/// </eo>
	/// <jp>
	/// UI背景音楽.
	/// </jp>
	/// <cn>
	/// UIBGM
	/// </cn>
	/// <tw>
	/// UIBGM
	/// </tw>
	/// </summary>
	public UILabel m_uiBgm;

	/// <summary>
	/// <ko>
	/// UI사운드 이펙션.
	/// </ko>
	/// <eo>
	/// UI option
	/// </eo>
	/// <jp>
	/// UIオプション.
	/// </jp>
	/// <cn>
	/// UI选项
	/// </cn>
	/// <tw>
	/// UI選項
	/// </tw>
	/// </summary>
	public UILabel m_uiSoundEffect;

	/// <summary>
	/// <ko>
	/// UI진동.
	/// </ko>
	/// <eo>
	/// UI option vibration
	/// </eo>
	/// <jp>
	/// UIオプションバイブレイション.
	/// </jp>
	/// <cn>
	/// UI震动
	/// </cn>
	/// <tw>
	/// UI震動
	/// </tw>
	/// </summary>
	public UILabel m_uiVibrate;

	/// <summary>
	/// <ko>
	/// UI알람.
	/// </ko>
	/// <eo>
	/// UI option
	/// </eo>
	/// <jp>
	/// UIオプション.
	/// </jp>
	/// <cn>
	/// UI选项
	/// </cn>
	/// <tw>
	/// UI選項
	/// </tw>
	/// </summary>
	public UILabel m_uiAlram;

	/// <summary>
	/// <ko>
	/// UI쿠폰.
	/// </ko>
	/// <eo>
	/// UI option
	/// </eo>
	/// <jp>
	/// UIオプション const(クーポン）.
	/// </jp>
	/// <cn>
	/// UI选项
	/// </cn>
	/// <tw>
	/// UI選項
	/// </tw>
	/// </summary>
	public UILabel m_uiCoupon;

	/// <summary>
	/// <ko>
	/// UI약관.
	/// </ko>
	/// <eo>
	/// UI option
	/// </eo>
	/// <jp>
	/// UIオプション.
	/// </jp>
	/// <cn>
	/// UI选项
	/// </cn>
	/// <tw>
	/// UI選項
	/// </tw>
	/// </summary>
	public UILabel m_uiTerm;

	/// <summary>
	/// <ko>
	/// 안드로이드 버튼 루트.
	/// </ko>
	/// <eo>
	/// Android button
	/// </eo>
	/// <jp>
	/// Androidボタン.
	/// </jp>
	/// <cn>
	/// 安卓按钮
	/// </cn>
	/// <tw>
	/// 安卓按鈕
	/// </tw>
	/// </summary>
	public GameObject m_rootAndroidButton;

	/// <summary>
	/// <ko>
	/// IOS버튼 루트.
	/// </ko>
	/// <eo>
	/// IOS button
	/// </eo>
	/// <jp>
	/// IOSボタン.
	/// </jp>
	/// <cn>
	/// IOS按钮
	/// </cn>
	/// <tw>
	/// IOS按鈕
	/// </tw>
	/// </summary>
	public GameObject m_rootIosButton;

	/// <summary>
	/// <ko>
	/// 안드로이드 문의.
	/// </ko>
	/// <eo>
	/// Android
	/// </eo>
	/// <jp>
	/// Android.
	/// </jp>
	/// <cn>
	/// 安卓
	/// </cn>
	/// <tw>
	/// 安卓
	/// </tw>
	/// </summary>
	public UILabel m_uiInquiryAndroid;

	/// <summary>
	/// <ko>
	/// IOS 문의.
	/// </ko>
	/// <eo>
	/// IOS inquiry
	/// </eo>
	/// <jp>
	/// IOS.
	/// </jp>
	/// <cn>
	/// IOS
	/// </cn>
	/// <tw>
	/// IOS
	/// </tw>
	/// </summary>
	public UILabel m_uiInquiryIos;

	/// <summary>
	/// <ko>
	/// UI버젼정보.
	/// </ko>
	/// <eo>
	/// UI version info
	/// </eo>
	/// <jp>
	/// UIバージョン情報.
	/// </jp>
	/// <cn>
	/// UI版本信息
	/// </cn>
	/// <tw>
	/// UI版本資訊
	/// </tw>
	/// </summary>
	public UILabel m_uiVersionInfo;

	/// <summary>
	/// <ko>
	/// UI닫기.
	/// </ko>
	/// <eo>
	/// UI close
	/// </eo>
	/// <jp>
	/// UI閉める.
	/// </jp>
	/// <cn>
	/// UI关闭
	/// </cn>
	/// <tw>
	/// UI關閉
	/// </tw>
	/// </summary>
	public UILabel m_uiClose;

	/// <summary>
	/// <ko>
	/// 단어_켬(온/온).
	/// </ko>
	/// <eo>
	/// On
	/// </eo>
	/// <jp>
	/// オン.
	/// </jp>
	/// <cn>
	/// 开
	/// </cn>
	/// <tw>
	/// 開
	/// </tw>
	/// </summary>
	public List<UILabel> m_onLabelList;

	/// <summary>
	/// <ko>
	/// 단어_끔(오프).
	/// </ko>
	/// <eo>
	/// Off
	/// </eo>
	/// <jp>
	/// オフ.
	/// </jp>
	/// <cn>
	/// 关
	/// </cn>
	/// <tw>
	/// 關
	/// </tw>
	/// </summary>
	public List<UILabel> m_offLabelList;

	/// <summary>
	/// <ko>
	/// BGM_온버튼.
	/// </ko>
	/// <eo>
	/// BGM On button
	/// </eo>
	/// <jp>
	/// BGMオンボタン.
	/// </jp>
	/// <cn>
	/// BGM开按钮
	/// </cn>
	/// <tw>
	/// BGM開按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiBgmOn;

	/// <summary>
	/// <ko>
	/// BGM_온버튼_글씨.
	/// </ko>
	/// <eo>
	/// BGM On button title
	/// </eo>
	/// <jp>
	/// BGMオンボタン.
	/// </jp>
	/// <cn>
	/// BGM开按钮
	/// </cn>
	/// <tw>
	/// BGM開按鈕
	/// </tw>
	/// </summary>
	public UILabel m_uiBgmOnLabel;

	/// <summary>
	/// <ko>
	/// BGM_오프버튼.
	/// </ko>
	/// <eo>
	/// BGM Off button
	/// </eo>
	/// <jp>
	/// BGMオフボタン.
	/// </jp>
	/// <cn>
	/// BGM关按钮
	/// </cn>
	/// <tw>
	/// BGM關按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiBgmOff;

	/// <summary>
	/// <ko>
	/// BGM_오프버튼_글씨.
	/// </ko>
	/// <eo>
	/// BGM Off button title
	/// </eo>
	/// <jp>
	/// BGMオフボタンタイトル.
	/// </jp>
	/// <cn>
	/// BGM关按钮题目
	/// </cn>
	/// <tw>
	/// BGM關按鈕題目
	/// </tw>
	/// </summary>
	public UILabel m_uiBgmOffLabel;

	/// <summary>
	/// <ko>
	/// 사운드이펙트_온버튼.
	/// </ko>
	/// <eo>
	/// Sound effect On button
	/// </eo>
	/// <jp>
	/// 環境音オンボタン.
	/// </jp>
	/// <cn>
	/// 音效太开按钮
	/// </cn>
	/// <tw>
	/// 音效太開按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiSoundEffectOn;

	/// <summary>
	/// <ko>
	/// 사운드이펙트_온버튼_글씨.
	/// </ko>
	/// <eo>
	/// Sound effect On button title
	/// </eo>
	/// <jp>
	/// エフェクト音オンボタン.
	/// </jp>
	/// <cn>
	/// 音效太开按钮题目
	/// </cn>
	/// <tw>
	/// 音效太開按鈕題目
	/// </tw>
	/// </summary>
	public UILabel m_uiSoundEffectOnLabel;

	/// <summary>
	/// <ko>
	/// 사운드이펙트_오프버튼.
	/// </ko>
	/// <eo>
	/// Sound effect Off button
	/// </eo>
	/// <jp>
	/// 環境音オフボタン.
	/// </jp>
	/// <cn>
	/// 音效太关按钮
	/// </cn>
	/// <tw>
	/// 音效太關按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiSoundEffectOff;

	/// <summary>
	/// <ko>
	/// 사운드이펙트_오프버튼_글씨.
	/// </ko>
	/// <eo>
	/// Sound effect Off button title
	/// </eo>
	/// <jp>
	/// エフェクト音オフボタンテキスト.
	/// </jp>
	/// <cn>
	/// 音效太关按钮题目
	/// </cn>
	/// <tw>
	/// 音效太關按鈕題目
	/// </tw>
	/// </summary>
	public UILabel m_uiSoundEffectOffLabel;
	
	/// <summary>
	/// <ko>
	/// 진동_버튼.
	/// </ko>
	/// <eo>
	/// Vibrate button
	/// </eo>
	/// <jp>
	/// バイブレーションボタン.
	/// </jp>
	/// <cn>
	/// 震动按钮
	/// </cn>
	/// <tw>
	/// 震動按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiVibrateOn;

	/// <summary>
	/// <ko>
	/// 진동_버튼.
	/// </ko>
	/// <eo>
	/// Vibrate button
	/// </eo>
	/// <jp>
	/// オンボタン.
	/// </jp>
	/// <cn>
	/// 震动按钮
	/// </cn>
	/// <tw>
	/// 震動按鈕
	/// </tw>
	/// </summary>
	public UILabel m_uiVibrateOnLabel;

	/// <summary>
	/// <ko>
	/// 진동_버튼.
	/// </ko>
	/// <eo>
	/// Vibrate button
	/// </eo>
	/// <jp>
	/// オフボタン.
	/// </jp>
	/// <cn>
	/// 震动按钮
	/// </cn>
	/// <tw>
	/// 震動按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiVibrateOff;

	/// <summary>
	/// <ko>
	/// 진동_버튼.
	/// </ko>
	/// <eo>
	/// Vibrate button
	/// </eo>
	/// <jp>
	/// オフボタン.
	/// </jp>
	/// <cn>
	/// 震动按钮
	/// </cn>
	/// <tw>
	/// 震動按鈕
	/// </tw>
	/// </summary>
	public UILabel m_uiVibrateOffLabel;
	
	/// <summary>
	/// <ko>
	/// 알람_버튼.
	/// </ko>
	/// <eo>
	/// Alram button
	/// </eo>
	/// <jp>
	/// オンボタン.
	/// </jp>
	/// <cn>
	/// 闹钟按钮
	/// </cn>
	/// <tw>
	/// 鬧鐘按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiAlramOn;

	/// <summary>
	/// <ko>
	/// 알람_버튼.
	/// </ko>
	/// <eo>
	/// Alram button
	/// </eo>
	/// <jp>
	/// オンボタンテキスト.
	/// </jp>
	/// <cn>
	/// 闹钟按钮
	/// </cn>
	/// <tw>
	/// 鬧鐘按鈕
	/// </tw>
	/// </summary>
	public UILabel m_uiAlramOnLabel;

	/// <summary>
	/// <ko>
	/// 알람_버튼.
	/// </ko>
	/// <eo>
	/// Alram button
	/// </eo>
	/// <jp>
	/// オフボタン.
	/// </jp>
	/// <cn>
	/// 闹钟按钮
	/// </cn>
	/// <tw>
	/// 鬧鐘按鈕
	/// </tw>
	/// </summary>
	public UIButton m_uiAlramOff;

	/// <summary>
	/// <ko>
	/// 알람_버튼.
	/// </ko>
	/// <eo>
	/// alram button
	/// </eo>
	/// <jp>
	/// オフボタンテキスト.
	/// </jp>
	/// <cn>
	/// 闹钟按钮
	/// </cn>
	/// <tw>
	/// 鬧鐘按鈕
	/// </tw>
	/// </summary>
	public UILabel m_uiAlramOffLabel;

	/// <summary>
	/// <ko>
	/// 쿠폰블락_오브젝트.
	/// </ko>
	/// <eo>
	/// Coupon block object
	/// </eo>
	/// <jp>
	/// クーポンブロックオブジェクト.
	/// </jp>
	/// <cn>
	/// 优惠券块对象
	/// </cn>
	/// <tw>
	/// 優惠券塊對象
	/// </tw>
	/// </summary>
	public GameObject m_couponBlock;

	/// <summary>
	/// <ko>
	/// 알람_루트_오브젝트.
	/// </ko>
	/// <eo>
	/// Root alarm object
	/// </eo>
	/// <jp>
	/// アラームルートオブジェクト.
	/// </jp>
	/// <cn>
	/// 闹钟根对象
	/// </cn>
	/// <tw>
	/// 鬧鐘根對象
	/// </tw>
	/// </summary>
	public GameObject m_rootAlram;

	/// <summary>
	/// <ko>
	/// 공통_설정_켬_글씨.
	/// </ko>
	/// <eo>
	/// Common setting on
	/// </eo>
	/// <jp>
	/// オン文字列.
	/// </jp>
	/// <cn>
	/// 开
	/// </cn>
	/// <tw>
	/// 開
	/// </tw>
	/// </summary>
	private string m_commonSettingOn = "ON";

	/// <summary>
	/// <ko>
	/// 공통_설정_끔_글씨.
	/// </ko>
	/// <eo>
	/// Common setting off
	/// </eo>
	/// <jp>
	/// オフ文字列.
	/// </jp>
	/// <cn>
	/// 关
	/// </cn>
	/// <tw>
	/// 關
	/// </tw>
	/// </summary>
	private string m_commonSettingOff = "OFF";

	/// <summary>
	/// <ko>
	/// 컨텐츠를 생성할지 확인하는 플래그.
	/// </ko>
	/// <eo>
	/// Whether to create contents
	/// </eo>
	/// </summary>
	private bool m_isCheckCreateContents = true;

	/// <summary>
	/// <ko>
	/// 처음
	/// </ko>
	/// <eo>
	/// First
	/// </eo>
	/// </summary>
	void Start()
	{
		// The Android root is always shown and the iOS root always hidden here, on every platform.
		m_rootAlram.SetActive(true);
		m_rootAndroidButton.SetActive(true);
		m_rootIosButton.SetActive(false);

		m_uiInquiryAndroid.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_07");
		
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_01");
		m_uiBgm.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_02");
		m_uiSoundEffect.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_09");
		m_uiVibrate.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_03");
		m_uiAlram.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_04");
		m_uiCoupon.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_05");
		m_uiTerm.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_06");
		m_uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
		AppSettings.GameServerVersion versionInfo = AppSettings.Instance.CurrentBuild.GetServerVersion();
		// The server version comes from the current build settings and is appended after a space.
		m_uiVersionInfo.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("setting_text_08") + " " +  versionInfo.m_version;
		
		// These replace the "ON" and "OFF" defaults. The defaults only show if SetOnOffLabel runs
		// before Start.
		m_commonSettingOn = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_setting_on");
		m_commonSettingOff = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_setting_off");
	}

	/// <summary>
	/// <ko>
	/// 옵션 컨텐츠 생성.
	/// </ko>
	/// <eo>
	/// Option Content
	/// </eo>
	/// <jp>
	/// 内容オプション.
	/// </jp>
	/// <cn>
	/// 选项卡内容
	/// </cn>
	/// <tw>
	/// 選項卡內容
	/// </tw>
	/// </summary>
	public override void CreateContents() 
	{
		// The coupon block is hidden on every CreateContents, including the skipped ones below.
		m_couponBlock.SetActive(false);
		
		// One-shot skip. When the flag is false, the refresh is skipped once and the flag is
		// reset.
		if (m_isCheckCreateContents == false) {
			m_isCheckCreateContents = true;
			return;
		}
		
		// Button states are read from the managers here. The click handlers below also refresh
		// the buttons after changing the settings.
		SetOnOffSountButton();
		SetOnOffConficButton();
		SetOnOffLabel();
	}

	/// <summary>
	/// <ko>
	/// 옵션 컨텐츠 삭제.
	/// </ko>
	/// <eo>
	/// Option contents delete
	/// </eo>
	/// <jp>
	/// 内容オプションの削除.
	/// </jp>
	/// <cn>
	/// 选项卡内容
	/// </cn>
	/// <tw>
	/// 選項卡內容
	/// </tw>
	/// </summary>
	public override void DestroyContents()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
	}

	/// <summary>
	/// <ko>
	/// 옵션 닫기.
	/// </ko>
	/// <eo>
	/// Option close
	/// </eo>
	/// <jp>
	/// 閉じるオプション.
	/// </jp>
	/// <cn>
	/// 选项关闭
	/// </cn>
	/// <tw>
	/// 選項關閉
	/// </tw>
	/// </summary>
	public void OnOptionPopupCloseClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	/// <summary>
	/// <ko>
	/// 사운드 셋팅메서드.
	/// </ko>
	/// <eo>
	/// Setting Method
	/// </eo>
	/// <jp>
	/// 設定方式.
	/// </jp>
	/// <cn>
	/// 方法设置
	/// </cn>
	/// <tw>
	/// 方法設置
	/// </tw>
	/// </summary>
	public void SetOnOffSountButton()
	{
		bool bgm = SingletonMonoBehaviour<SoundManager>.Instance.EnableBGM;
		bool soundEffect = SingletonMonoBehaviour<SoundManager>.Instance.EnableEffect;
		
		// The button for the current state is disabled, so only the opposite choice can be
		// clicked. The active side's label is yellow and the other is gray.
		m_uiBgmOn.isEnabled = !bgm;
		m_uiBgmOff.isEnabled = bgm;
		m_uiSoundEffectOn.isEnabled = !soundEffect;
		m_uiSoundEffectOff.isEnabled = soundEffect;
		
		if (bgm) {
			m_uiBgmOnLabel.color = Color.yellow;
			m_uiBgmOffLabel.color = Color.gray;
		} else {
			m_uiBgmOnLabel.color = Color.gray;
			m_uiBgmOffLabel.color = Color.yellow;
		}
		
		if (soundEffect) {
			m_uiSoundEffectOnLabel.color = Color.yellow;
			m_uiSoundEffectOffLabel.color = Color.gray;
		} else {
			m_uiSoundEffectOnLabel.color = Color.gray;
			m_uiSoundEffectOffLabel.color = Color.yellow;
		}
	}

	/// <summary>
	/// <ko>
	/// 설정 셋팅메서드.
	/// </ko>
	/// <eo>
	/// Setting Method
	/// </eo>
	/// <jp>
	/// 設定方式.
	/// </jp>
	/// <cn>
	/// 方法设置
	/// </cn>
	/// <tw>
	/// 方法設置
	/// </tw>
	/// </summary>
	public void SetOnOffConficButton()
	{
		bool vibrate = SingletonMonoBehaviour<ConfigManager>.Instance.EnableVibrateEffect;
		bool alram = SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram;
		
		// Same pattern as the sound buttons, driven by ConfigManager instead of SoundManager.
		m_uiVibrateOn.isEnabled = !vibrate;
		m_uiVibrateOff.isEnabled = vibrate;
		m_uiAlramOn.isEnabled = !alram;
		m_uiAlramOff.isEnabled = alram;
		
		if (vibrate) {
			m_uiVibrateOnLabel.color = Color.yellow;
			m_uiVibrateOffLabel.color = Color.gray;
		} else {
			m_uiVibrateOnLabel.color = Color.gray;
			m_uiVibrateOffLabel.color = Color.yellow;
		}
		
		if (alram) {
			m_uiAlramOnLabel.color = Color.yellow;
			m_uiAlramOffLabel.color = Color.gray;
		} else {
			m_uiAlramOnLabel.color = Color.gray;
			m_uiAlramOffLabel.color = Color.yellow;
		}
	}

	/// <summary>
	/// <ko>
	/// 셋팅메서드_리스트_언어.
	/// </ko>
	/// <eo>
	/// Setting Method list
	/// </eo>
	/// <jp>
	/// 設定方法のリスト.
	/// </jp>
	/// <cn>
	/// 方法设置列表
	/// </cn>
	/// <tw>
	/// 方法設置列表
	/// </tw>
	/// </summary>
	private void SetOnOffLabel()
	{
		// Every label in each list gets the same localized word. Empty lists are allowed.
		int onMax = m_onLabelList.Count;
		int offMax = m_offLabelList.Count;
		
		for (int i = 0; i < onMax; i ++) {
			m_onLabelList[i].text = m_commonSettingOn;
		}
		
		for (int j = 0; j < offMax; j ++) {
			m_offLabelList[j].text = m_commonSettingOff;
		}
	}

	/// <summary>
	/// <ko>
	/// 어플리케이션이 일시정지 할때.
	/// </ko>
	/// <eo>
	/// Application Paused
	/// </eo>
	/// <jp>
	/// アプリケーションが一時停止したとき.
	/// </jp>
	/// <cn>
	/// 当应用程序暂停
	/// </cn>
	/// <tw>
	/// 當應用程式暫停
	/// </tw>
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		// The coupon block is shown while the app is paused and hidden on resume.
		if (pauseStatus) {
			m_couponBlock.SetActive(true);
		} else {
			m_couponBlock.SetActive(false);
		}
	}

	/// <summary>
	/// <ko>
	/// 사운드 BGM_온_버튼이 클릭했을 때.
	/// </ko>
	/// <eo>
	/// If you click the Sound on button
	/// </eo>
	/// <jp>
	/// Soundオンボタンをクリックすると.
	/// </jp>
	/// <cn>
	/// 如果你点击Sound按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊Sound按鈕
	/// </tw>
	/// </summary>
	public void OnBgmOnClick()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.EnableBGM = true;
		SetOnOffSountButton();
	}

	/// <summary>
	/// <ko>
	/// 사운드 BGM_오프_버튼이 클릭했을 때.
	/// </ko>
	/// <eo>
	/// If you click the Sound off button
	/// </eo>
	/// <jp>
	/// Soundオフボタンをクリックすると.
	/// </jp>
	/// <cn>
	/// 如果你点击Sound按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊Sound按鈕
	/// </tw>
	/// </summary>
	public void OnBgmOffClick()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.EnableBGM = false;
		SetOnOffSountButton();
	}

	/// <summary>
	/// <ko>
	/// 이펙트 음악_온_버튼이 클릭했을 때.
	/// </ko>
	/// <eo>
	/// If you click the effect sound on button
	/// </eo>
	/// <jp>
	/// エフェクトオンサウンドボタンをクリックすると.
	/// </jp>
	/// <cn>
	/// 如果你点击效果声音按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊效果聲音按鈕
	/// </tw>
	/// </summary>
	public void OnSoundEffectOnClick()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.EnableEffect = true;
		SetOnOffSountButton();
	}

	/// <summary>
	/// <ko>
	/// 이펙트 음악_오프_버튼이 클릭했을 때.
	/// </ko>
	/// <eo>
	/// If you click the effect sound off button
	/// </eo>
	/// <jp>
	/// エフェクトオフサウンドボタンをクリックすると.
	/// </jp>
	/// <cn>
	/// 如果你点击效果声音按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊效果聲音按鈕
	/// </tw>
	/// </summary>
	public void OnSoundEffectOffClick()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.EnableEffect = false;
		SetOnOffSountButton();
	}

	/// <summary>
	/// <ko>
	/// 진동_ON_버튼을 클릭했을때.
	/// </ko>
	/// <eo>
	/// If you click the vibrate on button
	/// </eo>
	/// <jp>
	/// バイブレーションオンボタンをクリックすると.
	/// </jp>
	/// <cn>
	/// 如果你点击震动按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊震動按鈕
	/// </tw>
	/// </summary>
	public void OnVibrateOnClick()
	{
		SingletonMonoBehaviour<ConfigManager>.Instance.EnableVibrateEffect = true;
		SetOnOffConficButton();
	}

	/// <summary>
	/// <ko>
	/// 진동_OFF_버튼을 클릭했을때.
	/// </ko>
	/// <eo>
	/// If you click the vibrate off button
	/// </eo>
	/// <jp>
	/// バイブレーションオフボタンをクリックすると.
	/// </jp>
	/// <cn>
	/// 如果你点击震动按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊震動按鈕
	/// </tw>
	/// </summary>
	public void OnVibrateOffClick()
	{
		SingletonMonoBehaviour<ConfigManager>.Instance.EnableVibrateEffect = false;
		SetOnOffConficButton();
	}

	/// <summary>
	/// <ko>
	/// 알람_ON_버튼을 클릭했을때.
	/// </ko>
	/// <eo>
	/// If you click the alram on button
	/// </eo>
	/// <jp>
	/// アラームONボタンを押しました.
	/// </jp>
	/// <cn>
	/// 如果你点击闹钟按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊鬧鐘按鈕
	/// </tw>
	/// </summary>
	public void OnAlramOnClick()
	{
		SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram = true;
		SetOnOffConficButton();
		// The stored value is read back and passed on, so the push setting given to the SDK
		// matches the config.
		SingletonMonoBehaviour<IgaWorksManager>.Instance.SetIgaworksPush(SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram);
	}

	/// <summary>
	/// <ko>
	/// 알람_OFF_버튼을 클릭했을때.
	/// </ko>
	/// <eo>
	/// If you click the alram off button
	/// </eo>
	/// <jp>
	/// アラームOFFボタンを押しました.
	/// </jp>
	/// <cn>
	/// 如果你点击闹钟按钮
	/// </cn>
	/// <tw>
	/// 如果你點擊鬧鐘按鈕
	/// </tw>
	/// </summary>
	public void OnAlramOffClick()
	{
		SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram = false;
		SetOnOffConficButton();
		SingletonMonoBehaviour<IgaWorksManager>.Instance.SetIgaworksPush(SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram);
	}

	/// <summary>
	/// <ko>
	/// 이그아후 쿠폰버튼을 클릭하였을때.
	/// </ko>
	/// <eo>
	/// IgaWorks
	/// </eo>
	/// <jp>
	/// IgaWorksクーポン.
	/// </jp>
	/// <cn>
	/// IgaWorksCoupon
	/// </cn>
	/// <tw>
	/// IgaWorksCoupon
	/// </tw>
	/// </summary>
	public void OnIgaWorksCouponClick()
	{
		// Callbacks are reassigned on every click, replacing any handlers set earlier on the
		// manager.
		SingletonMonoBehaviour<IgaWorksManager>.Instance.m_sendCouponSucceed = CouponSucceedCallBack;
		SingletonMonoBehaviour<IgaWorksManager>.Instance.m_sendCouponFail = CouponFailCallBack;
		SingletonMonoBehaviour<IgaWorksManager>.Instance.CheckCoupon(string.Empty);
	}

	/// <summary>
	/// <ko>
	/// 쿠폰 실패,
	/// </ko>
	/// <eo>
	/// Coupon fail
	/// </eo>
	/// <jp>
	/// クーポン失敗.
	/// </jp>
	/// <cn>
	/// 优惠券失败
	/// </cn>
	/// <tw>
	/// 優惠券失敗
	/// </tw>
	/// </summary>
	private void CouponFailCallBack(string msg)
	{
		// The incoming message is discarded, and a fixed localized string is shown instead.
		msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("coupon_error_01");
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(msg, Global.ToastType.toast_default, 1f, 0.0f, null);
	}

	/// <summary>
	/// <ko>
	/// 쿠폰 성공,
	/// </ko>
	/// <eo>
	/// Coupon successfull
	/// </eo>
	/// <jp>
	/// クーポン成功.
	/// </jp>
	/// <cn>
	/// 优惠券成功
	/// </cn>
	/// <tw>
	/// 優惠券成功
	/// </tw>
	/// </summary>
	private void CouponSucceedCallBack(string msg)
	{
		// The incoming message is discarded, and a fixed localized string is shown instead.
		msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("coupon_use_01");
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(msg, Global.ToastType.toast_default, 1f, 0.0f, null);
	}

	/// <summary>
	/// <ko>
	/// 약관을 클릭한경우.
	/// </ko>
	/// <eo>
	/// Term and Privacy
	/// </eo>
	/// <jp>
	/// 利用規約とプライバシー.
	/// </jp>
	/// <cn>
	/// 条款与私隐
	/// </cn>
	/// <tw>
	/// 條款與私隱
	/// </tw>
	/// </summary>
	public void OnTermPrivacyClick()
	{
		string serviceTerm = string.Empty;
		
		// The language name is lowercased so it can match the SupportLanguage names. Only kr
		// builds the page from the game server URL. Every other language, known or not, gets the
		// same fixed page.
		string currentLanguageName = AppSettings.Instance.Language.ToString().ToLower();;
		
		if (currentLanguageName == SupportLanguage.kr.ToString()) {
			
			string serverListData = SingletonMonoBehaviour<GameServer>.Instance.Url;
			serviceTerm = serverListData + "/privacy/kr";
		} else if(currentLanguageName == SupportLanguage.en.ToString()) {
			serviceTerm = "https://terms.example/privacy";
		} else if(currentLanguageName == SupportLanguage.jp.ToString()) {
			serviceTerm = "https://terms.example/privacy";
		} else if(currentLanguageName == SupportLanguage.cn.ToString()) {
			serviceTerm = "https://terms.example/privacy";
		} else if(currentLanguageName == SupportLanguage.tw.ToString()) {
			serviceTerm = "https://terms.example/privacy";
		} else {
			serviceTerm = "https://terms.example/privacy";
		}

		// This hands the URL to the platform, which opens it outside the game.
		Application.OpenURL(serviceTerm);
	}

	/// <summary>
	/// <ko>
	/// 문의 페이지에서 이메일로 넘어가는 함수.
	/// </ko>
	/// <eo>
	/// Email button
	/// </eo>
	/// <jp>
	/// Email作成画面に移動する関数.
	/// </jp>
	/// <cn>
	/// EmailOpenet
	/// </cn>
	/// <tw>
	/// EmailOpenet
	/// </tw>
	/// </summary>
	public void OnInquiryClick()
	{
		// This opens the device mail client with the support address filled in.
		Application.OpenURL("mailto:support@studio.example");
	}
}
