using UnityEngine;
using UnityEngine.UI;

namespace com.CYNORIX.PopUpsManager
{
    /// <summary>
    /// A question with OK and Cancel. Each answer closes the layer, which drops its handlers, then
    /// raises its event, so every opening has listeners of its own.
    /// </summary>
    public class PopupConfirmationLayer : PopUpLayer
    {
        public Text text;

        public delegate void OnOkClickedDelegate();
        public event OnOkClickedDelegate OnOkClicked;

        public delegate void OnCancelClickedDelegate();
        public event OnCancelClickedDelegate OnCancelClicked;

        public void Configure(InfoLocalizationDefs info)
        {
            ShowLocalizedText(text, info);
        }

        public void OkClicked()
        {
            OnOkClickedDelegate handler = OnOkClicked;
            Close();
            if (handler != null)
            {
                handler();
            }
        }

        public void CancelClicked()
        {
            OnCancelClickedDelegate handler = OnCancelClicked;
            Close();
            if (handler != null)
            {
                handler();
            }
        }

        public override void Close()
        {
            OnOkClicked = null;
            OnCancelClicked = null;
            base.Close();
        }
    }
}
