/*
 * Decodes a signed CMS receipt, reads its content as JSON subscription data, and checks it in
 * stages. DecodeAndVerify decodes and parses first, then Verify runs the signature, signer-name
 * and certificate-chain checks. Each later stage runs only if the one before it passed. Results
 * live in boolean fields that the Is* properties expose: IsValid needs every check, while
 * IsValidExceptForExpiredCerts ignores expiry and the chain-build result. VerificationFlags must
 * be set before DecodeAndVerify, because the chain check reads them there.
 */
namespace Intuit.Dalvevik.Services.SubscriptionInfo
{
    using System;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Pkcs;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Linq;
    using ResponseObjects;
    using Newtonsoft.Json;

    class QuickenReceipt
    {
        /// <summary>
        /// Expected CN of the signing certificate. Production mode accepts only this name;
        /// non-production mode also accepts the next one.
        /// </summary>
        private const string PRODUCTION_COMMON_NAME = "Quicken Receipt Signer";
        private const string NONPRODUCTION_COMMON_NAME = "Quicken Non-production Receipt Signer";
        /// <summary>
        /// Compared as an exact, case-sensitive string with the Thumbprint of the last chain
        /// element, which X509Certificate2 reports as uppercase hex.
        /// </summary>
        private const string QUICKEN_ROOT_THUMBPRINT = "C7264D45896D4A74CA320E04191D168DE2357F3F";

        private byte[] encodedReceipt;
        private SignedCms receipt;
        private SubscriptionResponse receiptData;
        /// <summary>
        /// Limits how long chain building may spend on URL retrieval.
        /// </summary>
        private readonly TimeSpan CRL_RETRIEVAL_TIMEOUT = TimeSpan.FromSeconds(1);
        private X509VerificationFlags verificationFlags;
        private bool isProduction, isCheckRevocation;
        /// <summary>
        /// Check results. Verify resets all of them except isWellFormed, which only DecodeAndVerify
        /// sets.
        /// </summary>
        private bool isWellFormed, isSignatureValid,
                     isSignerCorrect, isRootTrusted,
                     isCertExpired, isCertRevoked, isTrustChainIntact;

        public QuickenReceipt(bool isProduction, bool isCheckRevocation)
        {
            this.isProduction = isProduction;
            this.isCheckRevocation = isCheckRevocation;

            // With revocation checking on, an unknown revocation status for the end certificate or
            // a CA is tolerated, so a missing answer alone does not fail the chain. With it off,
            // the flags start empty.
            if (isCheckRevocation)
            {
                verificationFlags |= X509VerificationFlags.IgnoreEndRevocationUnknown;
                verificationFlags |= X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
            }
            receipt = new SignedCms();
        }

        public bool DecodeAndVerify(byte[] encodedReceipt)
        {
            try
            {
                this.encodedReceipt = encodedReceipt;

                // Throws on bytes that are not valid CMS; the catch below then marks the receipt
                // malformed.
                receipt.Decode(encodedReceipt);
                // Set before the JSON step, so a JSON failure still reaches the catch and clears
                // it. Well-formed therefore means both the CMS decode and the JSON parse
                // succeeded.
                isWellFormed = true;      

                JsonSerializerSettings jss = new JsonSerializerSettings();
                // Extra fields in the receipt JSON are skipped rather than treated as errors.
                jss.MissingMemberHandling = MissingMemberHandling.Ignore;
                receiptData = JsonConvert.DeserializeObject<SubscriptionResponse>(Encoding.UTF8.GetString(receipt.ContentInfo.Content), jss);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Decoding receipt failed with exception: ", e);
                isWellFormed = false;
            }

            // When decoding failed, the other flags keep their earlier values (false on a new
            // instance), but IsValid is false anyway because it requires isWellFormed.
            if (isWellFormed)
            {
                Verify();
            }

            return IsValid;
        }

        public SubscriptionResponse ReceiptData
        {
            get { return receiptData; }
        }

        public DateTime GenerationTime
        {
            // Parses with the current culture and throws if no receipt was parsed or the text is
            // not a date.
            get { return System.DateTime.Parse(receiptData.generatedAt); }
        }
       
        public byte[] EncodedReceipt
        {
            get { return encodedReceipt; }
        }

        public bool IsValid
        {
            get { return isWellFormed && isSignatureValid && isSignerCorrect && isTrustChainIntact && isRootTrusted && !isCertExpired && !isCertRevoked; }
        }

        public bool IsValidExceptForExpiredCerts
        {
            // Leaves out isCertExpired and also isTrustChainIntact, since chain building reports
            // failure when a certificate is outside its validity period.
            get { return isWellFormed && isSignatureValid && isSignerCorrect && isRootTrusted && !isCertRevoked; }
        }

        public bool IsWellFormed
        {
            get { return isWellFormed; }
        }

        public bool IsSignatureValid
        {
            get { return isSignatureValid; }
        }

        public bool IsSignerCorrect
        {
            get { return isSignerCorrect; }
        }

        public bool IsRootTrusted
        {
            get { return isRootTrusted; }
        }

        public bool IsCertRevoked
        {
            get { return isCertRevoked; }
        }

        public bool IsCertExpired
        {
            get { return isCertExpired; }
        }

