using UnityEngine;

/// <summary>
/// Store entry data attached to a UI object. A value of -1 means no store is assigned.
/// </summary>
public class StoreShopData : MonoBehaviour {
	
	//Type (리소스/코스추)별 진열장소
	public long m_storeIdx = -1;
}
