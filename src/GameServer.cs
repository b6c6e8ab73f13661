/*
 * Queues JSON calls to the game server and sends them one at a time from Update. Request and Login
 * append entries, and Update works only on the head. On the first pass it serializes the packet
 * with a lang field, AES-encrypting it when enabled, into a POST form field named data. On later
 * frames it waits for the reply, decodes it and hands it to the entry's callback before removing
 * the entry. A failed transfer parks the head until RetryRequest, and a ServerGMError20001 reply
 * puts the stored login request in front so the failing call is resent after a re-login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameServer : SingletonMonoBehaviour<GameServer> {
	/// <summary>
	/// m_WWW stays null until the entry is sent, and is reset to null to force a resend. A set
	/// m_NotifyError holds the entry at the head until RetryRequest clears it.
	/// </summary>
	private class RequestInfo {
		public WWW m_WWW;
		public string m_Url;
		public IDictionary m_Packet;
		public OnRecvCallBack m_CallBack;
		public bool m_NotifyError;
        public bool m_ShowIndicator;
	}

	public enum ServerEnvironment {
		Test = 0,
		Review,
		Live,
	}

	private string m_loginUrl;
	/// <summary>
	/// Kept after the login entry leaves the queue so ReLogin can resend the same packet.
	/// </summary>
	private RequestInfo m_loginRequestInfo = null;

	[SerializeField] 
	private ServerEnvironment m_connectedServerEnvironment = ServerEnvironment.Review;

	[SerializeField]
	private string m_url = string.Empty;

	/// <summary>
	/// Only index 0 is ever sent, so at most one request is in flight.
	/// </summary>
	private List<RequestInfo> m_requests = new List<RequestInfo>();
	public ServerEnvironment ConnectedServerEnvironment {
		get { return m_connectedServerEnvironment; }
		set { m_connectedServerEnvironment = value; }
	}

	public string Url {
		get { return m_url; }
		set { m_url = value; }
	}

	public delegate void OnRecvCallBack(IDictionary json);
    public delegate void OnRequestEndCallBack();
    public delegate void OnRequestFailCallBack(string error);
    public delegate void OnRequestStartCallBack(bool showIndicator);

	public static OnRequestFailCallBack onRequestWWWFailCallBack;
    public static OnRequestStartCallBack onRequestStartCallBack;
    public static OnRequestEndCallBack onRequestEndCallBack;

	/// <summary>
	/// Queues like Request but also keeps the entry and its subUrl for ReLogin, which throws if
	/// this was never called.
	/// </summary>
	public void Login(string subUrl, IDictionary packet, OnRecvCallBack callBack, bool showIndicator = true)
	{
		RequestInfo requestInfo = new RequestInfo();
		requestInfo.m_Url = subUrl;
		requestInfo.m_Packet = packet;
		requestInfo.m_CallBack = callBack;
        requestInfo.m_ShowIndicator = showIndicator;
	
		m_loginUrl = subUrl;
		m_loginRequestInfo = requestInfo;
		m_requests.Add(requestInfo);
	}

	/// <summary>
	/// Reuses the stored login entry with a cleared WWW so Update serializes and sends it again,
	/// and routes its reply to ReLoginCallBack. The entry that triggered the re-login shifts to
	/// index 1.
	/// </summary>
	private void ReLogin() {
		m_loginRequestInfo.m_Url = m_loginUrl;
		m_loginRequestInfo.m_WWW = null;
		m_loginRequestInfo.m_CallBack = ReLoginCallBack;
		m_requests.Insert(0, m_loginRequestInfo);
	}

	/// <summary>
	/// Called from Update while the re-login is at index 0; Update removes that entry afterwards.
	/// On success the new admit_code goes into every queued packet holding that key, so the failed
	/// entry, whose WWW is already cleared, is rebuilt with it.
	/// </summary>
	private void ReLoginCallBack(IDictionary json) {
		var code = (long)json["code"];

		if(code == (long)ErrorCode.Success) {
			SingletonMonoBehaviour<AppController>.Instance.UIdx = (long)json["uidx"]; 
			SingletonMonoBehaviour<AppController>.Instance.AdmitCode = (string)json["admit_code"]; 

			for(var i = 0; i < m_requests.Count; ++i) {
				if(m_requests[i].m_Packet.Contains("admit_code")) {
					m_requests[i].m_Packet["admit_code"] = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				}
			}
		} else if(m_requests.Count >= 2) {
			// The request that failed sits right behind the re-login; it gets the re-login reply
			// and leaves the queue.
			RequestInfo failed = m_requests[1];
			if(failed != null && failed.m_CallBack != null) {
				failed.m_CallBack(json);
			}
			m_requests.Remove(failed);
		}
	}

	public void Request(string subUrl, IDictionary packet, OnRecvCallBack callBack, bool showIndicator = true)
	{
		RequestInfo requestInfo = new RequestInfo();
		requestInfo.m_Url = subUrl;
		requestInfo.m_Packet = packet;
		requestInfo.m_CallBack = callBack;
        requestInfo.m_ShowIndicator = showIndicator;
		m_requests.Add(requestInfo);
	}

	public void Update()
	{
		if(m_requests.Count >= 1) {
			RequestInfo requestInfo = m_requests[0];
			if(requestInfo != null && !requestInfo.m_NotifyError) {
				if(requestInfo.m_WWW == null) {
					// Resent packets already hold lang, and Add would throw on a duplicate key.
					if(!requestInfo.m_Packet.Contains("lang")) {
						requestInfo.m_Packet.Add("lang", AppSettings.Instance.Language.ToString().ToLower());
					}

					string jsonString = null;
					if(AppSettings.Instance.IsEncrypt) {
						jsonString = AES.Encode(MiniJSON.Json.Serialize(requestInfo.m_Packet), AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
					} else {
						jsonString = MiniJSON.Json.Serialize(requestInfo.m_Packet);
					}
					
					WWWForm wwwForm = new WWWForm();
					wwwForm.AddField("data", jsonString);
					requestInfo.m_WWW = new WWW(m_url + requestInfo.m_Url, wwwForm.data);
					if(AppSettings.Instance.IsDebug) {
						if(AppSettings.Instance.IsEncrypt) {
							Debug.Log("gameserver send:" + requestInfo.m_WWW.url + " " + AES.Decode(jsonString, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey));
						} else {
							Debug.Log("gameserver send:" + requestInfo.m_WWW.url + " " + jsonString);
						}
					}

                    if(onRequestStartCallBack != null) {
                        onRequestStartCallBack(requestInfo.m_ShowIndicator);
                    }
				} else if(requestInfo.m_WWW.isDone) {
                    if(onRequestEndCallBack != null) {
                        onRequestEndCallBack();
                    }

					// With a fail handler registered, the entry is flagged and waits for
					// RetryRequest; it is not removed.
					if(!string.IsNullOrEmpty(requestInfo.m_WWW.error)) {
                        if(AppSettings.Instance.IsDebug) {
                            Debug.Log("www error:" + requestInfo.m_WWW.error);
                        }
                        
                        if(onRequestWWWFailCallBack != null) {
                            onRequestWWWFailCallBack(requestInfo.m_WWW.error);
                            requestInfo.m_NotifyError = true;
                        }
					} else {
						/**	code == ErrorCode.Success 에러가 나도 콜백을 호출 해 줌.
						 * 클라에서 처리를 해야함.
						 */
						if(requestInfo.m_CallBack != null) {
							string jsonString = null;
							if(AppSettings.Instance.IsEncrypt) {
								jsonString = AES.Decode(requestInfo.m_WWW.text, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
							} else {
								jsonString = requestInfo.m_WWW.text;
							}
							
							if(AppSettings.Instance.IsDebug) {
								Debug.Log("gameserver recv:" + jsonString);
							}
							
							IDictionary json = (IDictionary)MiniJSON.Json.Deserialize(jsonString);
							// An unparseable reply is flagged for retry when a fail handler
							// exists; otherwise the entry is dropped without calling back.
							if(json == null) {
								if(onRequestWWWFailCallBack != null) {
									onRequestWWWFailCallBack("invalid response");
									requestInfo.m_NotifyError = true;
								} else {
									m_requests.Remove(requestInfo);
								}
								return;
							}
							
							var relogin = false;
							if(json.Contains("code")) {
								var code = (long)json["code"];

								// The entry is kept and its callback is skipped; it is resent
								// after the re-login reply.
								if(code == (long)ErrorCode.ServerGMError20001) {
									requestInfo.m_WWW = null;
									relogin = true;
									ReLogin();
								}
							}

							if(relogin == false) {
								if(requestInfo != null && requestInfo.m_CallBack != null) {
									requestInfo.m_CallBack(json);
								}
								
								m_requests.Remove(requestInfo);
							}
						} else {
							m_requests.Remove(requestInfo);
						}
					}
				}
			}
		}
	}

	public void DownloadTexture(string url, UITexture targetTexture) {
		StartCoroutine(coDownloadTexture(url, targetTexture));
	}

	private IEnumerator coDownloadTexture(string url, UITexture targetTexture) {
		// Skips an empty URL and the text null in any letter case. On a download error the texture
		// is left as it was.
		if(!string.IsNullOrEmpty(url) && url.ToLower() != "null") {
			var www = new WWW(url);
			yield return www;
		
			if(string.IsNullOrEmpty(www.error)) {
				targetTexture.mainTexture = www.texture;
			}
		}

		yield return null;
	}

	/// <summary>
	/// Clearing WWW makes the next Update rebuild and resend the flagged head.
	/// </summary>
	public void RetryRequest() {
		if(m_requests.Count >= 1) {
			RequestInfo requestInfo = m_requests[0];
			if(requestInfo != null && requestInfo.m_NotifyError) {
				requestInfo.m_NotifyError = false;
				requestInfo.m_WWW = null;
			}
		}
	}

	/// <summary>
	/// Pending and in-flight entries are dropped without callbacks; the stored login entry survives
	/// for ReLogin.
	/// </summary>
	public void ClearAll() {
		m_requests.Clear();
	}
}
