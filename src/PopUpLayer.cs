/*
 * Popup layers open and close by switching their own GameObject on and off, and subclasses fill
 * their Text through ShowLocalizedText. All layers share one static LocalizationAsset, built from
 * the Resources CSV the first time any layer needs a text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.CYNORIX.PopUpsManager
{
    /// <summary>
    /// One popup of a PopUpsSource. Its GameObject is active while it is open.
    /// </summary>
    public class PopUpLayer : PopUpAsset
    {
        private const string LOCALIZATION_RESOURCE = "localization";

        /// <summary>
        /// Stays null until the CSV is found, so a missing resource is searched for again on every
        /// call.
        /// </summary>
        private static LocalizationAsset _localization;

        public PopupDefs popupId;

        public virtual void Open()
        {
            Debug.Log(string.Format("[PopUpLayer] Open {0}", popupId));
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the text of info in the default (first) language of Resources/localization.
        /// </summary>
        protected void ShowLocalizedText(Text text, InfoLocalizationDefs info)
        {
            if (text == null)
            {
                Debug.LogWarning(string.Format("[{0}] text == NULL", GetType().Name));
                return;
            }
            text.text = GetLocalizedText(info);
            Debug.Log(string.Format("[{0}] {1}: {2}", GetType().Name, info, text.text));
        }

        private static string GetLocalizedText(InfoLocalizationDefs info)
        {
            if (_localization == null)
            {
                TextAsset csv = Resources.Load<TextAsset>(LOCALIZATION_RESOURCE);
                if (csv == null)
                {
                    Debug.LogWarning("[PopUpLayer] Resources/" + LOCALIZATION_RESOURCE + " not found");
                    // The enum name is shown instead, so the popup still has readable text.
                    return info.ToString();
                }
                _localization = ScriptableObject.CreateInstance<LocalizationAsset>();
                _localization.localAsset = csv;
                _localization.Parse();
                // If the CSV lists no languages, defaultLanguage keeps whatever value the asset
                // gives it.
                if (_localization.supportedLanguages.Count > 0)
                {
                    _localization.defaultLanguage = _localization.supportedLanguages[0];
                }
            }
            // The enum name is the key looked up in the CSV; for example, a value named X is
            // looked up as "X".
            return _localization.GetLocalizedId(info.ToString(), _localization.defaultLanguage);
        }
    }
}
