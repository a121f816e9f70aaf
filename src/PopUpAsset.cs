using UnityEngine;

namespace com.CYNORIX.PopUpsManager
{
    /// <summary>
    /// A loaded popup, as PopUpsSource.popUpGroupLoaded hands it to its listeners.
    /// </summary>
    public class PopUpAsset : MonoBehaviour
    {
    }
}
