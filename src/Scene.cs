/*
 * A scene registers itself as GameManager.currentScene when it starts. When it is destroyed, it
 * clears that reference only if it is still the registered scene. ChangeState runs the state's
 * InitState and then reports an EVENT_CHANGE_STATE carrying the state's class name.
 * HandleSceneEvent forwards that event to AppLockManager only if one already exists. Audio,
 * buttons, help and the UserDataController are created lazily or skipped when they are unset.
 */
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A game scene: on Start it becomes GameManager.currentScene and enters its first state. Its
/// events go to the lock manager; it plays its sounds and toggles its buttons and help.
/// </summary>
public class Scene : CustomMono
{
    private const string AUDIO_FOLDER = "Audio/";

    public string sceneName;

    /// <summary>
    /// The first state is the initial one.
    /// </summary>
    public List<SceneStateBase> states = new List<SceneStateBase>();

    public Button[] buttons;

    public GameObject help;

    public UserDataController userDataController;

    private AudioSource _audioSource;

    protected virtual void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        // Reading Instance creates a GameManager GameObject when the scene has none, so
        // registration always has a target.
        SingletonGameObject<GameManager>.Instance.currentScene = this;
        Debug.Log(string.Format("[Scene] {0} started", sceneName));

        // A null or empty list, or a null first entry, leaves the scene without a state and sends
        // no change-state event.
        if (states != null && states.Count > 0 && states[0] != null)
        {
            ChangeState(states[0]);
        }
    }

    /// <summary>
    /// state must not be null. InitState runs before the event, so lock triggers see the state
    /// already set up. Two states of the same class report the same name.
    /// </summary>
    public void ChangeState(SceneStateBase state)
    {
        Debug.Log(string.Format("[Scene] {0} enters state {1}", sceneName, state.GetType().Name));
        state.InitState();
        HandleSceneEvent(new SceneEventDataChangeState(state.GetType().Name));
    }

    public virtual void HandleSceneEvent(SceneEventData sceneEventData)
    {
        // Unlike Instance, exists only searches the scene and never creates a lock manager, so
        // events are dropped when none is present.
        if (SingletonGameObject<AppLockManager>.exists)
        {
            SingletonGameObject<AppLockManager>.Instance.HandleSceneEvent(sceneEventData);
        }
    }

    public void PlayAudio(string audioId)
    {
        if (string.IsNullOrEmpty(audioId))
        {
            Debug.LogWarning("[Scene] PlayAudio with an empty audio id");
            return;
        }

        // The AudioSource is looked up once and then reused; one is added if the object has none.
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
            if (_audioSource == null)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        // For example, "click" loads Resources/Audio/click. PlayOneShot lets clips overlap instead
        // of cutting each other off.
        AudioClip clip = Resources.Load<AudioClip>(AUDIO_FOLDER + audioId);
        if (clip == null)
        {
            Debug.LogWarning("[Scene] Audio not found: " + audioId);
            return;
        }
        _audioSource.PlayOneShot(clip);
    }

    public void DeactivateButtons()
    {
        SetButtonsInteractable(false);
    }

    public void ActivateButtons()
    {
        SetButtonsInteractable(true);
    }

    public void DeactivateHelp()
    {
        SetHelpActive(false);
    }

    public void ActivateHelp()
    {
        SetHelpActive(true);
    }

    public UserDataController GetUserDataController()
    {
        // A controller assigned in the inspector is kept; otherwise one is made on the first call
        // and reused afterwards.
        if (userDataController == null)
        {
            userDataController = new UserDataController();
        }
        return userDataController;
    }

    protected virtual void OnDestroy()
    {
        // The exists check avoids creating a GameManager during teardown. The equality check keeps
        // a newer scene that has already registered from being unset.
        if (SingletonGameObject<GameManager>.exists && SingletonGameObject<GameManager>.Instance.currentScene == this)
        {
            SingletonGameObject<GameManager>.Instance.currentScene = null;
        }
    }

    private void SetButtonsInteractable(bool interactable)
    {
        if (buttons == null)
        {
            return;
        }

        // Null slots in the array are skipped.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i] != null)
            {
                buttons[i].interactable = interactable;
            }
        }
    }

    private void SetHelpActive(bool active)
    {
        if (help != null)
        {
            help.SetActive(active);
        }
    }
}
