/*
 * Stops a looping particle effect, children included, effectDuration seconds after each enable,
 * then disables any CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{

    public float effectDuration = 2.5f;
    private float m_cooldown;

    void OnEnable()
    {
        m_cooldown = effectDuration;
    }

    void Update()
    {
        if (m_cooldown > 0f)
        {
            m_cooldown -= Time.deltaTime;
            // Fires once per enable: afterwards the cooldown stays at or below zero, so the outer
            // check skips until OnEnable resets it.
            if (m_cooldown <= 0f)
            {
                GetComponent<ParticleSystem>().Stop(true);
                // If AutoTranslate used in the demo we disable it
                CFX_Demo_Translate m_autoT = gameObject.GetComponent<CFX_Demo_Translate>();
                if (m_autoT != null)
                {
                    m_autoT.enabled = false;
                }
            }
        }
    }
}
