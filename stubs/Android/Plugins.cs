// Stand-in for the plug-ins Plugin.CurrentActivity, Plugin.Permissions and Plugin.InAppBilling. The
// billing connects, owns no purchase and answers every purchase unpaid; only a test's own call may put
// a purchase into Purchases. Storage is denied until the user allows it in the phone's dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Plugin.InAppBilling.Abstractions;
using Plugin.Permissions.Abstractions;

namespace Plugin.CurrentActivity
{
    public enum ActivityEvent
    {
        Started
    }

    public class ActivityEventArgs : EventArgs
    {
        public Activity Activity { get; internal set; }

        public ActivityEvent Event { get; internal set; }
    }

    public class CrossCurrentActivity
    {
        bool initialized;

        public static CrossCurrentActivity Current { get; internal set; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        public event EventHandler<ActivityEventArgs> ActivityStateChanged;

        public void Init(Activity activity, Bundle bundle)
        {
            initialized = true;
            Activity = activity;
        }

        internal void Started(Activity activity)
        {
            if (initialized)
            {
                ActivityStateChanged?.Invoke(this, new ActivityEventArgs { Activity = activity, Event = ActivityEvent.Started });
            }
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        internal bool StorageGranted;

        public static CrossPermissions Current { get; internal set; } = new CrossPermissions();

        /// <summary>
        /// Ignores which permission is asked and reads only a flag, unlike the plug-in, which asks
        /// Android for the permission's real state.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(StorageGranted ? PermissionStatus.Granted : PermissionStatus.Denied);
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }

        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
    }

    public interface IInAppBillingVerifyPurchase
    {
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        /// <summary>
        /// Always true without contacting any billing service, unlike the plug-in, which connects
        /// to Google Play billing.
        /// </summary>
        public Task<bool> ConnectAsync(ItemType itemType) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) => Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());

        /// <summary>
        /// Always gives null and shows no purchase flow, unlike the plug-in, which starts a Google
        /// Play purchase.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productSku, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase) => Task.FromResult<InAppBillingPurchase>(null);

        public static void HandleActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
        }
    }
}
