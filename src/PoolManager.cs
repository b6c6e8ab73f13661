/*
 * Keeps named pools of reusable GameObject copies and a named registry of AudioClips on a
 * singleton. A pool is registered once with SetGameObjectPool, which instantiates inactive copies
 * under the manager's transform. SpawnGameObject then hands out an inactive copy, growing the pool
 * when none is free, and places and activates it. DespwanGameObject only deactivates a copy so it
 * can be reused. Every lookup is a linear scan by unique name that uses the first match, and
 * UnloadAllGameObjects destroys all pooled copies and forgets every GameObject pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : SingletonMonoBehaviour<PoolManager>
{
    #region 변수들(프로퍼티 추가)

    #region GameObjectPool
    [System.Serializable]
    public class GameObjectPool
    {
        /// <summary>
        /// 원본 객체
        /// </summary>
        private GameObject m_original;

        /// <summary>
        /// 프로젝트에서 사용할 중복되지 않는 이름
        /// </summary>
        [SerializeField]
        private string m_uniqueName;

        /// <summary>
        /// 실제 Instantiate한
        /// </summary>
        [SerializeField]
        private List<GameObject> m_gameObjects = new List<GameObject>();

        /// <summary>
        /// Creates max inactive copies parented under the PoolManager singleton, so Instance must
        /// already exist; max 0 creates none, and the pool then grows on its first Spawn.
        /// </summary>
        public GameObjectPool(string uniqueName, GameObject original, int max)
        {
            // 이름지정.
            m_uniqueName = uniqueName;

            // 원본 지정
            m_original = original;

            // 원본 카피 
            for (int i = 0; i < max; i++)
            {
                GameObject go = GameObject.Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.parent = SingletonMonoBehaviour<PoolManager>.Instance.transform;

                // 초기 설정
                go.SetActive(false);

                // 2개 Pool에 보관.
                m_gameObjects.Add(go);
            }
        }

        /// <summary>
        /// Destroys every copy still alive and empties the list; the null check skips copies
        /// already destroyed elsewhere, which Unity compares equal to null.
        /// </summary>
        public void UnLoad()
        {
            // 원본 삭제 처리
            m_original = null;

            // 관리하는 모든 객체의 파괴처리.
            for (int i = 0; i < m_gameObjects.Count; i++)
            {
                if (m_gameObjects[i] != null)
                {
                    GameObject.DestroyImmediate(m_gameObjects[i]);
                }
            }
            // 리스트게임 객체 리스트 비운다.
            m_gameObjects.Clear();
        }

        /// <summary>
        /// 스폰을 하게 되면 활성화시킨다.
        /// </summary>
        public GameObject Spawn()
        {
            // 비활성화 된 객체자원 찾기.
            for (int i = 0; i < m_gameObjects.Count; i++)
            {
                // Returns the first inactive copy without activating it, so the caller must
                // activate it; otherwise the next Spawn returns the same object again.
                if (!m_gameObjects[i].activeSelf)
                {
                    return m_gameObjects[i];
                }
            }

            // 원본 카피
            GameObject go = (GameObject)GameObject.Instantiate(m_original, Vector3.zero, Quaternion.identity);
            go.transform.parent = SingletonMonoBehaviour<PoolManager>.Instance.transform;

            // 초기 설정
            go.SetActive(false);

            // 2개 Pool에 보관.
            m_gameObjects.Add(go);

            // With no free copy the pool grows by one, so a pool created with max 1 whose only
            // copy is active holds two entries after the next spawn.
            return go;
        }
        /// <summary>
        /// 스폰을 해제시에는 비활성화만 시킨다.
        /// </summary>
        public void DeSpawn(GameObject go)
        {
            // Pool에서 넘겨받은 객체가 활성화 상태면 비활성화 시킨다.
            for (int i = 0; i < m_gameObjects.Count; i++)
            {
                // Only an active copy that belongs to this pool is deactivated; any other object
                // passed in is ignored and keeps its state.
                if (m_gameObjects[i] == go && m_gameObjects[i].activeSelf)
                {
                    m_gameObjects[i].SetActive(false);
                }
            }
        }

        public string UniqueName()
        {
            return m_uniqueName;
        }
    }
    #endregion

    #region AudioClipPool
    [System.Serializable]
    public class AudioClipPool
    {
        private string m_uniqueName;

        private AudioClip m_auidoClip;

        public AudioClipPool(string uniqueName, AudioClip audioClip)
        {
            m_uniqueName = uniqueName;
            m_auidoClip = audioClip;
        }

        /// <summary>
        /// Releases the clip's loaded sample data, then drops the reference, so Get returns null
        /// afterwards.
        /// </summary>
        public void UnLoad()
        {
            m_auidoClip.UnloadAudioData();
            m_auidoClip = null;
        }

        public AudioClip Get()
        {
            return m_auidoClip;
        }

        public string UniqueName()
        {
            return m_uniqueName;
        }
    }
    #endregion

    /// <summary>
    /// (등록해두고 재생)
    /// </summary>
    [SerializeField]
    private List<AudioClipPool> m_audioClipPools = new List<AudioClipPool>();

    [SerializeField]
    private List<GameObjectPool> m_gameObjectPools = new List<GameObjectPool>();
    #endregion

    /// <summary>
    /// Appends without checking for an existing name; GetAudioClip returns the first match, so a
    /// later clip registered under the same name is never returned.
    /// </summary>
    public void SetAudioClipPool(string uniqueName, AudioClip audioClip)
    {
        m_audioClipPools.Add(new AudioClipPool(uniqueName, audioClip));
    }

    public AudioClip GetAudioClip(string uniqueName)
    {
        for (int i = 0; i < m_audioClipPools.Count; i++)
        {
            if (m_audioClipPools[i].UniqueName() == uniqueName)
            {
                return m_audioClipPools[i].Get();
            }
        }

        return null;
    }

    public bool IsGameObjectPool(string uniqueName)
    {
        for (int i = 0; i < m_gameObjectPools.Count; i++)
        {
            if (m_gameObjectPools[i].UniqueName() == uniqueName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Also skips any duplicate check; ResourceManager.SpawnPoolEffect calls IsGameObjectPool first
    /// so it registers each effect name only once.
    /// </summary>
    public void SetGameObjectPool(string uniqueName, GameObject original, int max = 1)
    {
         m_gameObjectPools.Add(new GameObjectPool(uniqueName, original, max));
    }

    /// <summary>
    /// Returns null when no pool has the name.
    /// </summary>
    public GameObject SpawnGameObject(string uniqueName, Vector3 position, Quaternion rotation)
    {
        for (int i = 0; i < m_gameObjectPools.Count; i++)
        {
            if (m_gameObjectPools[i].UniqueName() == uniqueName)
            {
                GameObject go = m_gameObjectPools[i].Spawn();
                // The pose is set while the copy is still inactive, so components enabled by
                // SetActive(true) start at the requested position and rotation.
                go.transform.position = position;
                go.transform.rotation = rotation;
                go.SetActive(true);
                return go;
            }
        }

        return null;
    }

    /// <summary>
    /// Unknown names, and objects the named pool does not hold, are ignored.
    /// </summary>
    public void DespwanGameObject(string uniqueName, GameObject go)
    {
        for (int i = 0; i < m_gameObjectPools.Count; i++)
        {
            if (m_gameObjectPools[i].UniqueName() == uniqueName)
            {
                m_gameObjectPools[i].DeSpawn(go);
                break;
            }
        }
    }

    /// <summary>
    /// Afterwards IsGameObjectPool is false for every name, so pools must be registered again
    /// before spawning; audio entries are untouched.
    /// </summary>
    public void UnloadAllGameObjects()
    {
        for (int i = 0; i < m_gameObjectPools.Count; i++)
        {
            m_gameObjectPools[i].UnLoad();
        }

        m_gameObjectPools.Clear();
    }
}
