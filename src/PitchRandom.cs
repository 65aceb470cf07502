using UnityEngine;

/// <summary>
/// Randomly varies the AudioSource pitch at a fixed interval within a configurable range.
/// </summary>
public class PitchRandom : MonoBehaviour
{
    /// <summary>The AudioSource whose pitch will be changed.</summary>
    [Header("Pitch Settings")]
    [Tooltip("The AudioSource whose pitch will be changed.")]
    public AudioSource audioSource;

    /// <summary>How frequently the pitch changes, in seconds. Lower value = faster changes.</summary>
    [Header("Speed Settings")]
    [Tooltip("How frequently the pitch changes, in seconds. Lower value = faster changes.")]
    public float changeInterval = 0.1f;

    /// <summary>The base pitch value.</summary>
    [Tooltip("The base pitch value.")]
    public float basePitch = 1.0f;

    /// <summary>The maximum amount the pitch can deviate from the basePitch (e.g., 0.5 means 0.5 up and 0.5 down).</summary>
    [Tooltip("The maximum amount the pitch can deviate from the basePitch (e.g., 0.5 means 0.5 up and 0.5 down).")]
    public float pitchRange = 0.5f;

    /// <summary>
    /// Starts at zero, so the first Update applies another pitch straight after Start.
    /// </summary>
    private float nextChangeTime;

    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                Debug.LogError("AudioSource component is missing for pitch shifting!");
                enabled = false;
                return;
            }
        }
        
        ApplyRandomPitch();
    }

    void Update()
    {
        // Check if it's time to select a new random pitch
        if (Time.time >= nextChangeTime)
        {
            ApplyRandomPitch();
            // Scheduled from the current time, so a late frame pushes every later change back
            // rather than catching up.
            nextChangeTime = Time.time + changeInterval;
        }
    }

    private void ApplyRandomPitch()
    {
        // Calculate a random value within the defined range (from -pitchRange to +pitchRange)
        float randomOffset = Random.Range(-pitchRange, pitchRange);
        
        // Add the offset to the base pitch
        float targetPitch = basePitch + randomOffset;
        
        // Pitch must be greater than 0. Clamp it to a very small number if it goes negative.
        if (targetPitch <= 0)
        {
            // With basePitch 0.3 and pitchRange 0.5, offsets below -0.3 all land here, so the
            // lowest pitch is held more often.
            targetPitch = 0.01f; 
        }

        // Apply the calculated pitch to the AudioSource
        audioSource.pitch = targetPitch;
    }
}
