// Stand-in for Xamarin.Essentials' Geolocation (its netstandard build only throws): the phone's
// GPS. The position is the setting PHONE_GPS, "lat,lon"; with none set there is no fix (null).
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Posicion());
        }

        /// <summary>
        /// Accuracy, timeout and token are all ignored here and the answer comes at once, whereas
        /// Xamarin.Essentials waits for a fix up to the timeout and honours cancellation.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            return Task.FromResult(Posicion());
        }

        static Location Posicion()
        {
            var gps = Environment.GetEnvironmentVariable("PHONE_GPS");
            if (string.IsNullOrWhiteSpace(gps))
                return null;
            var partes = gps.Split(',');
            return new Location
            {
                Latitude = double.Parse(partes[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(partes[1], CultureInfo.InvariantCulture)
            };
        }
    }

    public class FeatureNotSupportedException : Exception
    {
    }

    public class FeatureNotEnabledException : Exception
    {
    }

    public class PermissionException : Exception
    {
    }
}
