/*
 * Turns drops on the dressup play area into scene changes. A wardrobe drop rebuilds the garment
 * scroll through DressupSetup, a girl drop swaps the puppet behind a curtain animation, and a
 * photo drop opens a confirmation popup that can lead into a photo session. Garment choices arrive
 * through the public SetupGarment, which counts total and distinct garments for the scene
 * objectives. Wardrobe, girl, garment and finished-photo actions raise one shared action counter,
 * and each increment is reported to the scene. Scene buttons go off while a curtain or photo
 * session runs and come back when it ends, and popup and photo handlers are subscribed on demand
 * and removed again in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using com.CYNORIX.GameManagerFramework.Base;
using com.CYNORIX.PopUpsManager;

/// <summary>
/// Action zone of the dressup scene; it reacts to ActionObject drops by their type and owns the
/// counters reported to DressupScene.
/// </summary>
public class DressupMainActionZone : ActionZone
{
    [RedNull]
    public DressupScene scene;
    
    [RedNull]
    public DressupSetup sceneSetup;

    [RedNull]
    public PuppetSetup puppetSetup;

    [RedNull]
    public PopUpsSource popupSource;

    // Photo session
    [RedNull]
    public PhotoSessionManager photoSessionManager;
    /// <summary>
    /// Delay passed to PhotoSessionManager.StartPhotoSession when the player confirms the photo
    /// popup.
    /// </summary>
    public float timeToStartPhotoSession = 1.0f;

    // Audio
    public string audioIdDropInZone;
    /// <summary>
    /// Played at the start of _SetupGirl, after buttons are deactivated.
    /// </summary>
    public string audioIdTouchGirlButton;

    // Animations
    public Animator curtainAnimator;
    /// <summary>
    /// Animator state names played on layer 0 by both _SetupGirl and _SetupDefaultWardrobe; they
    /// must match states in curtainAnimator's controller.
    /// </summary>
    private const string CURTAIN_DO_IN = "CurtainDoIn";
    private const string CURTAIN_DO_OUT = "CurtainDoOut";

    // control variables
    private bool _isGirlBeingSetup;
    /// <summary>
    /// Total rises on every accepted garment, unique only the first time a garment id is seen, so
    /// the two are equal until a garment is reused.
    /// </summary>
    private int _totalGarmentCounter;
    private int _uniqueGarmentCounter;
    /// <summary>
    /// Shared by wardrobe, girl, garment and finished-photo actions; each increment is followed by
    /// SendActionEvent.
    /// </summary>
    private int _totalActionCounter;
    /// <summary>
    /// Ids of garments already applied, used to decide whether a garment raises the unique counter.
    /// </summary>
    private List<string> usedGarments;

    /// <summary>
    /// Read by DressupSetup.IsGirlsScrollIdle, so the girls scroll counts as busy for the whole
    /// curtain sequence.
    /// </summary>
    public bool IsGirlBeingSetup { get { return _isGirlBeingSetup; } }

    /// <summary>
    /// The list is created here, before any SetupGarment call can reach it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        usedGarments = new List<string>();
    }

    /// <summary>
    /// Handlers may still be registered if the zone is destroyed while a popup is loading or a
    /// session runs, so each one is detached here.
    /// </summary>
    void OnDestroy()
    {
        usedGarments = null;

        if (popupSource != null)
        {
            popupSource.popUpGroupLoaded.RemoveListener(HandlePhotoPopupConfirmationLoaded);
        }

        if (photoSessionManager != null)
        {
            photoSessionManager.OnPhotoSessionFinished -= EndPhotoSession;
            photoSessionManager.OnSavingInGalleryFail -= FailPhotoSession;
        }
    }

    /// <summary>
    /// Each branch looks up the object's DataToolConfigStatic and casts its config to the type
    /// expected for that branch; a missing component or a wrong config type logs a warning and
    /// counts nothing.
    /// </summary>
    public override void DoActionWithActionObject(ActionObject actionObject)
    {
        if (actionObject.type == ActionObjectType.WARDROBE)
        {
            DataToolConfigStatic dataTool = actionObject.GetComponent<DataToolConfigStatic>();
            if (dataTool == null)
            {
                Debug.LogWarning(string.Format("[DressupMainController] actionObject {0} has no data", actionObject.gameObject.name));
                return;
            }

            WardrobeConfigStatic wardrobeConfig = dataTool.toolConfigStatic as WardrobeConfigStatic;
            if (wardrobeConfig == null)
            {
                Debug.LogWarning(string.Format("[DressupMainController] actionObject {0} has no Wardrobe valid data", actionObject.gameObject.name));
                return;
            }
            // The wardrobe is only rebuilt while the garment controller is idle, but the action
            // below is counted even when the rebuild is skipped.
            if (sceneSetup.garmentsController.IsIdle())
            {
                SetupWardrobe(wardrobeConfig);
            }

            _totalActionCounter++;
            SendActionEvent();
        }
        else if (actionObject.type == ActionObjectType.GIRL)
        {
            DataToolConfigStatic dataTool = actionObject.GetComponent<DataToolConfigStatic>();
            if (dataTool == null)
            {
                Debug.LogWarning(string.Format("[DressupMainController] actionObject {0} has no data", actionObject.gameObject.name));
                return;
            }

            GirlConfigStatic girlConfig = dataTool.toolConfigStatic as GirlConfigStatic;
            if (girlConfig == null)
            {
                Debug.LogWarning(string.Format("[DressupMainController] actionObject {0} has no Girl valid data", actionObject.gameObject.name));
                return;
            }

            SetupGirlAnim(girlConfig);
            _totalActionCounter++;
            SendActionEvent();
        }
        else if (actionObject.type == ActionObjectType.PHOTO)
        {
            // A photo drop is not counted here; it counts only when the session finishes, in
            // EndPhotoSession.
            InitPhotoSession();
        }
    }

    /// <summary>
    /// Applies the girl at once, with no curtain, button lock or counting; DressupSetup.SetupGirl
    /// calls it.
    /// </summary>
    public void SetupGirl(GirlConfigStatic girlConfig)
    {
        if (puppetSetup == null)
        {
            Debug.LogWarning("[DressUpMainActionZone] puppetSetup == NULL");
            return;
        }

        if (girlConfig == null)
        {
            Debug.LogWarning("[DressUpMainActionZone] girlConfig == NULL");
            return;
        }

        puppetSetup.SetupGirl(girlConfig);
    }

    /// <summary>
    /// A girl drop that arrives while a previous curtain sequence runs is ignored here, though
    /// DoActionWithActionObject still counts it.
    /// </summary>
    private void SetupGirlAnim(GirlConfigStatic girlConfig)
    {
        if (puppetSetup == null)
        {
            Debug.LogWarning("[DressUpMainActionZone] puppetSetup == NULL");
            return;
        }

        if (girlConfig == null)
        {
            Debug.LogWarning("[DressUpMainActionZone] girlConfig == NULL");
            return;
        }

        if (!_isGirlBeingSetup)
        {
            StartCoroutine("_SetupGirl", girlConfig);
        }
    }

    /// <summary>
    /// Runs curtain in, puppet swap, one frame wait, then curtain out; buttons stay off and the
    /// busy flag stays set for that whole span.
    /// </summary>
    private IEnumerator _SetupGirl(GirlConfigStatic girlConfig)
    {
        Debug.Log( string.Format("[DressupMainActionZone] Setup Girl {0}", girlConfig.id) );

        // The flag is set before the first yield, so a second drop in the same frame already sees
        // the sequence as running.
        _isGirlBeingSetup = true;
        scene.DeactivateButtons();
        scene.PlayAudio(audioIdTouchGirlButton);

        if (curtainAnimator != null)
        {
            // Curtain in
            curtainAnimator.Play(CURTAIN_DO_IN, 0);
            yield return StartCoroutine(curtainAnimator.WhilePlaying(CURTAIN_DO_IN));
        }

        // Setup puppet
        puppetSetup.SetupGirl(girlConfig);

        // Waits for the end of the current frame so the swapped puppet has been through one frame
        // before the curtain opens.
        yield return new WaitForEndOfFrame();

        if (curtainAnimator != null) 
        {
            // Curtain out
            curtainAnimator.Play(CURTAIN_DO_OUT, 0);
            yield return StartCoroutine(curtainAnimator.WhilePlaying(CURTAIN_DO_OUT));
        }

        scene.ActivateButtons();
        _isGirlBeingSetup = false;
    }

    /// <summary>
    /// Checks the whole config chain up front because _SetupDefaultWardrobe reads defaultWardrobe
    /// without checks.
    /// </summary>
    public void SetupDefaultWardrobe()
    {
        if (sceneSetup == null)
        {
            Debug.LogWarning("[DressupMainActionZone] sceneSetup == NULL");
            return;
        }

        if (sceneSetup.dressupConfig == null)
        {
            Debug.LogWarning("[DressupMainActionZone] sceneSetup.dressupConfig == NULL");
            return;
        }

        if (sceneSetup.dressupConfig.defaultWardrobe == null)
        {
            Debug.LogWarning("[DressupMainActionZone] sceneSetup.dressupConfig.defaultWardrobe == NULL");
            return;
        }

        StartCoroutine("_SetupDefaultWardrobe");
    }

    /// <summary>
    /// Same curtain sequence as _SetupGirl but applies the default wardrobe, and it sets no busy
    /// flag; only the scene buttons are turned off.
    /// </summary>
    private IEnumerator _SetupDefaultWardrobe()
    {
        scene.DeactivateButtons();

        if (curtainAnimator != null)
        {
            // Curtain in
            curtainAnimator.Play(CURTAIN_DO_IN, 0);
            yield return StartCoroutine(curtainAnimator.WhilePlaying(CURTAIN_DO_IN));
        }

        // Setup puppet
        puppetSetup.SetupWardrobe(sceneSetup.dressupConfig.defaultWardrobe);

        yield return new WaitForEndOfFrame();

        if (curtainAnimator != null) 
        {
            // Curtain out
            curtainAnimator.Play(CURTAIN_DO_OUT, 0);
            yield return StartCoroutine(curtainAnimator.WhilePlaying(CURTAIN_DO_OUT));
        }

        scene.ActivateButtons();
    }

    /// <summary>
    /// Hands off to the animated rebuild, which ignores the call while its own rebuild is running
    /// or the garment controller is busy.
    /// </summary>
    private void SetupWardrobe(WardrobeConfigStatic wardrobeConfig)
    {
        if (sceneSetup == null)
        {
            Debug.LogWarning("[DressupMainActionZone] sceneSetup == NULL");
            return;
        }

        if (wardrobeConfig == null)
        {
            Debug.LogWarning("[DressupMainActionZone] wardrobeConfig == NULL");
            return;
        }

        sceneSetup.RebuildGarmentsScrollAnim(wardrobeConfig);
    }

    /// <summary>
    /// Counts the garment, reports the counters, then dresses the puppet; for ids A, B, A in turn,
    /// the totals become 1, 2, 3 and the unique counts 1, 2, 2.
    /// </summary>
    public void SetupGarment(GarmentConfigStatic garmentConfig)
    {
        if (puppetSetup == null)
        {
            Debug.LogWarning("[DressUpMainActionZone] garmentConfig == NULL");
            return;
        }

        if (garmentConfig == null)
        {
            Debug.LogWarning("[DressUpMainActionZone] garmentConfig == NULL");
            return;
        }

        _totalGarmentCounter++;
        if (!usedGarments.Contains(garmentConfig.id))
        {
            _uniqueGarmentCounter++;
            usedGarments.Add(garmentConfig.id);
        }
        _totalActionCounter ++ ;
        SendActionEvent();
        // Objectives are checked with the updated counts before the puppet is changed.
        scene.CheckObjectives(_totalGarmentCounter, _uniqueGarmentCounter);

        puppetSetup.SetupGarment(garmentConfig);
        scene.PlayAudio(audioIdDropInZone);
        scene.PlayAudio("voice_dressup_generic");
    }

    /// <summary>
    /// Wraps the current action count in a scene event for DressupScene.
    /// </summary>
    private void SendActionEvent()
    {
        scene.HandleSceneEvent(new SceneEventDataActionCount(_totalActionCounter));
    }

    /// <summary>
    /// Falls back to MainGUI's popupSource and keeps it in the field for later calls; nothing opens
    /// while no session manager exists or a session is already being processed.
    /// </summary>
    void InitPhotoSession()
    {
        if (popupSource == null)
        {
            popupSource = SingletonGameObject<MainGUI>.Instance.popupSource;
        }

        if (popupSource == null)
        {
            return;
        }

        if (photoSessionManager == null || photoSessionManager.processingPhotoSession)
        {
            return;
        }

        popupSource.OpenPopUp(PopupDefs.POPUP_CONFIRMATION);
        // Removing first keeps only one registration if the photo is dropped again before the
        // popup group loads.
        popupSource.popUpGroupLoaded.RemoveListener(HandlePhotoPopupConfirmationLoaded);
        popupSource.popUpGroupLoaded.AddListener(HandlePhotoPopupConfirmationLoaded);

        scene.DeactivateHelp();
    }

    /// <summary>
    /// Removes itself so it runs once per opening, then fills the confirmation layer with the photo
    /// text and hooks its OK and cancel buttons.
    /// </summary>
    void HandlePhotoPopupConfirmationLoaded(PopUpAsset popupGroup)
    {
        popupSource.popUpGroupLoaded.RemoveListener(HandlePhotoPopupConfirmationLoaded);
        
        PopUpLayer popupLayer = popupSource.GetPopupLayer(PopupDefs.POPUP_CONFIRMATION);
        
        if (popupLayer != null)
        {
            PopupConfirmationLayer popupConfirmation = popupLayer as PopupConfirmationLayer;
            popupConfirmation.Configure(InfoLocalizationDefs.PHOTO_CONFIRMATION);
            popupConfirmation.OnOkClicked += HandelPhotoPopUpConfirmationOK;
            popupConfirmation.OnCancelClicked += HandelPhotoPopUpConfirmationCancel;
        }
    }

    /// <summary>
    /// Does nothing if the session manager is missing or disabled; buttons are turned off until
    /// EndPhotoSession or FailPhotoSession turns them back on.
    /// </summary>
    void HandelPhotoPopUpConfirmationOK()
    {
        if (photoSessionManager==null || !photoSessionManager.isActiveAndEnabled)
        {
            return;
        }

        // Removing before adding keeps a single registration of each handler, whichever outcome
        // the earlier sessions had.
        photoSessionManager.OnPhotoSessionFinished -= EndPhotoSession;
        photoSessionManager.OnPhotoSessionFinished += EndPhotoSession;
        photoSessionManager.OnSavingInGalleryFail -= FailPhotoSession;
        photoSessionManager.OnSavingInGalleryFail += FailPhotoSession;
        scene.DeactivateButtons();
        photoSessionManager.StartPhotoSession(timeToStartPhotoSession);
        
        AnalyticsManager.GetInstance().TrackPhoto();
    }

    /// <summary>
    /// Restores the help that InitPhotoSession turned off.
    /// </summary>
    void HandelPhotoPopUpConfirmationCancel()
    {
        scene.ActivateHelp();
    }

    /// <summary>
    /// Counts the photo as one action and gives the buttons back 0.5 seconds later, then detaches
    /// itself from the finished event.
    /// </summary>
    void EndPhotoSession()
    {
        StartCoroutine(_ActivateSceneAfterDelay(0.5f));
        _totalActionCounter++;
        SendActionEvent();
        scene.ActivateHelp();
        photoSessionManager.OnPhotoSessionFinished -= EndPhotoSession;
    }

    /// <summary>
    /// Opens the info popup, which is filled with the photo error text once it loads, and restores
    /// buttons and help at once, without a delay.
    /// </summary>
    void FailPhotoSession()
    {
        if (popupSource == null)
        {
            return;
        }

        popupSource.OpenPopUp(PopupDefs.POPUP_INFO);
        popupSource.popUpGroupLoaded.RemoveListener(HandleErrorPopupInfoLoaded);
        popupSource.popUpGroupLoaded.AddListener(HandleErrorPopupInfoLoaded);

        scene.ActivateButtons();
        scene.ActivateHelp();

        if (photoSessionManager != null)
        {
            photoSessionManager.OnSavingInGalleryFail -= FailPhotoSession;
        }
    }

    /// <summary>
    /// One-shot like the confirmation handler: it unsubscribes first, then sets the error text on
    /// the info layer.
    /// </summary>
    void HandleErrorPopupInfoLoaded(PopUpAsset popupGroup)
    {
        popupSource.popUpGroupLoaded.RemoveListener(HandleErrorPopupInfoLoaded);

        PopUpLayer popupLayer = popupSource.GetPopupLayer(PopupDefs.POPUP_INFO);

        if (popupLayer != null)
        {
            PopUpInfoLayer popupInfo = popupLayer as PopUpInfoLayer;
            popupInfo.Configure(InfoLocalizationDefs.PHOTO_ERROR);
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay follows Time.timeScale.
    /// </summary>
    IEnumerator _ActivateSceneAfterDelay(float waitTime)
    {
		yield return new WaitForSeconds(waitTime);
        
        scene.ActivateButtons();

        yield return null;
    }
}
