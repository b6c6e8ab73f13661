/*
 * Moves a pooled effect toward a target each frame and returns it to the pool once the target is
 * gone, inactive, or reached within 0.01 units.
 */
using UnityEngine;

public class PoolEffectTargetFollowDespawn : MonoBehaviour
{
    [SerializeField]
    private GameObject m_target = null;

    [SerializeField]
    private ParticleSystem m_rootParticleSystem = null;

    [SerializeField]
    private string m_uniqueName = string.Empty;

    [SerializeField]
    private float m_speed = 1f;

    public void Play(string uniqueName, GameObject target, float speed)
    {
        m_uniqueName = uniqueName;
        m_target = target;
        m_rootParticleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
        m_speed = speed;
    }

    void Update()
    {
        if (m_target == null || m_target.activeSelf == false || Vector3.Distance(transform.position, m_target.transform.position) < 0.01f)
        {
            // Despawning needs the ParticleSystem found by Play; without one, the object simply
            // stops moving once the target is lost.
            if (m_rootParticleSystem != null)
            {
                SingletonMonoBehaviour<PoolManager>.Instance.DespwanGameObject(m_uniqueName, gameObject);
                m_target = null;
            }
        }
        else
        {
            // Speed is in units per second: speed 5 with a 0.02 s frame moves 0.1 units.
            // MoveTowards never overshoots.
            float interval = Time.deltaTime * m_speed;
            transform.position = Vector3.MoveTowards(transform.position, m_target.transform.position, interval);
        }
    }
}
