// The keys of the API and master data encryption (AES-256 key and IV as text) and the RSA public key of the UID token.
// These are the project's own test values: the shipped keys are not in the first commit.
namespace Jallalio.Networking
{
    public static class Keystore
    {
        public static string GetEncryptionKey()
        {
            return "jallalio-test-key-0123456789abcd";
        }

        public static string GetEncryptionIV()
        {
            return "jallalio-test-iv";
        }

        public static string GetRSAPublicKey()
        {
            return "<RSAKeyValue><Modulus>0cGf00IZOTS1hzsM2o4f/eQTzywHfa9i/V/03OXNf6BRpl6nOnnxbc9X3LlaEPPqBmIlPvg/SZ3FBT36tC12FXkaXTq6kSIytVv3lqb1oRbE7hefVafEz8kqwTdGIRcRhjmDPRJy4yDfV56k/k6HKw+PrerDkW664CwHH9GTqsc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        }
    }
}
