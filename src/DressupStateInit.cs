/*
 * On state entry, rebuilds the wardrobe scroll first and then dresses the puppet with the
 * configured default girl.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class DressupStateInit : SceneStateBase
{
    [RedNull]
    public DressupSceneConfig sceneConfig;

    [RedNull]
    public DressupSetup sceneSetup;

    public override void InitState()
    {
        sceneSetup.RebuildWardrobesScroll();
        sceneSetup.SetupGirl(sceneConfig.defaultGirl);
    }
}
