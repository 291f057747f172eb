using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace BFT.Tests
{
    public class IRTests
    {
        [Fact]
        public void ReturnCodeIsTripleDesCbcOfModeDateAndScore()
        {
            // mode 1, one day after 2012-06-27 ("AB"), score 52*52 + 1 = 2705 ("AABAB")
            string code = new IR().returnCode(1, 2705, "XYZ", new DateTime(2012, 6, 28));

            // A 24-byte key with PKCS7 in CBC mode matches the padded DES-EDE CBC cipher in IR.
            TripleDES des = TripleDES.Create();
            des.Key = Encoding.UTF8.GetBytes("SECRET_KEY_PLACEHOLDRXYZ");
            byte[] expected = des.EncryptCbc(Encoding.UTF8.GetBytes("1ABAABAB!"), Encoding.UTF8.GetBytes("87654321"), PaddingMode.PKCS7);

            // Bin2Hex writes lowercase, and ToHexString writes uppercase.
            Assert.Equal(Convert.ToHexString(expected).ToLowerInvariant(), code);
            // two base-52 digits hold 52*52 days: a later date wraps round into the alphabet
            Assert.Equal(code, new IR().returnCode(1, 2705, "XYZ", new DateTime(2012, 6, 28).AddDays(52 * 52)));
        }

        [Fact]
        public void DecryptReadsBackWhatEncryptWrote()
        {
            IR writer = new IR();
            writer.setKey("XYZ");
            byte[] message = Encoding.UTF8.GetBytes("1ABAABAB!");
            byte[] encrypted = writer.encrypt(message);

            // A separate instance shows that decryption needs only the key from setKey.
            IR reader = new IR();
            reader.setKey("XYZ");
            Assert.Equal(message, reader.decrypt(encrypted));
        }
    }
}
