/*
 * Lazily creates one wrapper around the Java class com.mykethelper.payment.MyketHelper and
 * forwards init and buy calls to its static methods. Creating the instance also builds a
 * persistent MyketListener object that receives results, which reach callers as PurchaseInfo
 * through the OnMarketPurchase delegate.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class MyketWrapper
{
    private static MyketWrapper instance;
    private AndroidJavaClass MyketClass;
    /// <summary>
    /// Starts as a no-op so the listener can invoke it before any handler is assigned.
    /// </summary>
    public Action<PurchaseInfo> OnMarketPurchase = a => { };

    private MyketWrapper()
    {
        MyketClass = new AndroidJavaClass("com.mykethelper.payment.MyketHelper");
        return;
    }

    public static MyketWrapper Instance
    {
        get
        {
            // On first access a found MyketListener object is destroyed and replaced by a fresh
            // one that survives scene loads.
            if (instance == null)
            {
                instance = new MyketWrapper();
                MyketListener listener = UnityEngine.GameObject.FindObjectOfType<MyketListener>();
                if (listener != null)
                    UnityEngine.Object.Destroy(listener.gameObject);
								
                GameObject go = new GameObject("MyketListener");
                UnityEngine.Object.DontDestroyOnLoad(go);
                go.AddComponent<MyketListener>();
            }
            return instance;
        }
    }
    
    public void SetUpIAB(string Base64EncodedPublicKey)
    {
      Debug.Log("Here");
      // Holds the splash lock until the listener reports an init result; if the Java call throws,
      // the hold is released before the exception is rethrown.
      SplashController.LockLevel++;
      try
      {
        MyketClass.CallStatic("Init", Base64EncodedPublicKey);
      }
      catch (Exception e)
      {
        SplashController.LockLevel--;
        throw e;
      }
    }

    public void Buy(string SKU,string payLoad, bool Consumeable = true)
    {
        MyketClass.CallStatic("Buy", SKU, payLoad, Consumeable);
    }
    
    public class PurchaseInfo
    {
      public string orderID;
      public string packageName;
      public string productId;
      public string PurchaseTime;
      public string developerPayload;
      public string purchaseToken;

      public PurchaseInfo(string json)
      {
        var N = JSON.Parse(json);
        orderID = N["orderId"];
        packageName = N["packageName"];
        productId = N["productId"];
        PurchaseTime = N["purchaseTime"];
        developerPayload = N["developerPayload"];
        purchaseToken = N["purchaseToken"];
      }
    }
}