        public bool IsTrustChainIntact
        {
            get { return isTrustChainIntact;  }
        }

        public X509VerificationFlags VerificationFlags
        {
            // The setter ORs the value into the existing flags instead of replacing them, so
            // constructor flags remain and no flag can be cleared.
            set { verificationFlags |= value; }
            get { return verificationFlags; }
        }
        private void Verify()
        {
            // Resets the results so that a stage which is skipped below reads as failed.
            isSignatureValid = isSignerCorrect = isTrustChainIntact = isRootTrusted =
                isCertExpired = isCertRevoked = false;

            // Each check runs only if the previous one passed; a bad signature leaves the signer
            // and chain flags false.
            VerifySignature();
            if (isSignatureValid) VerifySigner();
            if (isSignerCorrect) VerifyCertificates();
        }

        private void VerifySignature()
        {
            try
            {
                // Passing true checks only the signature itself; certificate trust is left to
                // VerifyCertificates.
                receipt.CheckSignature(true);
                isSignatureValid = true;
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Verifying signature failed", e);
                isSignatureValid = false;
            }
        }

        private void VerifySigner()
        {
            // Exactly one signer is required, and VerifyCertificates relies on this when it builds
            // from SignerInfos[0].
            if (receipt.SignerInfos.Count == 1)
            {
                X500DistinguishedName subjectDN = receipt.SignerInfos[0].Certificate.SubjectName;

                // Indexing throws if the subject has no CN entry.
                string commonName = DNDictionary(subjectDN)["CN"];

                if (isProduction)
                {
                    isSignerCorrect = (commonName == PRODUCTION_COMMON_NAME);
                }
                else
                {
                    isSignerCorrect = (commonName == PRODUCTION_COMMON_NAME ||
                        commonName == NONPRODUCTION_COMMON_NAME);
                }
            }
            else
            {
                Trace.TraceWarning("Receipt had number of signers other than one", receipt.SignerInfos.Count);
                isSignerCorrect = false;
            }
        }

        private void VerifyCertificates()
        {
            X509Chain chain = new X509Chain();

            // Lets the chain be built from the certificates carried inside the receipt, not only
            // from the machine stores.
            chain.ChainPolicy.ExtraStore.AddRange(receipt.Certificates);
            // Revocation is checked for every chain element except the root.
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            // Offline mode consults only cached revocation data. Both callers in this document
            // pass false, which selects NoCheck.
            chain.ChainPolicy.RevocationMode = isCheckRevocation ?
                X509RevocationMode.Offline : X509RevocationMode.NoCheck;
            chain.ChainPolicy.UrlRetrievalTimeout = CRL_RETRIEVAL_TIMEOUT;
            
            // AllowUnknownCertificateAuthority is always needed for this trust chain,
            // it's a self-contained trust chain in the receipt.
            chain.ChainPolicy.VerificationFlags = verificationFlags | X509VerificationFlags.AllowUnknownCertificateAuthority;
            
            // On failure, each chain status is traced; the flag can still be cleared below even
            // when Build succeeds.
            isTrustChainIntact = chain.Build(receipt.SignerInfos[0].Certificate);
            if (!isTrustChainIntact)
            {
                Trace.TraceWarning("Build trust chain failed, errors follow");
                foreach (X509ChainStatus s in chain.ChainStatus)
                {
                    Trace.TraceWarning(s.StatusInformation);
                }
            }

            // Every element, root included, must be one of the receipt's own certificates. One
            // found only in a machine store marks the chain broken.
            foreach (X509ChainElement certElement in chain.ChainElements)
            {
                if (!receipt.Certificates.Contains(certElement.Certificate))
                {
                    isTrustChainIntact = false;
                    Trace.TraceWarning("Certificate in chain but not in receipt", certElement.Certificate);
                }
            }

            // Expiry and revocation are read from the overall chain status, whether or not Build
            // succeeded.
            foreach (X509ChainStatus status in chain.ChainStatus)
            {
                if (status.Status.HasFlag(X509ChainStatusFlags.NotTimeValid))
                {
                    isCertExpired = true;
                }
                if (status.Status.HasFlag(X509ChainStatusFlags.Revoked))
                {
                    isCertRevoked = true;
                }
            }

            // The root is the last element. For signer, intermediate and root, Count is 3 and the
            // root sits at index 2.
            isRootTrusted = true;
            X509Certificate2 root = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
            if (QUICKEN_ROOT_THUMBPRINT != root.Thumbprint)
            {
                Trace.TraceWarning("Root certificate thumbprint mismatch: ", root.Thumbprint);
                isRootTrusted = false;
            }
        }

        /// <summary>
        /// Splits the DN on commas and each part on '='. For example, "CN=Signer, O=Org" gives {CN:
        /// Signer, O: Org}. A repeated key makes ToDictionary throw, and any text after a second
        /// '=' in a part is dropped.
        /// </summary>
        private static Dictionary<string, string> DNDictionary(X500DistinguishedName name)
        {
            return name.Name.Split(new[] { "," },
                                    StringSplitOptions.RemoveEmptyEntries).
                                    Select(s => s.Trim().Split('=')).
                                    ToDictionary(s => s[0], s => s[1]);
        }
    }
}
