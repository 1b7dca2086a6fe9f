/*
 * Static switch that turns the BlurOptimized effect of the last-awakened BlurScreen on or off; it
 * does nothing when none exists.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurScreen : MonoBehaviour
{
	private static BlurScreen Instance=null;
	public BlurOptimized m_blur=null;

	private void Awake()
	{
		Instance = this;
	}

	public static void Activate(bool p_activate)
	{
        if(Instance!=null)
        {
            Instance.m_blur.enabled = p_activate;
        }
	}
}
