using UnityEngine;

/// <summary>
/// Exposes the music and effects players; nothing is set up until Initialize is called.
/// </summary>
public class AudioManager : MonoBehaviour
{

	/// <summary>
	/// The music sound player.
	/// </summary>
	[SerializeField]
	private SoundPlayer music = null;

	/// <summary>
	/// The SFX sound player.
	/// </summary>
	[SerializeField]
	private SoundPlayer sfx = null;

	public SoundPlayer Music { get { return music; } }
	public SoundPlayer SFX { get { return sfx; } }

	void Awake() {	}

	/// <summary>
	/// Initialize SoundPlayers with proper components and setup.
	/// </summary>
	public void Initialize() {
		music.Initialize ();
		sfx.Initialize ();
	}
}
