/*
 * Geocodes free-text addresses through the Xamarin.Forms.Maps Geocoder. Failures are logged and
 * returned as null instead of thrown.
 */
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace SolveTro.Utility.Common
{
    public class Utility_Map
    {
        public static async Task<List<Position>> GetPositionByAddress(string address)
        {
            List<Position> result = null;
            try
            {
                // The null-conditional turns a null geocoder result into null rather than
                // throwing, so callers must handle both null and an empty list.
                result = (await new Geocoder().GetPositionsForAddressAsync(address))?.ToList();
            }
            catch (Exception e)
            {
                result = null;
                BraroLioQOderLogger.Error("GetPositionByAddress on Utility_Map", e.Message);
            }
            return result;
        }
    }
}
