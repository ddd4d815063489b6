/*
 * Classifies the user's current position by taking a medium-accuracy location fix,
 * reverse-geocoding it, and testing the first placemark's country and admin-area names.
 * GetLocationAsync feeds GetPlacemarkAsync, which feeds GetUserPlacemarkAsync. Missing data or
 * unexpected errors fall back to China, while a disabled location feature or denied permission
 * gives NotOpen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Interfaces;
using Xamarin.Essentials;

namespace PelvaLia.Droid.Helpers
{
    public class PlacemarkHelper : IPlacemarkHelper
    {
        public async Task<UserPlacemark> GetUserPlacemarkAsync()
        {
            try
            {
                var placemark = await GetPlacemarkAsync();
                // Having no fix or no placemark, or a blank country name, both default to China.
                if (placemark == null)
                {
                    LoggerHelper.Current.Debug($"UserLocation:{UserPlacemark.China}");
                    return UserPlacemark.China;
                }
                else if (string.IsNullOrEmpty(placemark.CountryName))
                {
                    LoggerHelper.Current.Debug($"UserLocation:{UserPlacemark.China}");
                    return UserPlacemark.China;
                }
                if (placemark.AdminArea == null)
                {
                    // Blanking a null admin area keeps the Contains calls below from throwing; an
                    // empty area matches no exclusion, so a China country name then yields
                    // Domestic.
                    placemark.AdminArea = "";
                }
                // Domestic needs a country name containing China in simplified, traditional or
                // English form, with Taiwan and Hong Kong admin areas excluded; the English check
                // lowercases and drops spaces, so country "China" with area "Hong Kong" becomes
                // "hongkong" and yields AbroadProject.
                if (placemark.CountryName.Contains("中国") && !placemark.AdminArea.Contains("台湾") && !placemark.AdminArea.Contains("香港"))
                {
                    LoggerHelper.Current.Debug($"CountryName:{placemark.CountryName};CountryCode:{placemark.CountryCode};AdminArea:{placemark.AdminArea};FeatureName:{placemark.FeatureName};UserLocation:{UserPlacemark.Domestic}");
                    return UserPlacemark.Domestic;
                }
                else if (placemark.CountryName.Contains("中國") && !placemark.AdminArea.Contains("臺灣") && !placemark.AdminArea.Contains("香港"))
                {
                    LoggerHelper.Current.Debug($"CountryName:{placemark.CountryName};CountryCode:{placemark.CountryCode};AdminArea:{placemark.AdminArea};FeatureName:{placemark.FeatureName};UserLocation:{UserPlacemark.Domestic}");
                    return UserPlacemark.Domestic;
                }
                else if (placemark.CountryName.ToLower().Contains("china") && !placemark.AdminArea.ToLower().Replace(" ", "").Contains("taiwan") && !placemark.AdminArea.ToLower().Replace(" ", "").Contains("hongkong"))
                {
                    LoggerHelper.Current.Debug($"CountryName:{placemark.CountryName};CountryCode:{placemark.CountryCode};AdminArea:{placemark.AdminArea};FeatureName:{placemark.FeatureName};UserLocation:{UserPlacemark.Domestic}");
                    return UserPlacemark.Domestic;
                }
                else
                {
                    LoggerHelper.Current.Debug($"CountryName:{placemark.CountryName};CountryCode:{placemark.CountryCode};AdminArea:{placemark.AdminArea};FeatureName:{placemark.FeatureName};UserLocation:{UserPlacemark.AbroadProject}");
                    return UserPlacemark.AbroadProject;
                }
            }
            catch (FeatureNotEnabledException fbEx)
            {
                LoggerHelper.Current.Error(fbEx.ToString());
                return UserPlacemark.NotOpen;
            }
            catch (PermissionException pEx)
            {
                LoggerHelper.Current.Error(pEx.ToString());
                return UserPlacemark.NotOpen;
            }
            catch (Exception ex)
            {
                // Unable to get location
                LoggerHelper.Current.Error(ex.ToString());
                // The general catch stays last, as C# requires; any other failure, such as a
                // geocoding error, is treated like having no data.
                return UserPlacemark.China;
            }
        }

        public static async Task<Placemark> GetPlacemarkAsync()
        {
            var location = await GetLocationAsync();
            if (location == null)
                return null;
            // Geocoding runs only when there is a fix, and only the first placemark is used.
            var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
            var placemark = placemarks?.FirstOrDefault();
            if (placemark != null)
                return placemark;
            return null;
        }

        public static async Task<Location> GetLocationAsync()
        {
            var request = new GeolocationRequest(GeolocationAccuracy.Medium);
            // Can yield null when no location is available, which the callers turn into China.
            var location = await Geolocation.GetLocationAsync(request);
            return location;
        }
    }
}
