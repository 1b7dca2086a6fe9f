/*
 * A restore-purchases control that removes itself on Android and forwards Reset to IAPSystem.
 */
using UnityEngine;

public class RestorePurchase : MonoBehaviour
{
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Destroy(gameObject);
        }
    }

    public void Reset()
    {
        IAPSystem.RestorePurchases();
    }
}
