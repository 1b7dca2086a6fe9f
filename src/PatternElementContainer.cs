/*
 * Attaches one pattern element's data to a scene object.
 */
using UnityEngine;

public class PatternElementContainer : MonoBehaviour
{
	public PatternElement m_element;
}
