/*
 * Plays a short distortion effect on a screen object. Refresh restarts a coroutine that shows the
 * object at a random roll and lowers the material's _Strength from 50 to 0 while drifting it
 * downward. Stop hides it and zeroes the strength.
 */
using UnityEngine;
using System.Collections;

public class WaterScreenController : MonoBehaviour
{
    public GameObject m_waterScreen = null;

    public void Start()
    {
        m_waterScreen.SetActive(false);
    }

    public void Refresh()
    {
        // Stopping first keeps repeated Refresh calls from running two animations on the same
        // material.
        StopAllCoroutines();
        StartCoroutine(coAnimation());
    }

    private IEnumerator coAnimation()
    {
        m_waterScreen.SetActive(true);
        m_waterScreen.transform.localPosition = Vector3.zero;
        // Integer Random.Range excludes its upper bound, so the angle is from -180 to 179 degrees.
        m_waterScreen.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-180, 180));

        Renderer renderer = m_waterScreen.GetComponentInChildren<Renderer>();
        if (renderer != null && renderer.material != null)
        {
            float strength = 50f;
            renderer.material.SetFloat("_Strength", strength);
            while (true)
            {
                renderer.material.SetFloat("_Strength", strength);
                // Strength falls 60 per second, so 50 reaches 0 after about 0.83 s, roughly 50
                // frames at 60 fps. Meanwhile the object sinks 0.1 local units per second.
                strength -= Time.deltaTime * 60f;

                if (strength <= 0)
                {
                    // The screen stays active after the strength reaches 0; only Stop hides it.
                    renderer.material.SetFloat("_Strength", 0);
                    break;
                }
                else
                {
                    m_waterScreen.transform.localPosition = new Vector3(m_waterScreen.transform.localPosition.x, m_waterScreen.transform.localPosition.y - Time.deltaTime * 0.1f, m_waterScreen.transform.localPosition.z);
                }
                yield return null;
            }
        }

        yield return null;
    }

    public void Stop()
    {
        StopAllCoroutines();
        m_waterScreen.SetActive(false);
        Renderer renderer = m_waterScreen.GetComponentInChildren<Renderer>();
        if (renderer != null && renderer.material != null)
        {
            renderer.material.SetFloat("_Strength", 0);
        }
    }
}
