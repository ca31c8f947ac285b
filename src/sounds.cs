using UnityEngine;

/// <summary>
/// A pool of five AudioSources, each on a child of its own, so up to five clips can overlap at
/// their own places.
/// </summary>
public class Sounds : MonoBehaviour {

	public AudioClip[] clips;
	private AudioSource[] source;
		// Use this for initialization
		void Start () {
		source = new AudioSource[5];
		for (int i = 0; i < 5; i++) {
			source[i] = new GameObject ("Source").AddComponent<AudioSource> ();
			source[i].transform.SetParent (transform, false);
			}
		}
	
	public void Play_clip(int slot){
		int ns = not_playing();
		source [ns].volume = 1;
		source [ns].spatialBlend = 0;
		source [ns].clip = clips [slot];
		source[ns].minDistance = 50;
		source [ns].volume = 1;
		source [ns].pitch = 1;
		source[ns].bypassListenerEffects = true;
		source[ns].bypassEffects= true;
		source [ns].Play ();
		}

	public void Play_clip(int slot, Vector3 position){
		int ns = not_playing();
		source [ns].volume = 1;
		// Fully 3D, while the two-argument overload is 2D. The later overloads are 3D too and
		// set their own volume and pitch.
		source[ns].spatialBlend = 1;
		source [ns].pitch = 1;
		source[ns].minDistance = 50;
		source[ns].transform.position = position;
		source[ns].clip = clips[slot];
		source [ns].Play ();
		}

	public void Play_clip(int slot, Vector3 position, float volume){
			int ns = not_playing();
			source [ns].clip = clips [slot];
		source[ns].spatialBlend = 1;
		source [ns].pitch = 1;
		source[ns].minDistance = 50;
		source[ns].transform.position = position;
			source [ns].volume = volume;
			source [ns].Play ();
	}

	public void Play_clip(int slot, Vector3 position, float volume, float pitch){
		int ns = not_playing();
		source [ns].clip = clips [slot];
		source[ns].spatialBlend = 1;
		source[ns].minDistance = 50;
		source[ns].transform.position = position;
		source [ns].volume = volume;
		source [ns].pitch = pitch;
		source [ns].Play ();
	}

	/// <summary>
	/// Returns the first idle source. If all five are busy, it takes the one that has played
	/// longest, which cuts off the oldest sound.
	/// </summary>
	private int not_playing(){
		int oldest = -1;
		float oldest_time = 0;
		for (int i = 0; i < 5; i++) {
			if (!source [i].isPlaying) {
				return i;
				}
			else{
				if(source[i].time > oldest_time){
					oldest = i;
					oldest_time = source [i].time;
				}
					}
				}
		if (oldest != -1) {
					return oldest;
				}
		return 0;
		}
	
	}
