using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Thin bindings to native functions linked into the iOS app binary; "__Internal" tells the runtime
/// to resolve each entry point in the main executable rather than in a separate library. So these
/// calls only work in an iOS player build: in the editor or on other platforms the symbols cannot
/// be found and the first call throws. Each C# signature must match the native function exactly in
/// name and argument order, since nothing is checked until that call. Strings returned to C# are
/// copied and the native buffer is then freed by the marshaller, so the native side must hand back
/// a freshly allocated copy and never a pointer it keeps. The listener object name is passed as a
/// string, so purchase completion can only reach an object that still has that exact name.
/// </summary>
public class PurchasePlugin
{
    //__________________________________________________________________________
    /// <summary>
    /// Set the object name that is informed of purchase completion from iOS.
    /// </summary>
    [DllImport("__Internal")]
	public static extern void _SetListenerGameObjectToPurchasePlugin (string gameObjectName);
	
	//__________________________________________________________________________
    /// <summary>
    /// Start buy.
    /// </summary>
    /// <param name="productID">Content id (identifier restored in the history).</param>
    /// <param name="historyID">History identifier.</param>
    [DllImport("__Internal")]
	public static extern void _StartBuy (string productID, string historyID);
    
	//__________________________________________________________________________
    /// <summary>
    /// Set the transaction observer.
    /// </summary>
    /// <param name="isSetObserver">If set to <c>true</c> is set observer.</param>
    [DllImport("__Internal")]
	public static extern void _SetTransactionObserver (bool isSetObserver);
    
	//__________________________________________________________________________
    /// <summary>
    /// Check unfinished transaction.
    /// </summary>
    /// <returns><c>true</c>, if transaction was checked, <c>false</c> otherwise.</returns>
    [DllImport("__Internal")]
	public static extern bool _CheckTransaction();
    
	//__________________________________________________________________________
    /// <summary>
    /// "restore" (restoring) purchase information.
    /// </summary>
    [DllImport("__Internal")]
	public static extern void _RestoreTransaction();
    
	//__________________________________________________________________________
    /// <summary>
    /// Clear transaction.
    /// </summary>
    /// <param name="historyId">History identifier.</param>
    [DllImport("__Internal")]
	public static extern void _ClearTransaction (string historyId);
    
	//__________________________________________________________________________
    /// <summary>
    /// Check unfinished purchased transaction.
    /// </summary>
    /// <returns><c>true</c>, if unfinished purchased was exists, <c>false</c> non-exists.</returns>
    [DllImport("__Internal")]
	public static extern bool _CheckUnfinishedPurchasedTransaction();
    
	//__________________________________________________________________________
    /// <summary>
    /// Mark all purchased transaction as done.
    /// </summary>
    [DllImport("__Internal")]
	public static extern void _FinishPurchasedTransactionAll();
    
	//__________________________________________________________________________
    /// <summary>
    /// Finish the purchased transaction.
    /// </summary>
    /// <param name="productId">Content Identifier.</param>
    [DllImport("__Internal")]
	public static extern void _FinishPurchasedTransaction(string productId);
    
	//__________________________________________________________________________
    /// <summary>
    /// Returns all saved purchase information.
    /// </summary>
    [DllImport("__Internal")]
    public static extern string _AllSavedPurchaseInfo();
    
    //__________________________________________________________________________
    /// <summary>
    /// Delete saved purchase information with products and history id.
    /// </summary>
    /// <param name="productId">product id.</param>
    /// <param name="historyId">history id</param>
    [DllImport("__Internal")]
    public static extern void _DeletePurchaseInfo (string productId, string historyId);
        
    //__________________________________________________________________________
    /// <summary>
    /// Delete all saved purchase information with state.
    /// </summary>
    /// <param name="state">The history state.</param>
    [DllImport("__Internal")]
    public static extern void _DeleteAllWithState (int state);
    
    //__________________________________________________________________________
    /// <summary>
    /// Get saved purchase information with state.
    /// </summary>
    /// <returns>The purchase information with state.</returns>
    /// <param name="state">History state.</param>
    [DllImport("__Internal")]
    public static extern string _SelectPurchaseInfoWithState (int state);
    
    //__________________________________________________________________________
    /// <summary>
    /// Get saved purchase information with product and history identifier.
    /// </summary>
    /// <returns>The saved purchase information.</returns>
    /// <param name="productId">product id.</param>
    /// <param name="historyId">history id</param>
    [DllImport("__Internal")]
    public static extern string _SelectPurchaseInfoWithID (string productId, string historyId);

    //__________________________________________________________________________
    /// <summary>
    /// Get the number of all of save history
    /// </summary>
    [DllImport("__Internal")]
    public static extern int _AllSavedCount();
    
    //__________________________________________________________________________
    /// <summary>
    /// Get the number of save history with state.
    /// </summary>
    /// <param name="state">The history state.</param>
    [DllImport("__Internal")]
    public static extern int _SavedCountWithState (int state);
}
