using UnityEngine;
using UnityEngine.UI;

namespace com.CYNORIX.PopUpsManager
{
    /// <summary>
    /// A message with one button, which closes it.
    /// </summary>
    public class PopUpInfoLayer : PopUpLayer
    {
        public Text text;

        public void Configure(InfoLocalizationDefs info)
        {
            if (text == null)
            {
                Debug.LogWarning("[PopUpInfoLayer] text == NULL");
                return;
            }
            text.text = GetLocalizedText(info);
            Debug.Log(string.Format("[PopUpInfoLayer] {0}: {1}", info, text.text));
        }
    }
}
