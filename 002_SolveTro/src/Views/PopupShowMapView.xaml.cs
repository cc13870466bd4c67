/*
 * Shows a popup with a map pinned at the current store's location. The constructor sets the view
 * model, then starts the map setup without awaiting it. If no position is cached in AppSettings,
 * the store's address is geocoded and the first match is cached for later opens. Once a position
 * is known, a new map gets a pin and a zoomed region, then becomes layoutMap's content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolveTro.ControlUI;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupShowMapView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupShowMapView()
        {
            InitializeComponent();
            BindingContext = new PopupShowMapViewModel(null, null);

            // Fire-and-forget call, so the constructor returns before the map appears.
            SetDataMap();
        }

        private async void SetDataMap()
        {
            try
            {
                if (!AppSettings.PositionStoreCurrent.HasValue)
                {
                    IEnumerable<Position> positionsOnAddress = await new Geocoder().GetPositionsForAddressAsync(AppSettings.StoreServerCurrent.Address);

                    // If geocoding finds nothing, the position stays unset and no map is shown.
                    if (positionsOnAddress != null && positionsOnAddress.Count() > 0)
                        AppSettings.PositionStoreCurrent = positionsOnAddress.FirstOrDefault();
                }


                if (AppSettings.PositionStoreCurrent.HasValue)
                {
                    var StoreMap = new MapCustom();

                    // Map and layout changes run on the UI thread, since code after the await may
                    // not.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var pin = new Pin
                        {
                            Label = AppSettings.StoreServerCurrent.StoreName,
                            Address = AppSettings.StoreServerCurrent.Address,
                            Type = PinType.Place,
                            Position = AppSettings.PositionStoreCurrent.GetValueOrDefault()
                        };

                        StoreMap.Pins.Add(pin);

                        // Calculate zoom level
                        double zoomLevel = 16;
                        // Zoom 16 gives 360 / 65536, about 0.0055 degrees for both latitude and
                        // longitude span.
                        double latlongDelta = 360 / Math.Pow(2, zoomLevel);

                        MapSpan span = new MapSpan(AppSettings.PositionStoreCurrent.GetValueOrDefault(), latlongDelta, latlongDelta);
                        StoreMap.MoveToRegion(span);
                        layoutMap.Content = StoreMap;
                    });

                }
            }
            catch (Exception ex)
            {
                // Errors are logged here because an async void method has no caller to catch them.
                BraroLioQOderLogger.Error("SetDataMap On PopupShowMapView", ex);
            }
        }
    }
}
