/*
 * Fills a DataMaterial's material and sprite from a UI Image, taken from targetImage or else from
 * this GameObject, keeping any field that is already set.
 */
using UnityEngine;
using UnityEngine.UI;

//*********************************
//  AutoDataMaterialFromImage.
//*********************************
public class AutoDataMaterialFromImage : DataMaterial
{
    public Image targetImage;

    protected override void Awake()
    {
        base.Awake();

        //////////////////////////
        if (targetImage == null)
        {
            targetImage = GetComponent<Image>();
        }

        //////////////////////////
        if (targetImage == null)
        {
            // Without an Image there is nothing to copy, so material and sprite stay as they were.
            return;
        }

        //////////////////////////
        if (material == null)
        {
            material = targetImage.material;
        }

        ///////////////////////////////
        // SPRITE
        ///////////////////////////////
        if (sprite == null)
        {
            sprite = targetImage.sprite;
        }
    }
}
