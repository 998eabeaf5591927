/*
 * Shows a trial-expiry dialog, at most once per process, when today's date reaches a fixed expiry
 * date; its Buy command opens a purchase page in the browser and Continue Trial just closes it.
 */
using System;
using Windows.UI.Popups;


namespace Visifire.Gauges
{
    internal static class LicenseInfo
    {
       
        static bool _messageDialogLock = false;
        static DateTime _expiryDate = new DateTime(2014, 06, 11);
        internal async static void ShowLicenseInfo()
        {

            if (IsExpired && _messageDialogLock == false)
            {

                MessageDialog messageDialog = new MessageDialog(
                    "Your trial period has expired");

                messageDialog.Commands.Add(new Windows.UI.Popups.UICommand("Buy", new UICommandInvokedHandler(
                    async (UICommandInvokedHandler) =>
                    {
                        await Windows.System.Launcher.LaunchUriAsync(new Uri("http://www.gaugevendor.example/license.php?windows_8"));
                    })));

                messageDialog.Commands.Add(new Windows.UI.Popups.UICommand("Continue Trial"));

                messageDialog.DefaultCommandIndex = 0;
                // Set before awaiting, so a second call while the dialog is open, or after it
                // closes, shows nothing.
                _messageDialogLock = true;
                await messageDialog.ShowAsync();

            }
        }
        private static bool IsExpired
        {
            get
            {
                // Expired on the expiry day itself, since the check is >= against today's
                // midnight.
                if (DateTime.Today >= _expiryDate)
                    return true;
                else
                    return false;
            }
        }
    }
}
