/*
 * Creates a PaymentItems instance on start. A static flag makes the restore-start and
 * restore-finish callbacks raise and lower SplashController.LockLevel by one per restore.
 */
using UnityEngine;

public class PaymentStartUp : MonoBehaviour {

    private static bool restoringTransactions = false;

    private void Start() {
        InitItems();
    }

    public static void InitItems() {
        PaymentItems paymentItems = new PaymentItems();
    }

    private static void OnTransactionRestoringStarted() {
        // The flag stops repeated start callbacks from raising the lock more than once.
        if (!restoringTransactions) {
            SplashController.LockLevel++;
            restoringTransactions = true;
        }
    }

    private static void OnTransactionRestoringFinished(bool success) {
        if (restoringTransactions) {
            SplashController.LockLevel--;
            restoringTransactions = false;
        }
    }

    private void OnDestroy() {
    }
}
