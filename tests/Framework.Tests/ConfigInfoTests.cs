using System;
using System.Text;
using Garmevo.Interface.GarmevoConfig;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Framework.Tests
{
    public class ConfigInfoTests
    {
        [Fact]
        public void VerifySignature_AcceptsTheSignedText_AndRejectsAnyOther()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
            string publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public).GetDerEncoded());

            ISigner signer = SignerUtilities.GetSigner("SHA256WithRSAEncryption");
            signer.Init(true, keys.Private);
            byte[] text = Encoding.ASCII.GetBytes("receipt:2026-12-31");
            signer.BlockUpdate(text, 0, text.Length);
            string signature = Convert.ToBase64String(signer.GenerateSignature());

            Assert.True(ConfigInfo.VerifySignature("receipt:2026-12-31", signature, publicKey));
            Assert.False(ConfigInfo.VerifySignature("receipt:2027-12-31", signature, publicKey));
        }
    }
}
