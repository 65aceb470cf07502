/*
 * Tests each script by putting real components on a GameObject and driving them as the engine
 * would, with SendMessage for Awake, Start, Update and OnDestroy and Time.time for the clock. Each
 * test checks the result through component state or the lines captured from Console.Out and
 * Console.Error. The constructor resets the shared statics before every test, and the helpers read
 * audio through GetOutputData or build a RandomSoundLists before asserting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's statics (Time, Microphone.devices, the console), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, then the rules and error paths that the jobs rest on. The scripts
/// are joined as the engine joins them: real components on a GameObject, sent Awake, Start and Update.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Captured once, before any test replaces Microphone.devices, so the constructor can put the
    /// original list back.
    /// </summary>
    private static readonly string[] microphones = Microphone.devices;
    private readonly StringWriter log = new StringWriter();
    private readonly StringWriter errors = new StringWriter();
    private readonly GameObject character = new GameObject("Character");

    /// <summary>
    /// xUnit builds a new instance for each test, so log, errors and character start empty every
    /// time, while the statics need resetting here.
    /// </summary>
    public JobTests()
    {
        // Redirecting the console turns Debug.Log and Debug.LogError output into text the asserts
        // can read.
        Console.SetOut(log);
        Console.SetError(errors);
        Time.time = 0f;
        Microphone.devices = microphones;
    }

    /// <summary>
    /// RemoveEmptyEntries drops the empty piece after the final newline, so an empty writer gives
    /// no lines.
    /// </summary>
    private static string[] Lines(StringWriter writer) =>
        writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// GetOutputData fills the 256 samples that end at the given time, so the maximum is the
    /// loudest of them, or 0 when nothing plays.
    /// </summary>
    private static float Loudest(AudioSource source, float time)
    {
        Time.time = time;
        float[] samples = new float[256];
        source.GetOutputData(samples, 0);
        return samples.Max();
    }

    /// <summary>
    /// Each clip holds one sample at 1000 Hz; only its name matters, since PlayOneShot logs the
    /// name. The AudioSource is added first, then Start is sent to both components.
    /// </summary>
    private RandomSoundLists Sounds(params (string name, string[] clips)[] groups)
    {
        character.AddComponent<AudioSource>();
        RandomSoundLists sounds = character.AddComponent<RandomSoundLists>();
        sounds.soundGroups = groups.Select(group => new RandomSoundLists.SoundGroup
        {
            groupName = group.name,
            soundClips = group.clips.Select(clip => AudioClip.Create(clip, 1, 1, 1000, false)).ToArray(),
        }).ToArray();
        character.SendMessage("Start");
        return sounds;
    }

    [Fact]
    public void TalkIsSetAboveTheThresholdAndNotAtIt()
    {
        AudioCheck check = character.AddComponent<AudioCheck>();
        check.audioSource = character.AddComponent<AudioSource>();
        check.animator = character.AddComponent<Animator>();
        check.audioSource.clip = AudioClip.Create("voice", 1000, 1, 1000, false);
        // At 0.5 s the position is 500, so the window covers samples 244 to 499, all 0.5.
        check.audioSource.clip.SetData(Enumerable.Repeat(0.5f, 1000).ToArray(), 0);
        check.audioSource.PlayDelayed(0f);
        Time.time = 0.5f;

        character.SendMessage("Update");
        Assert.True(check.animator.GetBool("Talk"));

        // A threshold equal to the level must clear Talk; the test expects Talk only above the
        // threshold.
        check.threshold = 0.5f;
        character.SendMessage("Update");
        Assert.False(check.animator.GetBool("Talk"));
    }

    [Fact]
    public void ButtonPlaysTheNamedAnimation()
    {
        ButtonAnim button = character.AddComponent<ButtonAnim>();
        button.animator = character.AddComponent<Animator>();
        button.animationName = "Wave";
        character.SendMessage("Start");

        button.PlayAnimation();

        Assert.Equal(new[] { "Character plays animation Wave" }, Lines(log));
    }

    [Fact]
    public void MicrophoneComesBackAfterTheDelayUnlessInterrupted()
    {
        AudioSource source = character.AddComponent<AudioSource>();
        NewMicCode mic = character.AddComponent<NewMicCode>();
        character.SendMessage("Awake");
        character.SendMessage("Start");
        Assert.Equal("WebGlMicManager", character.name);
        Assert.Equal(10 * 48000, source.clip.samples);

        // Only the first 4800 samples, 0.1 s at 48000 Hz, are loud, so a maximum at 0.55 s means
        // playback began in the 0.1 s before.
        source.clip.SetData(Enumerable.Repeat(0.5f, 4800).ToArray(), 0);
        Assert.Equal(0f, Loudest(source, 0.45f));
        Assert.Equal(1f, Loudest(source, 0.55f)); // the default outputGain of 2 doubles it

        mic.SetInterruption(true);
        Assert.Equal(0f, Loudest(source, 0.55f));
        mic.SetInterruption(false);
        Assert.Equal(1f, Loudest(source, 0.55f));

        mic.UserStartMicrophone();
        character.SendMessage("OnDestroy");
        // The first log line is skipped; only the two after it are checked.
        Assert.Equal(new[]
        {
            "Microphone is already started on this native platform.",
            "Stand-in Microphone stopped recording.",
        }, Lines(log).Skip(1));
    }

    [Fact]
    public void WithoutMicrophoneNothingPlaysAndNothingEnds()
    {
        Microphone.devices = new string[0];
        AudioSource source = character.AddComponent<AudioSource>();
        character.AddComponent<NewMicCode>();

        character.SendMessage("Start");
        character.SendMessage("OnDestroy");

        Assert.Equal(new[] { "No microphone device found!" }, Lines(errors));
        Assert.Null(source.clip);
        Assert.Empty(Lines(log));
    }

    [Fact]
    public void MissingComponentLogsItsErrorAndDisablesTheScript()
    {
        ButtonAnim button = character.AddComponent<ButtonAnim>();
        PitchRandom pitch = character.AddComponent<PitchRandom>();
        NewMicCode mic = character.AddComponent<NewMicCode>();

        character.SendMessage("Start");

        // SendMessage calls Start in the order the components were added, which fixes the order of
        // the expected errors.
        Assert.False(button.enabled || pitch.enabled || mic.enabled);
        Assert.Equal(new[]
        {
            "Animator component not assigned.",
            "AudioSource component is missing for pitch shifting!",
            "AudioSource component is missing! Please attach one.",
        }, Lines(errors));
    }

    [Fact]
    public void PitchIsBasePitchPlusAnOffsetInRange()
    {
        AudioSource source = character.AddComponent<AudioSource>();
        character.AddComponent<PitchRandom>().basePitch = 3f;

        character.SendMessage("Start");

        Assert.InRange(source.pitch, 2.5f, 3.5f);
    }

    [Fact]
    public void PitchChangesOnlyOnceTheIntervalHasPassedAndStaysAboveZero()
    {
        AudioSource source = character.AddComponent<AudioSource>();
        PitchRandom pitch = character.AddComponent<PitchRandom>();
        pitch.basePitch = 0f;
        pitch.pitchRange = 0f;
        character.SendMessage("Start");
        // With base and range both 0 the test expects 0.01, the lowest pitch allowed.
        Assert.Equal(0.01f, source.pitch);

        float PitchAt(float time, float basePitch)
        {
            pitch.basePitch = basePitch;
            Time.time = time;
            character.SendMessage("Update");
            return source.pitch;
        }
        // The Update at 0 s changes the pitch, the one at 0.05 s does not, and the one at 0.1 s
        // changes it again.
        Assert.Equal(2f, PitchAt(0f, 2f));
        Assert.Equal(2f, PitchAt(0.05f, 3f));
        Assert.Equal(3f, PitchAt(0.1f, 3f));
    }

    [Fact]
    public void SoundGroupsPlayOneOfTheirClips()
    {
        RandomSoundLists sounds = Sounds(("Laugh", new[] { "Laugh1", "Laugh2" }), ("Cheer", new[] { "Cheer1" }));

        sounds.PlayRandomSoundByName("Laugh");
        sounds.PlayRandomSoundByIndex(1);

        Assert.Matches("^Character plays Laugh[12]$", Lines(log)[0]);
        Assert.Equal("Character plays Cheer1", Lines(log)[1]);
    }

    [Fact]
    public void UnmatchedOrEmptyGroupsPlayNothingAndTheFirstOfOneNameWins()
    {
        RandomSoundLists sounds = Sounds(("Laugh", new[] { "First" }), ("Laugh", new[] { "Second" }), ("Empty", new string[0]));

        // Indexes -1 and 3 lie outside the three groups, index 2 has no clips, and "laugh" differs
        // in case, so none of these should log.
        sounds.PlayRandomSoundByIndex(-1);
        sounds.PlayRandomSoundByIndex(3);
        sounds.PlayRandomSoundByIndex(2);
        sounds.PlayRandomSoundByName("laugh");
        sounds.PlayRandomSoundByName("Empty");
        // Two groups are named "Laugh"; only the first one's clip is expected.
        sounds.PlayRandomSoundByName("Laugh");

        Assert.Equal(new[] { "Character plays First" }, Lines(log));
    }

    [Fact]
    public void WebGLExclusiveObjectIsDeactivatedOnAwake()
    {
        GameObject button = new GameObject("StartMicButton");
        button.AddComponent<WebGLExclusive>();

        button.SendMessage("Awake");

        Assert.False(button.activeSelf);
    }
}
