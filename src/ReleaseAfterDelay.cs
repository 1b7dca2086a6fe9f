/*
 * Returns this object to the pool m_delay seconds after each enable.
 */
using UnityEngine;

public class ReleaseAfterDelay : MonoBehaviour
{
	public float m_delay = 1;

	private void OnEnable()
	{
		Invoke("Release", m_delay);
	}

	public void Release()
	{
		PoolManager.ReleaseObject(gameObject);
	}
}
