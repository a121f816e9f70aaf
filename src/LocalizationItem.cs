/*
 * One translated text: a localization id with its translation.
 */
using System;

[Serializable]
public class LocalizationItem
{
    public string id;

    public string translation;

    public LocalizationItem(string id, string translation)
    {
        this.id = id;
        this.translation = translation;
    }
}
