/*
 * Warns at Start when audioId is empty. PlayAudio passes audioId to the GameManager's current
 * scene, and logs a warning instead when there is no GameManager or no current scene.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// Base of the audio triggers: plays audioId through the current scene.
/// </summary>
public class BasicAudioTrigger : MonoBehaviour
{
    public string audioId;

    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(audioId))
        {
            Debug.LogWarning("[BasicAudioTrigger] " + name + " has no audioId");
        }
    }

    /// <summary>
    /// Empty and virtual, so subclasses can override it and still call the base.
    /// </summary>
    protected virtual void OnDestroy()
    {
    }

    protected void PlayAudio()
    {
        Scene scene = null;
        if (SingletonGameObject<GameManager>.exists)
        {
            scene = SingletonGameObject<GameManager>.Instance.currentScene;
        }

        if (scene == null)
        {
            Debug.LogWarning("[BasicAudioTrigger] No current scene to play " + audioId);
            return;
        }

        scene.PlayAudio(audioId);
    }
}
