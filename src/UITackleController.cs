/*
 * Assembles a fishing rod model and starts its idle animation. Awake enters Load. Create then
 * textures the rod and instantiates the grip under the rod's "grip_p_dummy". It places the reel on
 * a dummy inside that grip, textures the reel parts, sets both idle clips to loop and enters Idle.
 * Idle_Enter plays the animations that Create assigned, so Create must finish before the Idle
 * state is entered.
 */
using UnityEngine;
using Brateto.StateMachine;

public class UITackleController : StateBehaviour 
{
	public enum States
	{
		Load,
		Idle,
	}

	/// <summary>
	/// Taken from this object in Create.
	/// </summary>
	private Animation m_rodAnimation;
	/// <summary>
	/// Taken from the reel instance in Create, so it exists only if the reel loaded.
	/// </summary>
	private Animation m_reelAnimation;

	void Awake()
	{
		Initialize<States>();
		ChangeState(States.Load);
	}

	private void Idle_Enter()
	{
		m_rodAnimation.Play("idle01");
		m_reelAnimation.Play("idle01");
	}

	public void Create(string rodTextureName, string gripPrefabName, string gripTexutreName, string reelType, string reelPrefabName, string reelBodyTextureName, string reelHandleTextureName)
	{
		m_rodAnimation = this.gameObject.GetComponent<Animation>();

		string strPath = string.Empty;

		// Rod
		SkinnedMeshRenderer	rodSKMesh = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if (rodSKMesh != null)
		{
			strPath = "Rod/Texture/" + rodTextureName;

			// The `as` cast yields null when the loaded asset is not a Texture.
			rodSKMesh.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath) as Texture;
		}

		// Grip
		strPath = "Grip/" + gripPrefabName;
		// Spawned at Vector3.one, but the position is irrelevant because it is reparented and
		// zeroed just below.
		GameObject gripPrefab = Instantiate (SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath), Vector3.one, Quaternion.identity) as GameObject;

		if(gripPrefab != null)
		{
			// Assigning parent keeps the world position, which is why localPosition is reset next.
			gripPrefab.transform.parent = Util.GetGameObjectInChildren(this.gameObject, "grip_p_dummy").transform;
			gripPrefab.transform.localPosition = Vector3.zero;

			MeshRenderer gripMesh = gripPrefab.GetComponentInChildren<MeshRenderer>();

			strPath = "Grip/Texture/" + gripTexutreName;

			gripMesh.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath) as Texture;
		}

		// Reel
		strPath = "Reel/" + reelPrefabName;
		GameObject reelPrefab = Instantiate (SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath), Vector3.one, Quaternion.identity) as GameObject;

		if(reelPrefab != null)
		{
			string reelDummyName = "reel_p_dummy";
			// Only reelType "bait" uses the alternate dummy "reel_p_dummy_r"; every other value
			// uses "reel_p_dummy". The dummy is looked up in the grip instance, so the reel
			// depends on the grip having loaded.
			if(reelType == "bait") 
				reelDummyName = "reel_p_dummy_r";

			Transform tfDummy = Util.GetGameObjectInChildren(gripPrefab, reelDummyName).transform;

			// The dummy's world pose is copied before parenting, and parenting keeps it, so the
			// reel sits exactly on the dummy.
			reelPrefab.transform.position = tfDummy.position;
			reelPrefab.transform.rotation = tfDummy.rotation;
			reelPrefab.transform.parent = tfDummy;

			MeshRenderer reelMesh = Util.GetGameObjectInChildren(reelPrefab, "Brake").GetComponent<MeshRenderer>();

			// 브레이크 Texture
			strPath = "Reel/Texture/" + reelBodyTextureName;
			reelMesh.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath) as Texture;

			// 로터 Texture
			reelMesh = Util.GetGameObjectInChildren(reelPrefab, "Round").GetComponent<MeshRenderer>();
			reelMesh.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath) as Texture;

			// 핸들 Texture
			strPath = "Reel/Texture/" + reelHandleTextureName;
			reelMesh = Util.GetGameObjectInChildren(reelPrefab, "Handle").GetComponent<MeshRenderer>();
			reelMesh.material.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.Load(strPath) as Texture;

			// reel anim
			m_reelAnimation = reelPrefab.GetComponent<Animation>();
		}

		// Loop modes must be set before ChangeState, because Idle_Enter plays these clips at once.
		// m_reelAnimation is assigned only inside the reel branch above.
		m_rodAnimation["idle01"].wrapMode = WrapMode.Loop;
		m_reelAnimation["idle01"].wrapMode = WrapMode.Loop;

		ChangeState(States.Idle);
	}
}
