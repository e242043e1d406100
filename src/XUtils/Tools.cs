/*
 * Converts a DateTime to Unix seconds and formats a count of seconds as days, hours and minutes.
 */
namespace XUtils {

    public static class Tools {

        private static readonly System.DateTime epoch = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        /// <summary>Unix seconds, UTC, as the server counts.</summary>
        public static long convertDateTimeToSecond (System.DateTime time) {
            return (long)(time.ToUniversalTime () - epoch).TotalSeconds;
        }

        /// <summary>"Nd Nh Nm".</summary>
        public static string convertSecondToDHMTime (long seconds) {
            // For example, 196200 seconds gives "2d 6h 30m".
            return seconds / 86400 + "d " + seconds % 86400 / 3600 + "h " + seconds % 3600 / 60 + "m";
        }
    }
}
