using UnityEngine;

/// <summary>
/// Captures microphone audio natively and plays it back on an AudioSource with a delay.
/// </summary>
public class NewMicCode : MonoBehaviour
{
    /// <summary>Delay in seconds before microphone audio is played back.</summary>
    [Header("Delay Settings")]
    public float delayInSeconds = 0.5f;

    /// <summary>Sample rate of the microphone capture and playback clip, in Hz.</summary>
    public int sampleRate = 48000;

    /// <summary>Amplification multiplier setting for the microphone signal.</summary>
    [Header("Audibility Settings")]
    public float outputGain = 2.0f;

    /// <summary>AudioSource used for delayed microphone playback.</summary>
    [Header("Audio Components")]
    public AudioSource audioSource;

    /// <summary>When true, the microphone playback is muted.</summary>
    [Header("Interruption Control")]
    public bool isInterrupted = false;

    // Internal variables
    private float[] pcmDataBuffer;
    private int writePosition;
    private int readPosition;
    private int bufferSizeSamples;
    private bool isRecording = false;
    private AudioClip micClip;
    private string micDeviceName;

    void Awake()
    {
        // Renames the object at Awake, before any Start runs, so lookups by the old name will fail
        // afterwards.
        gameObject.name = "WebGlMicManager";
    }
    
    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                Debug.LogError("AudioSource component is missing! Please attach one.");
                enabled = false;
                return;
            }
        }

        audioSource.mute = isInterrupted;
        // The buffer holds exactly the delay: 0.5 s at 48000 Hz gives 24000 samples.
        bufferSizeSamples = Mathf.CeilToInt(delayInSeconds * sampleRate);
        pcmDataBuffer = new float[bufferSizeSamples];
        writePosition = 0;
        readPosition = 0;

        if (Microphone.devices.Length > 0)
        {
            micDeviceName = Microphone.devices[0];
        }
        else
        {
            Debug.LogError("No microphone device found!");
            // Without a device, recording never starts and isRecording stays false, so OnDestroy
            // will not call Microphone.End.
            return;
        }

        // The looping clip is at least ten seconds longer than the delay, so playback never
        // overtakes the recording; 0.5 s truncates to 0, giving 10 s.
        int recordingLengthSec = (int)delayInSeconds + 10;
        
        // Start native microphone
        micClip = Microphone.Start(micDeviceName, true, recordingLengthSec, sampleRate);
        // The clip is looped so playback keeps following the microphone's circular recording.
        audioSource.clip = micClip;
        audioSource.loop = true;
        isRecording = true;

        // Apply delay and start playback
        audioSource.PlayDelayed(delayInSeconds);
        Debug.Log($"Native Microphone started on: {micDeviceName} with {delayInSeconds}s delay.");
    }
    
    public void UserStartMicrophone()
    {
        Debug.Log("Microphone is already started on this native platform.");
    }

    public void SetInterruption(bool interrupted)
    {
        isInterrupted = interrupted;
        if (audioSource != null)
        {
            // Muting leaves recording and playback running, so unmuting resumes at the same delay.
            audioSource.mute = isInterrupted;
        }
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        // Amplifies the delayed playback by outputGain.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] *= outputGain;
        }
    }

    void OnDestroy()
    {
        if (isRecording)
        {
            // Stops the device chosen in Start; isRecording guarantees it was started.
            Microphone.End(micDeviceName);
            isRecording = false;
        }
    }
}
