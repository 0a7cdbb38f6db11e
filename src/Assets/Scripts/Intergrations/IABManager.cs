/*
 * Starts the billing service on request and reports the outcome through two events that carry this
 * manager's GameObject. Initialize passes OnBillingInitialized to BillingService.Initialize, and
 * that callback raises OnInitSucceed or OnInitFailed, skipping an event that has no subscriber.
 * The static Instance points to the last manager that was constructed or awakened.
 */
using UnityEngine;
using Billing;

/// <summary>
/// In-app purchase: starts the billing service and tells the menu whether it is available.
/// </summary>
public class IABManager : MonoBehaviour
{
    public UIEventHandler OnInitSucceed;
    public UIEventHandler OnInitFailed;

    // Singleton
    private static IABManager _Instance;
    public IABManager()
    {
        _Instance = this;
    }

    void Awake()
    {
        _Instance = this;
    }

    public static IABManager Instance
    {
        get
        {
            return _Instance;
        }
    }

    public void Initialize()
    {
        BillingService.Initialize(OnBillingInitialized);
    }

    private void OnBillingInitialized(BillingResult result)
    {
        if (result.IsSuccess)
        {
            if (OnInitSucceed != null)
            {
                OnInitSucceed(gameObject);
            }
        }
        else
        {
            if (OnInitFailed != null)
            {
                OnInitFailed(gameObject);
            }
        }
    }
}
