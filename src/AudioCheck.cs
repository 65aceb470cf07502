using UnityEngine;

/// <summary>
/// Detects audio loudness via an AudioSource and drives a Talk bool on an Animator.
/// </summary>
public class AudioCheck : MonoBehaviour
{
    /// <summary>RMS threshold above which the "Talk" bool is set to true.</summary>
    public float threshold = 0.01f;

    /// <summary>The AudioSource whose output is sampled each frame.</summary>
    public AudioSource audioSource;

    /// <summary>The Animator that receives the "Talk" bool parameter.</summary>
    public Animator animator;

    private void Update()
    {
        // A fresh 256-sample buffer is allocated every frame; the sample count sets the window the
        // loudness is measured over.
        float[] samples = new float[256];
        audioSource.GetOutputData(samples, 0);

        float sum = 0f;
        foreach (float s in samples)
            sum += s * s;

        // Root mean square of channel 0: a constant 0.1 signal gives rms 0.1, which exceeds the
        // 0.01 default threshold.
        float rms = Mathf.Sqrt(sum / samples.Length);

        // Equal to the threshold counts as silent.
        if (rms > threshold)
            animator.SetBool("Talk", true);
        else
            animator.SetBool("Talk", false);
    }
}
