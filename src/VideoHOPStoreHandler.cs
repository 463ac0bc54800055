/*
 * Sets up in-app purchasing for the subscription products listed in productIDs and builds one
 * store row per product once the store reports it is ready. Awake registers the products and
 * starts initialization. OnInitialized keeps the controller and calls Buy, which clones the item
 * prefab for each product and lets ToggleItemInput hide rows that are already owned. A buy press
 * reads the product ID under VideoHOPStoreBuyButtonDetector.activeButton and asks the store to
 * purchase it; ProcessPurchase then confirms to the user and hides the bought row. Whenever no
 * store row is left active, the store button itself is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// Handles buttons and text processing for the shopping menu and in-app purchases.
/// </summary>
public class VideoHOPStoreHandler : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Constructs product IDs and contents.
    /// </summary>
    private void Awake()
    {
        // Every ID is registered as a subscription; initialization runs asynchronously and reports
        // back through OnInitialized or OnInitializeFailed.
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Begin to configure our connection to Purchasing
        foreach (string productID in productIDs)
        {
            builder.AddProduct(productID, ProductType.Subscription);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// If the user is registered, show the in-app purchase panel. Otherwise show the shopping panel.
    /// </summary>
    public void DirectToStore()
    {
        // Registered devices go to the in-app purchase panel, and all others go to the shopping
        // panel.
        if (productRegistrationHandler.IsPreviouslyRegisteredDevice())
        {
            editorUIControl.ShowInAppPurchasePanel();
        }
        else
        {
            editorUIControl.ShowShoppingPanel();
        }
    }

    /// <summary>
    /// Setup function to call once the purchasing module is initialized.
    /// </summary>
    /// <param name="controller">The store contents.</param>
    /// <param name="extensions">Extensions used to access all functionality.</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Until this runs, m_StoreController is null and PurchaseItem does nothing.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Rows are built only after initialization succeeds, so a failed initialization leaves the
        // store without items.
        Buy();
    }

    /// <summary>
    /// Prints failure message if contents were not initialized.
    /// </summary>
    /// <param name="error">Error type.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAP Initialize Failed:" + error);
    }

    /// <summary>
    /// Initiates the purchasing of a store item.
    /// </summary>
    public void PurchaseItem()
    {
        // The last buy button pressed on any detector; it must have been set before this call.
        GameObject issuer = VideoHOPStoreBuyButtonDetector.activeButton; // Buy button that was pressed.

        if (m_StoreController != null)
        {
            // The product ID is read from the text on the pressed object's second child.
            string activeProductID = issuer.transform.GetChild(1).GetComponent<Text>().text; // Text store in the hidden text element that represents the product ID.
            var product = m_StoreController.products.WithID(activeProductID); // Retrieve product data.

            // Unknown IDs and products the store marks unavailable are ignored without any
            // message.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product); // Purchase product.
            }
        }
    }

    /// <summary>
    /// Goes through a set of item names(strings) and checks if it exists in the list of product IDs.
    /// If so the receipt in the device is changed to purchased, or PurchaseProcessingResult.Complete.
    /// </summary>
    /// <param name="e">PurchaseEventArgs</param>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // IDs are compared ordinally, so case must match exactly.
        for (int i = 0; i < productIDs.Length; i++)
        {
            if (String.Equals(e.purchasedProduct.definition.id, productIDs[i], StringComparison.Ordinal))
            {
                Debug.Log("Purchased " + e.purchasedProduct.metadata.localizedTitle);
                // The OK action invokes the close button's click, so confirming also closes the
                // store.
                ModalPanel.Instance.ShowOkMessage("Successfully purchased " + e.purchasedProduct.metadata.localizedTitle, () => closeButton.onClick.Invoke(), "OK");
                editorUIControl.ResetAllMenuStates();
                UpdateStoreContent(e.purchasedProduct.definition.id);
                return PurchaseProcessingResult.Complete;
            }
        }
        // Unmatched IDs also return Complete, so the store treats every delivered transaction as
        // finished; these only skip the message and the store updates.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Function for updating store information (texts and buttons) after successful in-app purchase.
    /// </summary>
    /// <param name="purchased_item">The item that was purchased.</param>
    private void UpdateStoreContent(string purchased_item)
    {
        // Only the annual subscription changes the store; other purchased IDs leave it as it is.
        if (purchased_item == "annual_subscription")
        {
            productRegistrationHandler.CheckLicense(); /// Submit support log.
            EnableAccountAccess("annual_subscription");             /// Hide the purchased item from the store.
        }
    }

    /// <summary>
    /// Remove this item from the store menu.
    /// </summary>
    private void EnableAccountAccess(string purchased_item)
    {
        int activeCount = 0; // How many children of the productHolder in storeContent are active. 
        for (int j = 0; j < storeContent.transform.childCount; j++)
        {
            // Each store row keeps its product ID in child 1 of child 1, matching the layout Buy
            // fills in.
            if (storeContent.transform.GetChild(j).transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text == purchased_item) // If item's product ID is found in content's array...
            {
                storeContent.transform.GetChild(j).gameObject.SetActive(false); // Hide product.
            }
            // The active check runs after hiding, so a row just hidden is not counted; if every
            // row ends up hidden, the store button is hidden as well.
            if (storeContent.transform.GetChild(j).gameObject.activeSelf)
            {
                activeCount++;
            }
        }
        if (activeCount == 0)
        {
            storeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// this function looks at why an IAP purchase might have failed, and then displays the reason in a message.
    /// </summary>
    /// <param name="item">The item that was being processes.</param>
    /// <param name="failureReason">Reason of failure.</param>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason failureReason)
    {
        // The failure reason is appended by its enum name.
        ModalPanel.Instance.ShowOkMessage("The purchase of " + item.metadata.localizedTitle + "has failed. (" + failureReason + ")", null, "OK");
    }

    /// <summary>
    /// Runs through every product stored in the Unity Editor's ProductCatalog file, and populates it with the
    /// information found in the ProductCatalog. (display title, Active or Deactivated Text, description, price, buy button)
    /// Then sets it to true.
    /// </summary>
    private void Buy()
    {
        // Product i from the controller is labelled with productIDs[i], so the rows rely on both
        // lists being in the same order.
        for (int i = 0; i < m_StoreController.products.all.Length; i++)
        {
            GameObject itemInfo = Instantiate(itemInfoPrefab);

            // Each clone goes under the prefab's parent at the prefab's position; scale is reset
            // to one because reparenting keeps world scale.
            itemInfo.transform.SetParent(itemInfoPrefab.transform.parent); // Set holder as the parent.
            itemInfo.transform.position = itemInfoPrefab.transform.position;
            itemInfo.transform.localScale = Vector3.one;

            itemInfo.transform.GetChild(0).GetComponent<Text>().text = m_StoreController.products.all[i].metadata.localizedTitle; // Set product title.
            (itemInfo.transform.GetChild(1).transform.GetChild(0)).GetComponent<Text>().text = m_StoreController.products.all[i].metadata.localizedPriceString; // Set product price.

            (itemInfo.transform.GetChild(1).transform.GetChild(1)).GetComponent<Text>().text = productIDs[i]; // Set product ID.

            itemInfo.transform.GetChild(2).GetComponent<Text>().text = m_StoreController.products.all[i].metadata.localizedDescription; // Set product description.

            itemInfo.SetActive(true); // Show product.
            // Called per row, so the store button check reruns after every row is added.
            ToggleItemInput(itemInfo);
        }
    }

    /// <summary>
    /// Toggles the purchase button of an item based on its type and whether or not it has been purchased. If all items have been purchased,
    /// the Store button in the project is hidden.
    /// </summary>
    /// <param name="itemInfo">The item gameobject that is being processed.</param>
    private void ToggleItemInput(GameObject itemInfo)
    {
        int activeItemCount = 0; // Number of active items in ProductHolder GameObject.

        // Only the annual subscription row is checked against receipts, and only when customer
        // information exists.
        if ((itemInfo.transform.GetChild(1).transform.GetChild(1)).GetComponent<Text>().text == "annual_subscription" && productRegistrationHandler.HasCustomerInformation()) // If we have received the necessary information from the user...
        {
            // An owned subscription hides its row and rechecks the license; otherwise the
            // registration handler's purchase button handler is called.
            if (CheckForReceipt("annual_subscription")) // If the account has purchase receipt for the product, hide the item.
            {
                itemInfo.SetActive(false);
                productRegistrationHandler.CheckLicense(); // Submit the customer's information
            }
            else
            {
                productRegistrationHandler.OnClickPurchaseButton(); // Store login results in support log. Process the results once the user purchases the product.
            }
        }

        for (int j = 0; j < storeContent.transform.childCount; j++)
        {
            if (storeContent.transform.GetChild(j).gameObject.activeSelf)
            {
                activeItemCount++;
            }
        }

        if (activeItemCount == 0)
        {
            storeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Check if a VideoHOP item has been purchased before or not.
    /// </summary>
    /// <param name="p">The item that is being processed.</param>
    /// <returns>Whether or not the product has been purchased.</returns>
    private bool CheckForReceipt(string p)
    {
        // A linear scan; a product counts only when its ID matches and it carries a receipt.
        foreach (Product product in m_StoreController.products.all)
        {
            if (product.definition.id == p && product.hasReceipt)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Null until OnInitialized.
    /// </summary>
    private IStoreController m_StoreController; // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private ConfigurationBuilder builder; // Store contents.

    /// <summary>
    /// Order matters, because Buy pairs these IDs by index with the controller's product list.
    /// </summary>
    [SerializeField]
    private string[] productIDs; // Array of product IDs.

    [SerializeField]
    private GameObject itemInfoPrefab; // The item information prefab that wil lbe instantiate multiple times to organize the items in the Store using the ProductCatalog asset.
    [SerializeField]
    private Button closeButton; // The Close button for the store.
    [SerializeField]
    private Button storeButton; // The Store button in the shopping panel.
    [SerializeField]
    private GameObject storeWindow; // The default Store window.

    [SerializeField]
    private ProductRegistrationHandler productRegistrationHandler; // The product registration handler.
    [SerializeField]
    private EditorUIControl editorUIControl; // The editor ui control.
    [SerializeField]
    private GameObject storeContent; // Store content of the shopping panel.
}
