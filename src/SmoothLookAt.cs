/*
 * Turns this object toward m_target each LateUpdate, either at once or by slerping Time.deltaTime
 * * m_damping of the way per frame, so 6 at 60 fps closes about 0.1 of the angle each frame.
 */
using UnityEngine;

internal class SmoothLookAt : MonoBehaviour
{
    public Transform m_target;
    public float m_damping = 6.0f;
    public bool m_smooth = true;
    private float m_cachedAngleX = 10.0f;

    private void LateUpdate()
    {
        if (m_target != null)
        {
            if (m_smooth)
            {
                Vector3 lookPos = m_target.position - transform.position;
                float len = lookPos.magnitude;

                // Skips LookRotation for a near-zero direction, which has no defined facing.
                if (len > 0.001f) {
                    Quaternion rotation = Quaternion.LookRotation(lookPos);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * m_damping);
                }

                // Within 12 units pitch is reset to the x angle cached on the last frame, so it
                // stays fixed while close; if the object starts close, pitch becomes the initial
                // 10 degrees.
                if (Vector3.Distance(transform.position, m_target.position) < 12.0f) {
                    transform.eulerAngles = new Vector3(m_cachedAngleX, transform.eulerAngles.y, transform.eulerAngles.z);
                }

                m_cachedAngleX = transform.eulerAngles.x;
            }
            else
            {
                transform.LookAt(m_target.position);
            }
        }
    }
}
