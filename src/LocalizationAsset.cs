/*
 * Stores translations as one LocalizationLanguage per language, matched by index with
 * supportedLanguages, so entry i of both lists is the same language. Languages and ids can be
 * added one at a time. The whole table can also be rebuilt from semicolon-separated text: its
 * first non-comment line names the languages, and each later line gives an id followed by one
 * translation per language. Lookups can fall back to defaultLanguage, and SaveAsCsv writes the
 * table in the same layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class LocalizationAsset : ScriptableObject
{
	private const char SEP = ';';
	[RedNull]
	public TextAsset localAsset;
    [System.NonSerialized]
    public LocalizationLanguage currentLocalization;
    
    public List<string> supportedLanguages = new List<string>();
    public string defaultLanguage = string.Empty;
    

    [SerializeField]
    public List<LocalizationLanguage> localizationList = new List<LocalizationLanguage>();

    public bool trimStrings = true;
    public bool trimQuote = true;
    public bool appendQuote = true;


	public void AddLanguage(string language)
	{
		if(SupportLanguage(language))
		{
			Debug.LogWarning(string.Format("[LocalizationAsset] Language {0} already exits!!!", language));
		}else{
			LocalizationLanguage lan = new LocalizationLanguage(language);
			// The new language gets an empty entry for every id known to any language, so each id
			// has a field for it on export.
			List<string> translationIds = GetAllLanguagesIds();
			for(int i = 0; i < translationIds.Count; i++)
			{
				lan.translations.Add(new LocalizationItem(translationIds[i], string.Empty));
			}
			localizationList.Add(lan);
			supportedLanguages.Add (language);
			Debug.Log(string.Format("[LocalizationAsset] Added {0} language", language));
		}
	}

	public void RemoveLanguage(string language)
	{
		if(SupportLanguage(language))
		{
           int index = supportedLanguages.IndexOf(language);
           if(index != -1)
           {
           	  supportedLanguages.RemoveAt(index);
              // The same index is removed from both lists, which relies on them staying matched.
              localizationList.RemoveAt(index);
           }
		}
	}

    public void AddTranslation(string id)
    {
        for (int i = 0; i < localizationList.Count; i++)
        {
            // Languages that already hold the id are skipped, so calling this again adds no
            // duplicates.
            if (!ExistsLocalizedId(id, localizationList[i].language))
            {
                localizationList[i].translations.Add(new LocalizationItem(id, string.Empty));
            }
        }

    }

    public bool SupportLanguage(string language)
    {
        return supportedLanguages.Contains(language);
    }

    public bool ExistsLocalizedId(string id, string language)
    {
        bool result = false;
        int index = supportedLanguages.IndexOf(language);
        if (index == -1)
        {
            return false;
        }
        else
        {
            int j = 0;
            // Stops at the first matching id.
            while (!result && j < localizationList[index].translations.Count)
            {
                if (id == localizationList[index].translations[j].id)
                {
                    result = true;
                }
                j++;
            }
        }
        return result;
    }

    public string GetLocalizedId(string id, string language, bool useDefaultIfDoesNotExist = true)
    {
        string result = string.Empty;

        if (!SupportLanguage(language))
        {
            Debug.LogWarning(string.Format("[LocalizationAsset] Language {0} not supported. Using {1}", language, defaultLanguage));
            if (!useDefaultIfDoesNotExist)
            {
                return string.Empty;
            }
            else
            {
                language = defaultLanguage;
            }
        }

        // If defaultLanguage is itself not supported, index is -1 and the empty string is
        // returned.
        int index = supportedLanguages.IndexOf(language);

        if (index == -1)
        {
            Debug.LogWarning("[LocalizationAsset] No Default language???");
            return string.Empty;
        }
        else
        {
            // A missing id gives the empty string; if an id appears twice, the first entry wins.
            for (int i = 0; i < localizationList[index].translations.Count; i++)
            {
                if (id == localizationList[index].translations[i].id)
                {
                    result = localizationList[index].translations[i].translation;
                    break;
                }
            }
        }

        return result;
    }

    public List<string> GetAllLanguagesIds()
    {
        List<string> result = new List<string>();

        for (int i = 0; i < localizationList.Count; i++)
        {
            LocalizationLanguage locale = localizationList[i];
            for (int j = 0; j < locale.translations.Count; j++)
            {
                // Ids come out in first-seen order, language by language, with no repeats.
                if (!result.Contains(locale.translations[j].id))
                {
                    result.Add(locale.translations[j].id);
                }
            }
        }

        return result;
    }

	public void Parse()
	{
		if(this.localAsset != null)
		{
			Parse(localAsset.text);
		}
	}

    private bool IsEmptyOrComment(string line)
    {
        if (string.IsNullOrEmpty(line))
        {
            return true;
        }

        // Only lines that begin with the marker count, so leading spaces turn a comment into data.
        if (line.StartsWith("//") || line.StartsWith("#"))
        {
            return true;
        }

        return false;
    }

    private bool IsFreeOfErrors(string text)
    {
        bool result = false;
        bool headerParsed = false;

        // A carriage return left at the end of a line lands in the last column, which Parse trims.
        string[] lines = text.Split('\n');

        string[] translations = null;

        int numColumns = 0;
        int numCorrectLines = 0;

        for (int i = 0; i < lines.Length; i++)
        {
           
            if (!IsEmptyOrComment(lines[i]))
            {
                if (!headerParsed)
                {
                    translations = lines[i].Split(SEP);
                    // The count excludes the id column: header "ID;en;es" gives 2, so every data
                    // line must split into exactly 3 parts.
                    numColumns = translations.Length - 1;
                    headerParsed = true;
                    result = true;
                }
                else
                {
                    translations = lines[i].Split(SEP);

                    if ((translations.Length - 1) == numColumns)
                    {
                        numCorrectLines ++;
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("[LocalizationAsset] Parsing error in Line {0}", i + 1));
                        // One bad line makes the result false even if later lines are fine; text
                        // with no header line is also false.
                        result = false;
                    }
                }
            }
        }
           
        return result;
    }

    public void Parse(string text)
    {
        bool supportedLanguagesParsed = false;

        string[] lines = text.Split('\n');

        string[] translations = null;

        // Text with errors leaves the current tables untouched; otherwise both lists are cleared
        // and rebuilt.
        if(IsFreeOfErrors(text))
        {            
            localizationList.Clear();

            for (int i = 0; i < lines.Length; i++)
            {
                if (!IsEmptyOrComment(lines[i]))
                {
                    if (!supportedLanguagesParsed)
                    {
                        supportedLanguages.Clear();
                        translations = lines[i].Split(SEP);
                        // Column 0 is the id heading and is skipped.
                        for (int j = 1; j < translations.Length; j++)
                        {
                            supportedLanguages.Add(translations[j].Trim());
                            localizationList.Add(new LocalizationLanguage(translations[j].Trim()));
                        }
                        supportedLanguagesParsed = true;
                    }
                    else
                    {
                        translations = lines[i].Split(SEP);

                        for (int j = 1; j < translations.Length; j++)
                        {
                            // The id is not trimmed but translations are, so " key" and "key"
                            // become different ids.
                            LocalizationItem localizationItem = new LocalizationItem(translations[0], translations[j].Trim());
                            // Column j goes to language j-1, which the column check above ensures
                            // exists.
                            localizationList[j - 1].translations.Add(localizationItem);

                        }
                    }
                }
            }
        }
    }

    public void SaveAsCsv(string path)
    {
        List<string> allIds = GetAllLanguagesIds();
        StringBuilder sb = new StringBuilder();
        // This first line starts with //, so Parse skips it when the file is read back.
        sb.AppendFormat("// Generated CSV {0}\n", DateTime.Now.ToString());
        // With no languages, only the comment line is written.
        if (this.supportedLanguages.Count > 0)
        {
            // The space written after each separator is removed by the trims in Parse.
            sb.AppendFormat("ID{0} ", SEP);

            for (int i = 0; i < supportedLanguages.Count - 1; i++)
            {

                sb.AppendFormat("{0}{1} ", supportedLanguages[i], SEP);
            }

            sb.AppendFormat("{0}\n", supportedLanguages[supportedLanguages.Count - 1]);


            for (int i = 0; i < allIds.Count; i++)
            {
                sb.AppendFormat("{0}{1} ", allIds[i], SEP);
                for (int j = 0; j < supportedLanguages.Count - 1; j++)
                {
                    // Each field holds that language's own text; an id missing in a language gives
                    // an empty field.
                    sb.AppendFormat("{0}{1} ", GetLocalizedId(allIds[i], supportedLanguages[j], false), SEP);
                }
                sb.AppendFormat("{0}\n", GetLocalizedId(allIds[i], supportedLanguages[supportedLanguages.Count - 1], false));
            }
        }

        IOUtils.WriteFile(path, sb.ToString());
    }
}
