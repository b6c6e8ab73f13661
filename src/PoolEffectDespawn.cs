/*
 * Returns a one-shot particle effect to the pool when its particles finish. Play records the pool
 * name and finds the first ParticleSystem on the object or its children. Update despawns once that
 * system is no longer alive; looping effects are never despawned here.
 */
using UnityEngine;

public class PoolEffectDespawn : MonoBehaviour
{
    [SerializeField]
    private bool m_loop = false;

    [SerializeField]
    private ParticleSystem m_rootParticleSystem = null;

    [SerializeField]
    private string m_uniqueName = string.Empty;

    public void Play(string uniqueName, bool loop = false)
    {
        m_uniqueName = uniqueName;
        m_loop = loop;
        m_rootParticleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
    }

    void Update()
    {
        if (m_loop == false && m_rootParticleSystem != null && m_rootParticleSystem.IsAlive() == false)
        {
            SingletonMonoBehaviour<PoolManager>.Instance.DespwanGameObject(m_uniqueName, gameObject);
        }
    }
}
