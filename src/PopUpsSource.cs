/*
 * Popup layers are found by popupId in the inspector list, and a stack of opened layers lets
 * ClosePopUp undo the most recent opening. OpenPopUp activates the layer at once but raises
 * popUpGroupLoaded one frame later through a coroutine. IsPopupActive checks the whole list, not
 * the stack, so a layer activated by other code also counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace com.CYNORIX.PopUpsManager
{
    /// <summary>
    /// Holds the scene's popup layers by id. OpenPopUp opens one and raises popUpGroupLoaded a frame
    /// later, so callers add their listener right after the call.
    /// </summary>
    public class PopUpsSource : MonoBehaviour
    {
        public List<PopUpLayer> layers = new List<PopUpLayer>();

        public UnityEvent<PopUpAsset> popUpGroupLoaded = new UnityEvent<PopUpAsset>();

        /// <summary>
        /// Open layers, last opened last.
        /// </summary>
        private List<PopUpLayer> _openLayers = new List<PopUpLayer>();

        public bool IsPopupActive
        {
            get
            {
                for (int i = 0; i < layers.Count; i++)
                {
                    if (layers[i] != null && layers[i].gameObject.activeSelf)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public PopUpLayer GetPopupLayer(PopupDefs popupId)
        {
            for (int i = 0; i < layers.Count; i++)
            {
                // If two layers share an id, the first one in the list wins.
                if (layers[i] != null && layers[i].popupId == popupId)
                {
                    return layers[i];
                }
            }
            return null;
        }

        public void OpenPopUp(PopupDefs popupId)
        {
            PopUpLayer layer = GetPopupLayer(popupId);
            if (layer == null)
            {
                Debug.LogWarning(string.Format("[PopUpsSource] No layer for {0}", popupId));
                return;
            }

            // Remove, then Add, moves a reopened layer to the top so it appears only once on the
            // stack; opening A, B, A leaves [B, A].
            _openLayers.Remove(layer);
            _openLayers.Add(layer);
            layer.Open();
            StartCoroutine(_RaiseLoaded(layer));
        }

        /// <summary>
        /// Closes the last opened layer that is still open.
        /// </summary>
        public void ClosePopUp()
        {
            // Entries that were closed elsewhere or destroyed are popped and skipped until an open
            // one is found. With [A, B], where B was closed directly, one call drops B and closes
            // A. An empty stack does nothing.
            for (int i = _openLayers.Count - 1; i >= 0; i--)
            {
                PopUpLayer layer = _openLayers[i];
                _openLayers.RemoveAt(i);
                if (layer != null && layer.gameObject.activeSelf)
                {
                    layer.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// The coroutine runs on this component, so its GameObject must be active when OpenPopUp is
        /// called.
        /// </summary>
        private IEnumerator _RaiseLoaded(PopUpLayer layer)
        {
            yield return null;
            popUpGroupLoaded.Invoke(layer);
        }
    }
}
