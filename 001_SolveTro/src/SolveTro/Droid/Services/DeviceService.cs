/*
 * Android implementation of IDeviceService, registered with the Forms DependencyService, that
 * closes the app and reports the device name, ID and IP address. Each method catches exceptions
 * and logs them instead of throwing, and each getter then falls back to a fixed value.
 */
using Android;

using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;

using System;
using System.Net;

using Xamarin.Forms;

[assembly: Dependency(typeof(SolveTro.Droid.Services.DeviceService))]

namespace SolveTro.Droid.Services
{
    class DeviceService : IDeviceService
    {
        [Obsolete]
        public void CloseApplication()
        {
            try
            {
                var activity = (Android.App.Activity)Forms.Context;
                // FinishAffinity closes this activity and the activities below it in the same
                // task.
                activity.FinishAffinity();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CloseApplication On IAppService Android", ex);
                return;
            }
        }


        public string GetDeviceName()
        {
            try
            {
                // A device without a Bluetooth adapter has a null DefaultAdapter, which throws
                // here and falls back to "Android".
                string sDeviceNameValue = Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Name;
                // Names are cut to their first 25 characters, so a 30-character name keeps
                // characters 0 to 24; null or empty names pass through unchanged.
                if (!string.IsNullOrEmpty(sDeviceNameValue) && sDeviceNameValue.Length > 25)
                {
                    sDeviceNameValue = sDeviceNameValue.Substring(0, 25);
                }
                return sDeviceNameValue;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("DeviceService on DeviceService", ex);
                return "Android";
            }
        }
        public string GetDeviceID()
        {
            try
            {
                return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetDeviceID on DeviceService", ex);
                return "DEVICE_ID_ANDROID";
            }
        }

        public string GetIpAddress()
        {
            try
            {
                // Returns the first address the host name resolves to, which may be IPv4, IPv6 or
                // loopback. An empty array makes [0] throw IndexOutOfRangeException, which returns
                // an empty string.
                return Dns.GetHostAddresses(Dns.GetHostName())?[0]?.ToString();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetIpAddress on DeviceService", ex);
                return string.Empty;
            }
        }
    }
}
