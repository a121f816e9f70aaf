/*
 * Plays this object's audio each time the MakeUpZone on the same GameObject raises OnRunZone,
 * subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Makes sure the zone is present, so the GetComponent call in Start finds it.
/// </summary>
[RequireComponent(typeof(MakeUpZone))]
public class OnMakeUpRunZoneAudioTrigger : BasicAudioTrigger
{
    private MakeUpZone makeUpZone;

	//----------------------------
	// Mono
	//----------------------------
	
	protected override void Start()
	{
		base.Start();

        makeUpZone = GetComponent<MakeUpZone>();
        if (makeUpZone != null)
        {
            makeUpZone.OnRunZone += OnRunZone;
        }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

        if (makeUpZone != null)
        {
            makeUpZone.OnRunZone -= OnRunZone;
        }
	}

    //----------------------------
    // Private: OnRunZone
    //----------------------------

    private void OnRunZone()
    {
        PlayAudio();
    }
	
}
