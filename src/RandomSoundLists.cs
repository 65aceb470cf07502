using UnityEngine;

/// <summary>
/// Provides named/indexed sound groups and plays a random clip from a group on demand.
/// </summary>
public class RandomSoundLists : MonoBehaviour
{
    /// <summary>Named group containing one or more AudioClips.</summary>
    [System.Serializable]
    public class SoundGroup
    {
        /// <summary>Unique name used to look up the group via PlayRandomSoundByName.</summary>
        public string groupName;

        /// <summary>Candidate clips; one is chosen at random each time the group plays.</summary>
        public AudioClip[] soundClips;
    }

    /// <summary>AudioSource used to play clips.</summary>
    public AudioSource audioSource;

    /// <summary>List of sound groups to play from.</summary>
    public SoundGroup[] soundGroups;

    void Start()
    {
        if (audioSource == null)
        {
            // No error follows if this also fails; later plays would then fail on a null
            // AudioSource.
            audioSource = GetComponent<AudioSource>();
        }
    }

    /// <summary>Plays a random clip from the group at the given index.</summary>
    /// <param name="groupIndex">Zero-based index into soundGroups.</param>
    public void PlayRandomSoundByIndex(int groupIndex)
    {
        // Out-of-range indices are ignored silently, so a wrong button index plays nothing.
        if (groupIndex < 0 || groupIndex >= soundGroups.Length)
        {
            return;
        }

        SoundGroup selectedGroup = soundGroups[groupIndex];
        
        // An empty group plays nothing; a null clip array would throw here.
        if (selectedGroup.soundClips.Length == 0)
        {
            return;
        }

        // The int overload excludes the upper bound, so every clip index is valid.
        int randomIndex = Random.Range(0, selectedGroup.soundClips.Length);
        AudioClip clipToPlay = selectedGroup.soundClips[randomIndex];

        audioSource.PlayOneShot(clipToPlay);
    }

    /// <summary>Plays a random clip from the group whose name matches groupName.</summary>
    /// <param name="groupName">Name to search for among soundGroups.</param>
    public void PlayRandomSoundByName(string groupName)
    {
        foreach (var group in soundGroups)
        {
            // The first group with a matching name wins, so duplicate names hide the later groups;
            // the match is case-sensitive.
            if (group.groupName == groupName)
            {
                if (group.soundClips.Length == 0)
                {
                    return;
                }

                int randomIndex = Random.Range(0, group.soundClips.Length);
                AudioClip clipToPlay = group.soundClips[randomIndex];

                // PlayOneShot overlaps with sounds already playing instead of cutting them off.
                audioSource.PlayOneShot(clipToPlay);
                return;
            }
        }
    }
}
