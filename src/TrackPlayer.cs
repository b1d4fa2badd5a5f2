using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the three tracks to guess at start and hands them to AudioManager. Its button plays those
/// three together through its own AudioSources, so no preview image gives the answer away.
/// </summary>
public class TrackPlayer : MonoBehaviour
{
    [SerializeField] private AudioManager audioManager;
    [SerializeField] private AudioTrack[] audioTracks;
    [SerializeField] private Button playButton;

    private List<int> randomTracks = new List<int>();
    private List<AudioSource> audioSources = new List<AudioSource>();

    void Start()
    {
        // Only the first twelve tracks can be picked in AudioManager, so the targets stay below 12.
        List<int> candidates = new List<int>();
        for (int i = 0; i < audioTracks.Length && i < 12; i++)
        {
            candidates.Add(i);
        }

        while (randomTracks.Count < 3)
        {
            int pick = Random.Range(0, candidates.Count);
            randomTracks.Add(candidates[pick]);
            candidates.RemoveAt(pick);
        }

        audioManager.SetRandomTracks(randomTracks);

        foreach (int index in randomTracks)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = audioTracks[index].audioClip;
            source.playOnAwake = false;
            audioSources.Add(source);
        }

        playButton.onClick.AddListener(PlayRandomTracks);
    }

    public void PlayRandomTracks()
    {
        foreach (AudioSource source in audioSources)
        {
            source.Play();
        }
    }
}
