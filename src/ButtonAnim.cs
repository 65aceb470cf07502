using UnityEngine;

/// <summary>
/// Plays a named animation clip by name when triggered via a UI button.
/// </summary>
public class ButtonAnim : MonoBehaviour
{
    /// <summary>Animator component to control the character's animation.</summary>
    public Animator animator;

    /// <summary>
    /// Name of the animation state to play.
    /// This MUST match the name of the Animation State in the Animator Controller.
    /// </summary>
    public string animationName = "YourAnimationName";

    private void Start()
    {
        // Disabling here stops Update, but PlayAnimation can still be called by a button and needs
        // the Animator.
        if (animator == null)
        {
            Debug.LogError("Animator component not assigned.");
            enabled = false;
            return;
        }
    }

    private void Update()
    {
        // Empty
    }

    /// <summary>
    /// Call this method (e.g., from UI button's OnClick event) to play the specified animation clip.
    /// </summary>
    public void PlayAnimation()
    {
        // The name must match a state in the Animator Controller; any other string plays nothing.
        animator.Play(animationName);
    }
}
