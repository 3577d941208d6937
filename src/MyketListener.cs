/*
 * Receives string messages from the Myket billing side and turns them into game state: init
 * results set PaymentHelper.initialized, purchase JSON goes to MyketWrapper, and pending steps
 * release SplashController.LockLevel.
 */
using UnityEngine;

public class MyketListener : MonoBehaviour
{
  public void OnInitSuccess(string Message)
  {
    Debug.Log("Hoora, Myket Success");
    PaymentHelper.initialized = true;
  }

  public void OnInitFail(string Message)
  {
    Debug.Log("Shit, Myket Failed: " + Message);
    PaymentHelper.initialized = false;
    SplashController.LockLevel--;
  }

  public void OnBuySuccess(string Message)
  {
    Debug.Log("Myket Buy Success");
    MyketWrapper.Instance.OnMarketPurchase(new MyketWrapper.PurchaseInfo(Message));
  }
  
  public void OnQueryItem(string Message)
  {
    // LockLevel gains one hold per unconsumed item, which a recovery callback releases later, and
    // the query's own hold is dropped. For "3", 1 becomes 3, and three recoveries bring it to 0.
    int numberOfUnConsumedItems = int.Parse(Message);
    Debug.Log("Own UnConsumed Item: " + Message);
    SplashController.LockLevel += numberOfUnConsumedItems;
    SplashController.LockLevel--;
  }
  
  public void OnInventoryQueryFailed(string meesage)
  {
    SplashController.LockLevel--;
  }

  public void OnRecoveryBuySuccess(string Message)
  {
    Debug.Log("Myket Recovery Done ");
    MyketWrapper.Instance.OnMarketPurchase(new MyketWrapper.PurchaseInfo(Message));
    AndroidHelper.Instance.Toast("خرید انجام شد");
    SplashController.LockLevel--;
  }

  public void OnRecoveryBuyFailed(string Message)
  {
    Debug.Log("Recovery Consume Failed: ");
    SplashController.LockLevel--;
  }
}
