/*
 * Lock-screen button whose action opens the store through its owning LockControllerScene, or logs
 * a warning and stops if the controller is another type.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockScenePurchaseMode : LockUIButton
{
    public override void DoAction ()
    {
        LockControllerScene lockControllerScene = lockController as LockControllerScene;

        if (lockControllerScene == null)
        {
            Debug.LogWarning("[LockScenePurchaseMode] lockController as LockControllerScene == NULL");
            return;
        }

        lockControllerScene.DoActionShowStore();
    }
}
