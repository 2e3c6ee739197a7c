/*
 * Models growth as a series of levels, each with a base size and a points threshold. Size adds the
 * fraction of the current level already filled to that level's base, so with base 2, threshold 4
 * and 1 point it reads 2.25.
 */
using System;
using UnityEngine;

[Serializable]
public class MagnetoSize
{
	[Serializable]
	public class SizeLevel
	{
		float _currentPoints;

		[SerializeField]
		float _magnetoSize = 1;

		[SerializeField]
		float _pointsToNextLevel = 1;

		//----------------------------------------------------------------------------------
		public float MagnetoSize										{ get { return _magnetoSize; } }
		public float PointsToNextLevel									{ get { return _pointsToNextLevel; } }
		public float Percentage											{ get { return _pointsToNextLevel > 0 ? _currentPoints / _pointsToNextLevel : 0; } }

		//----------------------------------------------------------------------------------
		public bool AddPoints(float add)
		{
			// Clamping drops any points past the threshold instead of carrying them into the next
			// level, and a negative add stops at 0.
			_currentPoints = Mathf.Clamp(_currentPoints + add, 0, _pointsToNextLevel);

			if(_currentPoints == _pointsToNextLevel)
				return true;
			else
				return false;
		}

		//----------------------------------------------------------------------------------
		public void Reset()
		{
			_currentPoints = 0;
		}
	}

	[SerializeField]
	SizeLevel[] _levels;

	int _current;

	//----------------------------------------------------------------------------------
	public float Size 												{ get { return _levels[_current].MagnetoSize + _levels[_current].Percentage; } }

	//----------------------------------------------------------------------------------
	public void AddPoints(float add)
	{
		// The last level never advances, so once it is full Size stays at its base plus 1.
		if(_levels[_current].AddPoints(add))
			if(_current + 1 < _levels.Length)
				_current++;
	}

	//----------------------------------------------------------------------------------
	public void Reset()
	{
		_current = 0;
		for(int i = 0; i < _levels.Length; i++)
			_levels[i].Reset();
	}
}
