/*
 * Holds the scene's starting choices: a default girl, a default wardrobe, and a list of wardrobes
 * with a preferred starting index. Both getters use the index only when it lies in 1..Count-1 and
 * fall back to 0 otherwise. For example, index 4 with 3 wardrobes gives 0.
 */
using com.CYNORIX.GameManagerFramework.Base;
using System.Collections.Generic;
using UnityEngine;

public class DressupSceneConfig : CustomMono
{
    [RedNull]
    public GirlConfigStatic defaultGirl;

    [RedNull]
    public WardrobeConfigStatic defaultWardrobe;

    public int defaultScrollWardrobeIndex = 0;

    public List<WardrobeConfigStatic> wardrobesConfig;

    public int GetDefaultScrollWardrobeIndex()
    {
        if (defaultScrollWardrobeIndex > 0 && defaultScrollWardrobeIndex < wardrobesConfig.Count)
        {
            return defaultScrollWardrobeIndex;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Always returns an element, so the list must hold at least one wardrobe. An empty or null
    /// list makes this throw.
    /// </summary>
    public WardrobeConfigStatic GetDefaultScrollWardrobe()
    {
        if (defaultScrollWardrobeIndex > 0 && defaultScrollWardrobeIndex < wardrobesConfig.Count)
        {
            return wardrobesConfig[defaultScrollWardrobeIndex];
        }
        else
        {
            return wardrobesConfig[0];
        }
    }

    private void OnDestroy()
    {
    }
}
