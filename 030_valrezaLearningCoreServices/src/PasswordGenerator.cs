/*
 * Generates passwords from lowercase letters, uppercase letters and digits, choosing a character
 * class for each position and then a character within it. A nonzero seed gives repeatable output
 * through System.Random; otherwise a cryptographic source is used with rejection sampling.
 */
using System;
using System.Security.Cryptography;
using System.Text;


namespace valreza.Learning.Core.Services
{
    public class PasswordGenerator
    {
        private readonly Random _random;
        private readonly RandomNumberGenerator _cryptoRandom;

        public PasswordGenerator() : this(0)
        {
        }

        public PasswordGenerator(int seed)
        {
            // Exactly one generator is set, and Next checks which one to use.
            if (seed == 0)
            {
                _cryptoRandom = RandomNumberGenerator.Create();
            }
            else
            {
                _random = new Random(seed);
            }
        }

        public string Generate(PasswordSettings passwordSettings = null)
        {
            if (passwordSettings == null)
            {
                passwordSettings = PasswordSettings.Default();
            }

            if (passwordSettings.Length < 4)
            {
                // The raise to 4 is written into the caller's settings object.
                passwordSettings.Length = 4;
            }

            var password = new StringBuilder(passwordSettings.Length);
            for (int i = 0; i < passwordSettings.Length; i++)
            {
                // Upper bounds are exclusive on both paths, so this yields 1, 2 or 3; only the
                // class is chosen here.
                int randomInt = Next(1, 4);
                if (randomInt == 1)
                {
                    var lowercaseNumber = (char)Next(97, 122);
                    password.Append(lowercaseNumber);
                }
                else if (randomInt == 2)
                {
                    var uppercaseNumber = (char)Next(65, 90);
                    password.Append(uppercaseNumber);
                }
                else
                {
                    var number = (char)Next(48, 57);
                    password.Append(number);
                }
            }

            string result = password.ToString();
            return result;
        }

        private int Next(int minValue, int maxValue)
        {
            if (_random != null)
            {
                return _random.Next(minValue, maxValue);
            }

            uint range = (uint)(maxValue - minValue);
            // Draws at or above limit are repeated so value % range stays uniform. For range 25,
            // uint.MaxValue % 25 is 20, so limit is 4294967275, an exact multiple of 25.
            uint limit = uint.MaxValue - uint.MaxValue % range;
            var bytes = new byte[4];
            uint value;
            do
            {
                _cryptoRandom.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            }
            while (value >= limit);

            return (int)(minValue + value % range);
        }


        public class PasswordSettings
        {
            public int Length { get; set; }

            public static PasswordSettings Default()
            {
                var settings = new PasswordSettings();
                settings.Length = 8;
                return settings;
            }
        }
    }

    
    
}
