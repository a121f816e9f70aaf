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
            ShowLocalizedText(text, info);
        }
    }
}
