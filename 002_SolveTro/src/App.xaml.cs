/*
 * Sets up the Xamarin.Forms application. The constructor fixes the thread culture, loads the XAML,
 * merges the shared style dictionaries and stores the injected OAuth2 service in AppSettings. It
 * then picks a first page by platform. OnStart starts App Center, and errors from it or from
 * CentralExceptionCall go to BraroLioQOderLogger.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Syncfusion.Licensing;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Auth;
using Prism.Ioc;

using SolveTro.SocialMedia;
using SolveTro.Styles;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using SolveTro.Views;
using SolveTro.Converters;
using System.Globalization;
using System.Threading;
using System.CodeDom.Compiler;

namespace SolveTro
{
    public partial class Application : Xamarin.Forms.Application
    {
        protected bool visibaleAnimatedLoading;
        protected INavigation Navigation;
        public static bool isloading;
        /// <summary>
        /// Static, so one map of views by string key is shared by the whole app.
        /// </summary>
        public static Dictionary<string, View> PageIndex = new Dictionary<string, View>();

        /// <summary>
        /// Static entry point that lets any code log an exception under one fixed source label.
        /// </summary>
        public static void CentralExceptionCall(Exception ex)
        {
            BraroLioQOderLogger.Error("CentralExceptionCall On Application", ex);
        }

        public Application(IOAuth2Service oAuth2Service)
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            var defaultCulture = new CultureInfo("en-us");
            // Pattern 1 writes negative currency with a leading minus, so -5 formats as -$5.00
            // rather than ($5.00).
            defaultCulture.NumberFormat.CurrencyNegativePattern = 1;
            // Only the current thread is changed, so threads started elsewhere keep their own
            // culture.
            Thread.CurrentThread.CurrentUICulture = defaultCulture;
            Thread.CurrentThread.CurrentCulture = defaultCulture;

            InitializeComponent();
            
            LoadStyles();

            AppSettings.oAuth2Service = oAuth2Service;

            // iOS gets an empty placeholder page and runs AppSettings.InitApplication here, while
            // other platforms show the animated loading view instead.
            if (Device.RuntimePlatform == Device.iOS)
            {
                MainPage = new ContentPage();
                AppSettings.InitApplication();
            }
            else
            {
                MainPage = new ShowFullAnimatedLoadingView();
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            try
            {
                // The try/catch logs a startup failure instead of letting it crash OnStart.
                AppCenter.Start("ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;", typeof(Analytics), typeof(Crashes));
            }
            catch (System.Exception ex)
            {
                BraroLioQOderLogger.Error("Application", ex);
            }

        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        void LoadStyles()
        {
            // Each added dictionary is a static SharedInstance, so all pages resolve the same
            // style objects.
            Application.Current.Resources.Add(GeneralDevicesStyle.SharedInstance);
            Application.Current.Resources.Add(RadioButtonStyles.SharedInstance);
            Application.Current.Resources.Add(BoxViewStyles.SharedInstance);


        }

        bool IsDeviceFullScreen()
        {
            DisplayInfo displayInfo = DeviceDisplay.MainDisplayInfo;
            var width = displayInfo.Width;
            var height = displayInfo.Height;
            
            //reject list
            bool returnValue = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                switch (height)
                {
                    case 1136: //iOS: iPhone 5; iPhone 5S ; 
                    case 1334: //iOS: iPhone 6; iPhone 6S ; iPhone 7; iPhone 8;  iPhone SE 2020
                    case 1920: //iOS: iPhone 6 Plus;
                    case 2208: //iOS: iPhone 7 Plus; iPhone 8 Plus ; 
                        returnValue = false;
                        break;
                    case 1792: //iOS: iPhone XR; iPhone 11;
                        returnValue = true;
                        break;
                    case 2436: //iOS: iPhone X; iPhone XS; iPhone 11 Pro;
                    case 2688: //iOS: iPhone XS Max; iPhone 11 Pro Max;
                        returnValue = true;
                        break;
                }
            }
            return returnValue;
        }
    }
}
