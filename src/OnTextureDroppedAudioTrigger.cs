/*
 * Plays this object's audio whenever the TextureDropOnTouch on the same GameObject raises
 * OnTextureDropped.
 */
using UnityEngine;

[RequireComponent(typeof(TextureDropOnTouch))]
public class OnTextureDroppedAudioTrigger : BasicAudioTrigger
{
    /// <summary>
    /// Set in Start, so the null check in OnDestroy covers the case where Start never ran.
    /// </summary>
    private TextureDropOnTouch textureDropOnTouch;


    //----------------------------
    // Mono
    //----------------------------

    protected override void Start()
    {
        base.Start();

        textureDropOnTouch = GetComponent<TextureDropOnTouch>();
        if (textureDropOnTouch != null)
        {
            // The handler is removed again in OnDestroy, so a destroyed trigger is no longer
            // called.
            textureDropOnTouch.OnTextureDropped += OnTextureDropped;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (textureDropOnTouch != null)
        {
            textureDropOnTouch.OnTextureDropped -= OnTextureDropped;
        }
    }

    //----------------------------
    // Private: Events
    //----------------------------

    private void OnTextureDropped()
    {
        PlayAudio();
    }

}
