using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Guards one scene: it registers with the lock manager, which locks it when the scene's trigger
/// fires and the scene is not purchased.
/// </summary>
public class LockController : CustomMono
{
    public string sceneId;
    public PurchaseDefs purchaseId;

    protected AppLockManager lockManager;
    protected bool _locked;

    protected virtual void Start()
    {
        lockManager = SingletonGameObject<AppLockManager>.Instance;
        lockManager.Register(this);
    }

    protected virtual void OnDestroy()
    {
        if (SingletonGameObject<AppLockManager>.exists)
        {
            SingletonGameObject<AppLockManager>.Instance.Unregister(this);
        }
    }

    protected bool AmIPurchased()
    {
        return SingletonGameObject<PaymentsManager>.Instance.IsPurchased(PurchaseUtils.GetPurchaseId(purchaseId));
    }

    public virtual void Lock()
    {
        _locked = true;
    }

    public virtual void Unlock()
    {
        _locked = false;
    }

    /// <summary>
    /// AmIPurchased for the lock manager.
    /// </summary>
    public bool IsScenePurchased()
    {
        return AmIPurchased();
    }
}
