/*
 * Drives the Billing singleton from a debug screen. Start initialises it with a key string and
 * subscribes three handlers that only log what arrives. OnGUI draws three stacked buttons that
 * request restore, purchase and detail for one fixed item identifier.
 */
using UnityEngine;
using System.Text;

public class BillingTestGUI : MonoBehaviour {

    Billing billing;
    void Start()
    {
        billing = Billing.Instance;
        billing.InitGoogle("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
        billing.onBillingItemUpdated += OnDetailsUpdated;
        billing.onPurchaseResult += OnPurchaseItem;
        billing.onRestoredItems += OnRestoreItems;
    }

    public void OnDetailsUpdated(string itemID, string price)
    {
        Debug.Log("OnDetailsUpdated " + itemID + " " + price);
    }

    public void OnPurchaseItem(string itemID, Billing.PurchaseResult resultCode)
    {
        Debug.Log("OnPurchaseItem " + itemID + " " + resultCode);
    }

    public void OnRestoreItems(string[] itemIDs)
    {
        StringBuilder sb = new StringBuilder();
        // Each ID is followed by a space; an empty array logs only the prefix.
        foreach (var itemID in itemIDs)
        {
            sb.Append(itemID);
            sb.Append(" ");
        }
        Debug.Log("OnRestoreItems " + sb.ToString());
    }

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// OnGUI can run several times per frame, but GUI.Button returns true only for the click event,
    /// so one press sends one request.
    /// </summary>
    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 100), "Restore"))
        {
            billing.restoreItems();
        }

        if (GUI.Button(new Rect(10,160,150,100),"Purchase"))
        {
            billing.purchaseItem("slw.satellites");
        }

        if (GUI.Button(new Rect(10, 310, 150, 100), "Detail"))
        {
            billing.getItemDetail("slw.satellites");            
        }
    }
}
