namespace GoProMediaDownload.Classes
{
    /// <summary>
    /// The product that the purchase checks make; they read none of its members.
    /// </summary>
    public class MyInAppBillingProduct
    {
    }
}
