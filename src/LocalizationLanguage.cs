/*
 * A language name together with its list of translated items, which starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationLanguage
{
    public string language;

    public List<LocalizationItem> translations = new List<LocalizationItem>();

    public LocalizationLanguage(string language)
    {
        this.language = language;
    }
}
