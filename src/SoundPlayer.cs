/*
 * Plays sound effects through one shared AudioSource, scaling each volume by the global
 * MSound.volume. Instance is set in Awake but the source only in Start, so Play calls need this
 * Start to have run.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{

    public static SoundPlayer Instance;

    private AudioSource au;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start ()
    {
		au = GetComponent<AudioSource> ();
		au.playOnAwake = false;
	}
	
	// Update is called once per frame
	private void Update ()
    {

    }

    public void Play (AudioClip clip)
    {
		au.PlayOneShot (clip, MSound.volume);
    }

	/// <summary>
	/// The two volumes multiply, so 0.5 with MSound.volume 0.8 plays at 0.4.
	/// </summary>
	public void Play (AudioClip clip, float volume)
    {
		au.PlayOneShot (clip, volume*MSound.volume);
    }

    /// <summary>
    /// This overload does not apply MSound.volume.
    /// </summary>
    public void PlayAtPoint (AudioClip clip, Vector3 point)
    {
		AudioSource.PlayClipAtPoint (clip, point);
    }

	public void PlayAtPoint (AudioClip clip, float volume, Vector3 point)
    {
		AudioSource.PlayClipAtPoint (clip, point, volume*MSound.volume);
    }
}
