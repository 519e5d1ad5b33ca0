/*
 * Converts text to and from Base64, using UTF-8 for the bytes, so base64Decode restores any string
 * that base64Encode produced. Both methods wrap any failure in a plain Exception whose message is
 * the method name followed directly by the inner message, and they keep the original as the inner
 * exception.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon
{
    public static class AUDUtility
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string base64Encode(string data)
        {
            try
            {
                byte[] encData_byte = new byte[data.Length];
                // For example, "Hi" becomes the bytes 0x48 0x69 and then "SGk=". A null argument
                // already fails at data.Length and comes out as the wrapped exception.
                encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
                string encodedData = Convert.ToBase64String(encData_byte);
                return encodedData;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in base64Encode" + ex.Message, ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string base64Decode(string data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                // Input that is not valid Base64 throws FormatException here. Bytes that are not
                // valid UTF-8 become replacement characters instead of failing, because the
                // default UTF8Encoding does not throw on them.
                byte[] todecode_byte = Convert.FromBase64String(data);
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                string result = new String(decoded_char);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in base64Decode" + ex.Message, ex);
            }

        }


    }
}
