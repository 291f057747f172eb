/*
 * Builds a score code by packing the game mode, a day count since a fixed start date and the score
 * into a short text of base-52 letters. The text is encrypted with Triple DES in CBC mode with
 * padding, using a key built from the player's initials, and returned as lowercase hex. setKey
 * must run before encrypt or decrypt, and returnCode calls it itself. The single cipher object is
 * reinitialised on every call, so one instance should not be used from two threads at once.
 */
using System;
using System.Linq;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;

namespace BFT
{
    class IR
    {
        /// <summary>
        /// Mode numbers passed to returnCode, each of which becomes one digit character in the
        /// code.
        /// </summary>
        const int NORMAL_NORMAL = 0;
        const int NORMAL_HARDCORE = 1;
        const int SURVIVAL = 2;
        const int CARAVAN = 3;

        BufferedBlockCipher cipher = null;
        KeyParameter key;
        ParametersWithIV keyPlusIv;

        public IR()
        {
            // Builds one padded Triple DES CBC cipher that is reused, with Init resetting it
            // before each encryption or decryption.
            cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new DesEdeEngine()));
        }

        /// <summary>
        /// The key is a fixed prefix followed by the initials, and the IV is constant, so the same
        /// initials and input always produce the same output.
        /// </summary>
        public void setKey(string initials)
        {
            string myPass = "SECRET_KEY_PLACEHOLDR" + initials;
            key = new KeyParameter(Encoding.UTF8.GetBytes(myPass));
            string ivStr = "87654321";
            keyPlusIv = new ParametersWithIV(key, Encoding.UTF8.GetBytes(ivStr));
        }

        public string returnCode(int gamemode, int score, string initials, DateTime dateTime)
        {
            setKey(initials);
            string gm = "";
            string dateVal = "";
            string scoreVal = "";
            string code = "";

            char charGM = '!';
            // A mode number becomes its ASCII digit as 48 plus the value; for example, 3 gives
            // '3', and SURVIVAL yields '2' the same way.
            switch (gamemode)
            {
                case SURVIVAL:
                    charGM = '2';
                    break;
                default:
                    charGM = (char)(48+gamemode);
                    break;
            }

            gm = charGM.ToString();

            int dateOffset;

            DateTime dateZero = new DateTime(2012, 06, 27);

            // Counts whole days elapsed since the start date.
            dateOffset = dateTime.Subtract(dateZero).Days;

            dateVal = convertBase52(dateOffset, 2);
            scoreVal = convertBase52(score, 5);

            // The plaintext is one mode character, two date characters, five score characters and
            // a trailing '!'. For example, mode 0, day 53 and score 100 give "0BBAAABw!".
            code = gm + dateVal + scoreVal + "!";

            byte[] message = System.Text.Encoding.UTF8.GetBytes(code);

            return Bin2Hex(encrypt(message));
        }

        private byte[] callCipher(byte[] data)
        {
            // GetOutputSize gives an upper bound on the output, and DoFinal writes the padded last
            // block. The array is then trimmed to the bytes actually written, which matters when
            // decrypting because padding is removed.
            int size = cipher.GetOutputSize(data.Length);

            byte[] outData = new byte[size];

            int pos = cipher.ProcessBytes(data, 0, data.Length, outData, 0);
            pos += cipher.DoFinal(outData, pos);

            if (pos < size)
            {
                byte[] truncatedData = new byte[pos];
                Array.Copy(outData, 0, truncatedData, 0, pos);
                outData = truncatedData;
            }
            return outData;
        }

        public byte[] encrypt(byte[] data)
        {
            // Null or empty input returns an empty array without touching the cipher.
            if (data == null || data.Length == 0)
                return new byte[0];

            cipher.Init(true, keyPlusIv);

            return callCipher(data);
        }

        public byte[] decrypt(byte[] data)
        {
            if (data == null || data.Length == 0)
                return new byte[0];

            cipher.Init(false, keyPlusIv);

            return callCipher(data);
        }

        /* util methods, not related to encryption but hey */

        private static string Bin2Hex(byte[] bin)
        {
            StringBuilder buff = new StringBuilder(bin.Length * 2);
            foreach (byte b in bin)
            {
                // Writes each byte as two lowercase hex digits with a leading zero where needed;
                // for example, 10 becomes "0a".
                buff.Append(b.ToString("x").PadLeft(2, '0'));
            }
            return buff.ToString();
        }

        /// <summary>
        /// Writes the value as five base-26 letters, most significant first, with A standing for 0.
        /// </summary>
        private string convertBase26(int value)
        {
            string retVal = "";
            int[] num = new int[5];
            for (int i = 0; i < 5; i++)
            {
                num[i] = value / (int)Math.Pow(26.0, (4 - i));
                value -= num[i] * (int)Math.Pow(26.0, (4 - i));
            }
            for (int i = 0; i < 5; i++)
            {
                char letter = (char)(num[i] + 65);
                retVal = retVal + letter.ToString();
            }
            return retVal;
        }

        private string convertBase52(int value, int numDigits)
        {
            string retVal = "";
            int[] num = new int[numDigits];
            // Values wrap modulo 52 to the power numDigits so that they fit; with two digits, 2705
            // becomes 1. Digits are produced most significant first.
            value %= (int)Math.Pow(52.0, numDigits);
            for (int i = 0; i < numDigits; i++)
            {
                num[i] = (int)(value / Math.Pow(52.0, (numDigits - 1 - i))); 
                value -= (int)(num[i] * Math.Pow(52.0, (numDigits-1 - i)));
            }
            for (int i = 0; i < numDigits; i++)
            {
                char letter = '!';
                // Digits 0 to 25 map to 'A' to 'Z', and 26 to 51 map to 'a' to 'z', since 26 + 71
                // = 97, which is 'a'.
                if (num[i] <= 25) // uppercase
                    letter = (char)(num[i] + 65);
                else             // lowercase
                    letter = (char)(num[i] + 71);
                retVal = retVal + letter.ToString();
            }
            return retVal;
        }
    }
}
