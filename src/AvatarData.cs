/*
 * Holds a designer-edited list of avatar entries and answers lookups keyed by prefab name. Each
 * entry ties a display name and two in-app purchase identifiers to a post-process effect, a colour
 * setup and a trail. Each Get method scans the list from the start, returns the field of the first
 * entry whose prefab name matches, and falls back to a fixed default when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AvatarData : ScriptableObject {
	
	/// <summary>
	/// One row of avatar settings. Its fields are set only through serialization in the asset, and
	/// the struct exposes them through read-only getters.
	/// </summary>
	[Serializable]
	public struct AvatarStruct {
		[SerializeField]
		private string _avatarName;
		[SerializeField]
		private string _avatarPrefabName;
		[SerializeField]
		private string _avatarIAP_iOS;
		[SerializeField]
		private string _avatarIAP_GP;
		[SerializeField]
		private CharacterEffect.Effect _avatarLevelEffect;
		[SerializeField]
		private HSVColorCorrection.ColorSetupName _avatarLevelColor;
        [SerializeField]
        private CharacterTrailEffect.TrailName _avatarTrail;

		public string AvatarName {
			get {
				return _avatarName;
			}
		}

		public string AvatarPrefab {
			get {
				return _avatarPrefabName;
			}
		}

		public string AvatarIAPIOS {
			get {
				return _avatarIAP_iOS;
			}
		}

		public string AvatarIAPGP {
			get {
				return _avatarIAP_GP;
			}
		}

		public CharacterEffect.Effect AvatarLevelEffect {
			get {
				return _avatarLevelEffect;
			}
		}

		public HSVColorCorrection.ColorSetupName AvatarLevelColor {
			get {
				return _avatarLevelColor;
			}
		}

        public CharacterTrailEffect.TrailName AvatarTrail {
            get {
                return _avatarTrail;
            }
        }
	}

	/// <summary>
	/// Avatar order only decides which entry wins when two share a prefab name, because each lookup
	/// returns the first match.
	/// </summary>
	[SerializeField]
	private List<AvatarStruct> _avatars;

	/// <summary>
	/// Returns a read-only wrapper, so callers cannot add or remove entries.
	/// </summary>
	public IList<AvatarStruct> Avatars{
		get {
			return _avatars.AsReadOnly();
		}
	}

	/// <summary>
	/// Returns string.Empty when no entry has this prefab name.
	/// </summary>
	public string GetAvatarName(string prefabName) {
		for (int k = 0; k < _avatars.Count; k++) {
			if (_avatars[k].AvatarPrefab == prefabName) {
				return _avatars[k].AvatarName;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Linear search; with no match the default is Effect.None, which CharacterEffect treats as the
	/// plain scene.
	/// </summary>
	public CharacterEffect.Effect GetAvatarEffect(string prefabName) {
		for (int k = 0; k < _avatars.Count; k++) {
			if (_avatars[k].AvatarPrefab == prefabName) {
				return _avatars[k].AvatarLevelEffect;
			}
		}
		return CharacterEffect.Effect.None;
	}

	/// <summary>
	/// Falls back to ColorSetupName.None when the prefab name is unknown.
	/// </summary>
	public HSVColorCorrection.ColorSetupName GetAvatarColorTone(string prefabName) {
		for (int k = 0; k < _avatars.Count; k++) {
			if (_avatars[k].AvatarPrefab == prefabName) {
				return _avatars[k].AvatarLevelColor;
			}
		}
		return HSVColorCorrection.ColorSetupName.None;
	}

    /// <summary>
    /// Unknown prefab names get the Standard trail, not a "none" value, so a trail is still shown.
    /// </summary>
    public CharacterTrailEffect.TrailName GetAvatarTrail(string prefabName) {
        for (int k = 0; k < _avatars.Count; k++) {
            if (_avatars[k].AvatarPrefab == prefabName) {
                return _avatars[k].AvatarTrail;
            }
        }
        return CharacterTrailEffect.TrailName.Standard;
    }
}
