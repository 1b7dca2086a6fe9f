/*
 * Turns a particle system's emission on and off; when m_autoDisableEmit is positive, Emit starts a
 * countdown that Update decrements each frame and that calls StopEmit when it reaches zero.
 */
using UnityEngine;

public class ParticleEmitterControler : MonoBehaviour
{
	public ParticleSystem m_particleSystem;
	public float m_autoDisableEmit;
	float _cooldownDisable;

	public void Emit()
	{
		ParticleSystem.EmissionModule emission = m_particleSystem.emission;
		emission.enabled = true;
		if (m_autoDisableEmit > 0)
		{
			_cooldownDisable = m_autoDisableEmit;
		}
	}

	public void StopEmit()
	{
		ParticleSystem.EmissionModule emission = m_particleSystem.emission;
		emission.enabled = false;
	}

	private void Update()
	{
		if (_cooldownDisable > 0)
		{
			_cooldownDisable -= Time.deltaTime;
			if (_cooldownDisable <= 0)
			{
				StopEmit();
			}
		}
	}
}
