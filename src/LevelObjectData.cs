/*
 * A ScriptableObject asset type that declares no fields.
 */
using UnityEngine;

public class LevelObjectData : ScriptableObject
{
}
