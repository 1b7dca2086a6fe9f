/*
 * Builds the whole level at once: LoadLevel chains an opening Special1 pattern, weighted random
 * Easy, Normal or Hard patterns valid for the selected environment, and a closing Special2
 * pattern, then creates one segment sized to their total edge offsets and spawns each pattern's
 * obstacles from the pool. Update later drops offsets from the front as the camera passes
 * segments. InitLevel needs Awake to have created the lists.
 */
using System.Collections.Generic;
using UnityEngine;
public enum PatternDifficulty
{
	Easy,
	Normal,
	Hard,
	Special1,
	Special2
}

public class PatternGenerator : MonoBehaviour
{

	#region STATIC

	static PatternGenerator _instance;

	/// <summary>
	/// Added to the camera x before converting to a segment index. With a segment size of 4 and
	/// camera x 10, CurrentIndex is (10 + 50) / 4 = 15.
	/// </summary>
	public static float MARGIN_LEFT = 50f;
	#endregion

	#region PUBLIC

	public MeshFilter m_segmentBorderPrefab;
	public MeshFilter m_segmentPlanPrefab;
	public PatternData m_data;
	public LevelObjectData m_levelObjectdata;

	public float _easyWeight;
	public float _normalWeight;
	public float _hardWeight;

	#endregion

	#region PRIVATE

	Vector3 _cameraPosition;
	Segment _segment;
	Camera _camera;
	int _lastIndex;
	int _levelSize;
	float _raceLength;

	List<float> _edgeLeft;
	List<Pattern> _patterns;

	#endregion

	#region PROPERTIES

	public int CurrentIndex => (int)(_cameraPosition.x + MARGIN_LEFT) / (int)Segment.SEGMENT_SIZE;

	#endregion

	void Awake()
	{
		_instance = this;
		_camera = Camera.main;
		_edgeLeft = new List<float>();
		_patterns = new List<Pattern>();
	}

	public void InitLevel(float p_raceLength)
	{
		_raceLength = p_raceLength;
		LoadLevel();
	}

	void LoadLevel()
	{
		PatternDifficulty difficulty = PatternDifficulty.Special1;
		List<Pattern> candidates = m_data.m_patterns.FindAll(pat => pat.m_difficulty == difficulty);
		// Every difficulty drawn needs at least one candidate; with none, Random.Range(0, 0) gives
		// 0 and the lookup throws.
		Pattern pattern = candidates[Random.Range(0, candidates.Count)];
		_levelSize += pattern.m_edge.m_offsetsLeft.Count;
		_patterns.Add(pattern);

		// With a segment size of 4 and a race length of 100, middle patterns are added until the
		// offset total reaches at least 25; the Special2 closer then runs past that.
		while (_levelSize * Segment.SEGMENT_SIZE < _raceLength)
		{
			float totalWeight = _easyWeight + _normalWeight + _hardWeight;
			// Weights 1, 2 and 1 give a total of 4: a roll of 0.5 picks Easy, 2.0 Normal and 3.5
			// Hard.
			float rndWeight = Random.Range(0.0f, totalWeight);
			if (rndWeight < _easyWeight)
			{
				difficulty = PatternDifficulty.Easy;
			}
			else if (rndWeight < _easyWeight + _normalWeight)
			{
				difficulty = PatternDifficulty.Normal;
			}
			else
			{
				difficulty = PatternDifficulty.Hard;
			}

			candidates = m_data.m_patterns.FindAll(pat => pat.m_difficulty == difficulty && pat.IsValid(EnvironmentController.SelectedEnvironment));

			pattern = candidates[Random.Range(0, candidates.Count)];
			_levelSize += pattern.m_edge.m_offsetsLeft.Count;
			_patterns.Add(pattern);
		}

		difficulty = PatternDifficulty.Special2;
		candidates = m_data.m_patterns.FindAll(pat => pat.m_difficulty == difficulty);
		pattern = candidates[Random.Range(0, candidates.Count)];
		_levelSize += pattern.m_edge.m_offsetsLeft.Count;
		_patterns.Add(pattern);

		// Created only after all patterns are chosen, since its size is the final offset count.
		_segment = SegmentGenerator.CreateSegment(m_segmentBorderPrefab, m_segmentPlanPrefab, _levelSize, transform);
		LevelEnvironmentData environmentData = EnvironmentController.SelectedEnvironmentData;
		_segment.m_meshRendererPlanLeft.material = environmentData.m_materialPlan;
		_segment.m_meshRendererBorderLeft.material = environmentData.m_materialBorder;

		for (int i = 0; i < _patterns.Count; i++)
		{
			LoadPattern(_patterns[i]);
		}

		SegmentGenerator.GenerateDecorator(ref _segment);
	}

	private void Update()
	{
		_cameraPosition = _camera.transform.position;
		if(CurrentIndex > _lastIndex)
		{
			// Removes one offset per segment passed; e.g. last index 15 and current 18 drop three,
			// clamped to the list length.
			_edgeLeft.RemoveRange(0, Mathf.Clamp(CurrentIndex - _lastIndex, 0, _edgeLeft.Count));
			_lastIndex = CurrentIndex;
		}
	}

	void LoadPattern(Pattern p_pattern)
	{
		PatternElement pe;
		for (int i = 0; i < p_pattern.m_elements.Count; i++)
		{
			pe = p_pattern.m_elements[i];
			// Each pattern starts after all offsets already loaded; e.g. after patterns of 10 and
			// 6 offsets with segment size 4, an element at x 2 spawns at x 66.
			Vector3 tempPos = pe.m_position + Vector3.right *  _edgeLeft.Count * Segment.SEGMENT_SIZE;
			tempPos.z = pe.m_obstacle.m_zOrder;
			GameObject prefab = pe.m_obstacle.m_prefab;

			OverrideObstacle obstacleOverride;
			for (int j = 0; j < pe.m_obstacle.m_overrides.Count; j++)
			{
				// The first override for the selected environment that has a prefab replaces the
				// default prefab.
				obstacleOverride = pe.m_obstacle.m_overrides[j];
				if (obstacleOverride.m_environment == EnvironmentController.SelectedEnvironment && obstacleOverride.m_prefab != null)
				{
					prefab = obstacleOverride.m_prefab;
					break;
				}
			}

			GameObject go = PoolManager.SpawnObject(prefab, tempPos, Quaternion.Euler(pe.m_rotation));
			pe.m_scale.z = 1.0f;
			go.transform.localScale = pe.m_scale;
		}

		_edgeLeft.AddRange(p_pattern.m_edge.m_offsetsLeft);
		SegmentGenerator.GenerateSegment(_edgeLeft, 0, ref _segment);
	}
}
