/*
 * Makes a numeric one-time code from cryptographic random bytes, one digit for each byte.
 */
using System.Security.Cryptography;
using System.Text;

namespace Calleria.Tools.Common
{
    public static class OTP
    {
        public enum otpCharacterLength
        {
            cl5 = 5
        }

        public enum otpType
        {
            numeric
        }

        /// <summary>
        /// A random code of the given number of digits.
        /// </summary>
        public static string GenerateOTP(otpCharacterLength length, otpType type)
        {
            byte[] random = new byte[(int)length];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(random);
            }
            StringBuilder code = new StringBuilder();
            foreach (byte b in random)
            {
                // Each byte from 0 to 255 gives its last decimal digit, so 237 gives 7; the enum's
                // value, 5 for cl5, sets the byte count and so the code length.
                code.Append(b % 10);
            }
            return code.ToString();
        }
    }
}
