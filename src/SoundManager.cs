using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects from Resources/sound/{name}, on the caller's AudioSource or at a
/// point. Open is the player's sound switch, kept in PlayerPrefs; while it is off nothing plays.
/// Unit sounds are chosen by army prototype id and, where given, model.
/// </summary>
public class SoundManager {
	public const string SOUND_PATH = "sound/";
	public const string PREF_SOUND_OPEN = "sound_open";

	private static SoundManager instance;
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static SoundManager Instance {
		get {
			if (instance == null) {
				// A plain class rather than a component: it is created on first use and lives for
				// the whole run.
				instance = new SoundManager();
			}
			return instance;
		}
	}

	public bool Open {
		get {
			// It defaults to 1, so sound is on until the player turns it off.
			return PlayerPrefs.GetInt(PREF_SOUND_OPEN, 1) == 1;
		}
		set {
			PlayerPrefs.SetInt(PREF_SOUND_OPEN, value ? 1 : 0);
			// Written to disk at once, so the switch survives a crash.
			PlayerPrefs.Save();
		}
	}

	public void PlayButtonClick(AudioSource source) { Play(source, "button click"); }
	/// <summary>
	/// The clip name carries the id, so prototype 12 plays "building click 12".
	/// </summary>
	public void PlayBuildingClick(AudioSource source, int prototypeId) { Play(source, "building click " + prototypeId); }
	public void PlayBuildingUpgradeSjj(AudioSource source) { Play(source, "building upgrade sjj"); }
	public void PlayBuildingUpgradeComplete(AudioSource source) { Play(source, "building upgrade complete"); }
	public void PlayEquipItem(AudioSource source) { Play(source, "equip item"); }
	public void PlayEquipmentClick(AudioSource source) { Play(source, "equipment click"); }
	public void PlayExpClick(AudioSource source) { Play(source, "exp click"); }
	public void PlayExploreClick(AudioSource source) { Play(source, "explore click"); }
	public void PlayHavest(AudioSource source) { Play(source, "havest"); }
	public void PlayCoinFly(AudioSource source) { Play(source, "coin fly"); }
	public void PlayBirdTweet(AudioSource source) { Play(source, "bird tweet"); }
	public void PlayDropItemAppear(AudioSource source) { Play(source, "drop item appear"); }
	public void PlayDropItemOpen(AudioSource source) { Play(source, "drop item open"); }
	public void PlayPickupStar(AudioSource source) { Play(source, "pickup star"); }
	public void PlayWarDrum(AudioSource source) { Play(source, "war drum"); }
	public void PlaySlingRotate(AudioSource source) { Play(source, "sling rotate"); }
	public void PlayStoneExpode(AudioSource source) { Play(source, "stone explode"); }
	public void PlayFallStoneDropped(AudioSource source) { Play(source, "fall stone dropped"); }
	public void PlayBattleFinish(AudioSource source, bool pass) { Play(source, pass ? "battle win" : "battle lose"); }
	public void PlayMove(AudioSource source, int prototypeId) { Play(source, "move " + prototypeId); }
	public void PlayAttack(AudioSource source, int prototypeId, int model) { Play(source, UnitClip("attack", prototypeId, model)); }
	public void PlayTouchUnit(AudioSource source, int prototypeId, int model) { Play(source, UnitClip("touch", prototypeId, model)); }

	/// <summary>
	/// Chosen by model alone, with no prototype id.
	/// </summary>
	public void PlayUnitDead(int model, Vector3 position) { Play(position, "unit dead " + model); }
	public void PlayGenSkill(Vector3 position, int skillType) { Play(position, "gen skill " + skillType); }
	public void PlayHorseDie(Vector3 position) { Play(position, "horse die"); }
	public void PlayDead(Vector3 position) { Play(position, "dead"); }
	public void PlayBomb(Vector3 position) { Play(position, "bomb"); }
	public void PlayStormRain(Vector3 position) { Play(position, "storm rain"); }
	public void PlayRollStone(Vector3 position) { Play(position, "roll stone"); }
	public void PlayIncreaseUnit(Vector3 position) { Play(position, "increase unit"); }
	public void PlayFallStoneAppear(Vector3 position) { Play(position, "fall stone appear"); }

	/// <summary>A model of -1 or less means the prototype's own sound.</summary>
	private string UnitClip(string action, int prototypeId, int model) {
		// For example, attack with prototype 5 and model 2 plays "attack 5-2". Model -1 plays
		// "attack 5".
		if (model < 0) {
			return action + " " + prototypeId;
		}
		return action + " " + prototypeId + "-" + model;
	}

	private void Play(AudioSource source, string name) {
		// The switch is read from PlayerPrefs on every call, so a change takes effect on the next
		// sound.
		if (!Open) return;
		source.PlayOneShot(GetClip(name));
	}

	private void Play(Vector3 position, string name) {
		if (!Open) return;
		AudioSource.PlayClipAtPoint(GetClip(name), position);
	}

	private AudioClip GetClip(string name) {
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip)) {
			// A name with no clip is cached as null too, so each name is loaded at most once.
			clip = Resources.Load(SOUND_PATH + name, typeof(AudioClip)) as AudioClip;
			// Clips stay cached for the manager's life and are never released.
			clips[name] = clip;
		}
		return clip;
	}
}
