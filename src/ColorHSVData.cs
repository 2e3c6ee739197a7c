/*
 * Asset holding a list of named red, green and blue Vector3 triples. Lookups scan for the first
 * entry whose setup name matches, and new setups are appended to the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorHSVData : ScriptableObject
{
	[SerializeField]
	private List<ColorHSVStruct> _colorHSV;

	/// <summary>
	/// As a struct, every value returned from the list is a copy, so setting Red on a looked-up
	/// entry leaves the stored entry unchanged.
	/// </summary>
	[System.Serializable]
	public struct ColorHSVStruct
	{
		[SerializeField]
		private HSVColorCorrection.ColorSetupName _colorSetupName;

		[SerializeField]
		private Vector3 _red;

		[SerializeField]
		private Vector3 _green;

		[SerializeField]
		private Vector3 _blue;

		public HSVColorCorrection.ColorSetupName ColorSetupName
		{
			get
			{
				return _colorSetupName;
			}
		}

		public Vector3 Red
		{
			get
			{
				return _red;
			}

			set
			{
				_red = value;
			}
		}

		public Vector3 Green
		{
			get
			{
				return _green;
			}

			set
			{
				_green = value;
			}
		}

		public Vector3 Blue
		{
			get
			{
				return _blue;
			}

			set
			{
				_blue = value;
			}
		}

	}

	/// <summary>
	/// Linear search that returns the first match. On a miss it returns a default struct with the
	/// enum's default name and zero vectors, which callers can't distinguish from a stored entry
	/// with those values.
	/// </summary>
	public ColorHSVStruct GetAvatarColorToneData(HSVColorCorrection.ColorSetupName toneName)
	{
		for(int i=0; i<_colorHSV.Count; ++i)
		{
			if(_colorHSV[i].ColorSetupName == toneName)
			{
				return _colorHSV[i];
			}
		}

		return new ColorHSVStruct();
	}

	public void SetNewColorSetup( Vector3 Red, Vector3 Green, Vector3 Blue)
	{
		// The struct has no name setter, so the appended entry keeps the default setup name and is
		// found only by a lookup for that name.
		ColorHSVStruct colorData = new ColorHSVStruct();
		colorData.Red = Red;
		colorData.Green = Green;
		colorData.Blue = Blue;
		_colorHSV.Add(colorData);
	}
}
