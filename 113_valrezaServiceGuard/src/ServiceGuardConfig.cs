/*
 * Holds the guard's settings: the services to check as one string, plus two time spans stored in
 * seconds whose setters turn millisecond-sized values into seconds.
 */
namespace valreza.ServiceGuard
{
    public class ServiceGuardConfig
    {
        private int _maxNotStartedTimeInSeconds = 90;

        /// <summary>
        /// Returns a fresh instance on every read, so changing it never affects another caller's
        /// defaults.
        /// </summary>
        public static ServiceGuardConfig Default
        {
            get
            {
                var instance = new ServiceGuardConfig();
                return instance;
            }
        }

        public int MaxNotStartedTimeInSeconds
        {
            get
            {
                return _maxNotStartedTimeInSeconds;
            }
            set
            {
                _maxNotStartedTimeInSeconds = NormalizeToSeconds(value);
            }
        }

        private int _checkIntervallInSeconds = 60;
        public int CheckIntervallInSeconds
        {
            get
            {
                return _checkIntervallInSeconds;
            }
            set
            {
                _checkIntervallInSeconds = NormalizeToSeconds(value);
            }
        }

        private string _servicesToCheck;
        public string ServicesToCheck
        {
            get
            {
                return _servicesToCheck;
            }
            set
            {
                _servicesToCheck = value;
            }
        }

        /// <summary>
        /// Values above 1000 are taken as milliseconds and integer-divided, e.g. 90000 becomes 90
        /// and 1500 becomes 1; 1000 itself and zero or negative values pass through unchanged.
        /// </summary>
        private int NormalizeToSeconds(int value)
        {
            if (value > 1000)
            {
                value = value / 1000;
            }

            return value;
        }
    }
}
