/*
 * Builds a character object and a button object, sends them the engine's messages in order, and
 * feeds a recorded tone in. It then prints when the animator's Talk bool flips and what the button
 * handlers and interruption change.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's part for the scripts in src/: builds the scene as the Inspector would set it, sends
/// Awake, Start and two seconds of Updates, speaks into the microphone, presses the buttons and prints
/// what each script did.
/// </summary>
public static class Program
{
    private static void Main()
    {
        GameObject character = new GameObject("Character");
        AudioSource audioSource = character.AddComponent<AudioSource>();
        Animator animator = character.AddComponent<Animator>();
        NewMicCode mic = character.AddComponent<NewMicCode>();
        AudioCheck audioCheck = character.AddComponent<AudioCheck>();
        audioCheck.audioSource = audioSource;
        audioCheck.animator = animator;
        character.AddComponent<PitchRandom>();
        ButtonAnim buttonAnim = character.AddComponent<ButtonAnim>();
        buttonAnim.animator = animator;
        buttonAnim.animationName = "Wave";
        RandomSoundLists sounds = character.AddComponent<RandomSoundLists>();
        sounds.soundGroups = new[] { Group("Laugh", "Laugh1", "Laugh2"), Group("Cheer", "Cheer1") };
        GameObject button = new GameObject("StartMicButton");
        button.AddComponent<WebGLExclusive>();
        GameObject[] scene = { character, button };

        // Each message reaches every object before the next is sent, so all Awake calls finish
        // before any Start.
        Send(scene, "Awake");
        Send(scene, "Start");
        Console.WriteLine($"The character is named {character.name}; {button.name} active: {button.activeSelf}");

        // A voice: a 220 Hz tone at half volume, from 0.2 s to 1.0 s of the recording.
        AudioClip recording = audioSource.clip;
        // The clip is read only after Start; if no script set it, recording is null and this line
        // throws.
        float[] voice = new float[(int)(0.8f * recording.frequency)];
        for (int i = 0; i < voice.Length; i++)
            voice[i] = 0.5f * MathF.Sin(2f * MathF.PI * 220f * i / recording.frequency);
        // The tone fills 0.2 s to 1.0 s, so the clip must hold at least one second or the copy
        // throws; at 44100 Hz that is 35280 samples from offset 8820.
        recording.SetData(voice, (int)(0.2f * recording.frequency));

        bool talking = false;
        // 120 frames at 60 per second move Time.time from 1/60 s to 2.00 s, so the tone begins at
        // frame 12.
        for (int frame = 1; frame <= 120; frame++)
        {
            Time.time = frame / 60f;
            Send(scene, "Update");
            // GetBool gives false for a bool never set, so talking starts false and only changes
            // are printed.
            if (animator.GetBool("Talk") != talking)
            {
                talking = !talking;
                Console.WriteLine($"{Time.time:0.00} s: Talk {talking}, pitch {audioSource.pitch:0.00}");
            }
        }

        buttonAnim.PlayAnimation();
        sounds.PlayRandomSoundByName("Laugh");
        sounds.PlayRandomSoundByIndex(1);
        mic.SetInterruption(true);
        Console.WriteLine($"Interrupted: muted {audioSource.mute}");
        mic.UserStartMicrophone();
        Send(scene, "OnDestroy");
    }

    /// <summary>
    /// An inactive object, a disabled behaviour or a script without the method is passed over
    /// silently.
    /// </summary>
    private static void Send(GameObject[] scene, string methodName)
    {
        foreach (GameObject gameObject in scene)
            gameObject.SendMessage(methodName);
    }

    private static RandomSoundLists.SoundGroup Group(string groupName, params string[] clipNames)
    {
        // Each clip holds one sample at 48000 Hz; PlayOneShot only logs its name.
        AudioClip[] clips = Array.ConvertAll(clipNames, clipName => AudioClip.Create(clipName, 1, 1, 48000, false));
        return new RandomSoundLists.SoundGroup { groupName = groupName, soundClips = clips };
    }
}
