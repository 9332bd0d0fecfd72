/*
 * Keeps a fixed set of child audio sources and plays named clips from StaticData.Audio on them.
 * Awake registers the component as Instance and builds the pool, so Play needs Awake to have run.
 * Play uses the first idle source, or a random busy one when all are playing.
 */
using UnityEngine;

public class Sounder : MonoBehaviour
{
	public static Sounder Instance;

	AudioSource[] sources;

	public int SourcesCount = 5;

	void Awake()
	{
		Instance = this;
		Refresh();
	}

	[ContextMenu("Refresh")]
	public void Refresh()
	{
		// Children are destroyed and rebuilt only when their count differs from SourcesCount;
		// otherwise the existing AudioSources are reused.
		if (transform.childCount != SourcesCount)
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
				DestroyImmediate(transform.GetChild(i).gameObject);

			sources = new AudioSource[SourcesCount];

			for (int i = 0; i < SourcesCount; i++)
			{
				GameObject obj = new GameObject("Source" + (i + 1).ToString());
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;

				sources[i] = obj.AddComponent<AudioSource>();
				sources[i].playOnAwake = false;
				sources[i].loop = false;
			}
		}
		else
		{
			sources = GetComponentsInChildren<AudioSource>();
		}
	}

	public void Play(string name)
	{
		Play(name, 1);
	}
	
	public void Play(string name, float volume)
	{
		AudioClip clip = StaticData.Audio[name];

		foreach (AudioSource source in sources)
		{
			if (!source.isPlaying)
			{
				source.clip = clip;
				source.volume = volume;
				source.Play();
				return;
			}
		}

		// Every source is busy here, so a random one is cut off and reused.
		AudioSource src = sources[UnityEngine.Random.Range(0, SourcesCount)];

		src.clip = clip;
		src.volume = volume;
		src.Play();
	}
	
	public bool IsPlaying(string name)
	{
		AudioClip clip = StaticData.Audio[name];

		foreach (AudioSource source in sources)
		{
			if (source.clip == clip && source.isPlaying)
			{
				return true;
			}
		}

		return false;
	}

	public void PlayButtonSound()
	{
		Play("BtnDown");
	}
}
