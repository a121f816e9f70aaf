using UnityEngine;
using com.CYNORIX.PopUpsManager;

namespace com.CYNORIX.GameManagerFramework.Base
{
    /// <summary>
    /// The game's GUI: opens popups of its popup source from anywhere.
    /// </summary>
    public class MainGUI : SingletonGameObject<MainGUI>
    {
        public PopUpsSource popupSource;

        private InfoLocalizationDefs _pendingInfo;

        public override void Initialize()
        {
            base.Initialize();
            // Made on demand, it takes the scene's popup source.
            if (popupSource == null)
            {
                popupSource = FindObjectOfType<PopUpsSource>();
            }
        }

        public void OpenPopup(PopupDefs popupId)
        {
            if (popupSource == null)
            {
                Debug.LogWarning(string.Format("[MainGUI] popupSource == NULL, {0} not opened", popupId));
                return;
            }
            popupSource.OpenPopUp(popupId);
        }

        /// <summary>
        /// Opens POPUP_INFO and shows the text of info once it has loaded.
        /// </summary>
        public void OpenPopupInfo(InfoLocalizationDefs info)
        {
            if (popupSource == null)
            {
                Debug.LogWarning(string.Format("[MainGUI] popupSource == NULL, info {0} not opened", info));
                return;
            }
            _pendingInfo = info;
            popupSource.OpenPopUp(PopupDefs.POPUP_INFO);
            popupSource.popUpGroupLoaded.RemoveListener(HandlePopupInfoLoaded);
            popupSource.popUpGroupLoaded.AddListener(HandlePopupInfoLoaded);
        }

        private void HandlePopupInfoLoaded(PopUpAsset popup)
        {
            popupSource.popUpGroupLoaded.RemoveListener(HandlePopupInfoLoaded);
            PopUpInfoLayer layer = popupSource.GetPopupLayer(PopupDefs.POPUP_INFO) as PopUpInfoLayer;
            if (layer != null)
            {
                layer.Configure(_pendingInfo);
            }
        }
    }
}
