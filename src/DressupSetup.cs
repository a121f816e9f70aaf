/*
 * Builds the wardrobe and garment scrolls of the dressup scene from DressupSceneConfig and swaps
 * the garment scroll with an out and in animation when another wardrobe is chosen.
 * RebuildWardrobesScroll fills the wardrobe scroll, selects the default index and builds the
 * garments for the default wardrobe. Later wardrobe choices come through
 * RebuildGarmentsScrollAnim. Idle checks defer to the garment controller and to
 * DressupMainActionZone's girl flag, and girl setup is passed through to that zone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class DressupSetup : CustomMono
{
    [RedNull]
    public DressupMainActionZone dressupMainActionZone;

    [RedNull]
    public DressupSceneConfig dressupConfig;
    
    [RedNull]
    public DressupActionObjectController wardrobesController;

    [RedNull]
    public DressupActionObjectController garmentsController;

    [RedNull]
    public DressupActionObjectController girlsController;

    [RedNull]
    public Animator garmentsScrollAnimator;
    private const string GARMENT_DO_IN = "GarmentScrollDoIn";
    private const string GARMENT_DO_OUT = "GarmentScrollDoOut";
    private bool _isGarmentsScrollSettingUp;

    /// <summary>
    /// Busy state is left to the garment controller itself.
    /// </summary>
    public bool IsGarmentScrollIdle()
    {
        return garmentsController.IsIdle();
    }

    public bool IsGirlsScrollIdle()
    {
        return !dressupMainActionZone.IsGirlBeingSetup;
    }

    /// <summary>
    /// The default index is used both to build the scroll and to mark the selected wardrobe, so the
    /// highlight and the garments shown start in agreement.
    /// </summary>
    public void RebuildWardrobesScroll()
    {
        wardrobesController.RebuildWardrobesScroll(dressupConfig.wardrobesConfig, dressupConfig.GetDefaultScrollWardrobeIndex());
        wardrobesController.SelectActiveWardrobe(dressupConfig.GetDefaultScrollWardrobeIndex());
        RebuildGarmentsScroll(dressupConfig.GetDefaultScrollWardrobe());
    }

    /// <summary>
    /// A rebuild asked for while the controller is busy is dropped, not queued.
    /// </summary>
    public void RebuildGarmentsScroll(WardrobeConfigStatic wardrobeConfig)
    {
        if (garmentsController.IsIdle())
        {
            garmentsController.RebuildGarmentsScroll(wardrobeConfig);
        }
    }

    /// <summary>
    /// Both guards must pass: the animation must not be running already and the garment controller
    /// must be idle.
    /// </summary>
    public void RebuildGarmentsScrollAnim(WardrobeConfigStatic wardrobeConfig)
    {
        if (!_isGarmentsScrollSettingUp && garmentsController.IsIdle())
        {
            StartCoroutine("_RebuildGarmentScrollAnim", wardrobeConfig);
        }
    }

    /// <summary>
    /// The buttons of GameManager's current scene stay off from the scroll out animation until the
    /// in animation ends.
    /// </summary>
    private IEnumerator _RebuildGarmentScrollAnim(WardrobeConfigStatic wardrobeConfig)
    {
        Scene scene = SingletonGameObject<GameManager>.Instance.currentScene;
        if (scene != null)
        {
            scene.DeactivateButtons();
        }
        _isGarmentsScrollSettingUp = true;
        if (garmentsScrollAnimator != null)
        {
            garmentsScrollAnimator.Play(GARMENT_DO_OUT, 0);
            yield return StartCoroutine(garmentsScrollAnimator.WhilePlaying(GARMENT_DO_OUT));
        }

        RebuildGarmentsScroll(wardrobeConfig);
        // Lets the rebuilt scroll go through one frame before it animates back in.
        yield return new WaitForEndOfFrame();

        if (garmentsScrollAnimator != null)
        {
            garmentsScrollAnimator.Play(GARMENT_DO_IN, 0);
            yield return StartCoroutine(garmentsScrollAnimator.WhilePlaying(GARMENT_DO_IN));
        }

        if (scene != null)
        {
            scene.ActivateButtons();
        }
        _isGarmentsScrollSettingUp = false;
    }

    /// <summary>
    /// Skips the call when either the zone or the config is null, so SetupGirl on the zone is never
    /// reached with a null config from here.
    /// </summary>
    public void SetupGirl(GirlConfigStatic girlConfig)
    {
        if (dressupMainActionZone != null && girlConfig != null)
        {
            dressupMainActionZone.SetupGirl(girlConfig);
        }
    }
}

/// <summary>
/// Pairs a hair variant with its GameObject; [Serializable] lets Unity store and show it when it is
/// a field of a serialized object.
/// </summary>
[Serializable]
public class HairVariantConfig
{
    public HairVariant hairVariant;
    public GameObject gameObject;
}
