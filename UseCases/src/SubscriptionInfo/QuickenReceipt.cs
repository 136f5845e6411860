/*
 * Decodes a signed CMS receipt and checks it in stages, recording each outcome in its own flag.
 * DecodeAndVerify decodes the bytes and reads the signed content as UTF-8 JSON into a
 * SubscriptionResponse. Verify then checks the signature, then the signer's common name, then the
 * certificate chain and its root, and each stage runs only when the one before it passed. IsValid
 * combines all the flags, so a stage that never ran counts as failed. ReceiptData and
 * GenerationTime hold data only after DecodeAndVerify has decoded successfully.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using UseCases.SubscriptionInfo.ResponseObjects;
using System.Diagnostics;
using Newtonsoft.Json;

namespace UseCases.SubscriptionInfo {
    class QuickenReceipt {
        private const string PRODUCTION_COMMON_NAME = "Quicken Receipt Signer";
        private const string NONPRODUCTION_COMMON_NAME = "Quicken Non-production Receipt Signer";
        private const string QUICKEN_ROOT_THUMBPRINT = "C7264D45896D4A74CA320E04191D168DE2357F3F";
        /// <summary>
        /// Used as the chain's UrlRetrievalTimeout in VerifyCertificates.
        /// </summary>
        private readonly TimeSpan CRL_RETRIEVAL_TIMEOUT = TimeSpan.FromSeconds(1);

        private byte[] encodedReceipt;
        private SignedCms receipt;
        private SubscriptionResponse receiptData;
        private X509VerificationFlags verificationFlags;

        private bool isProduction;
        private bool isCheckRevocation;

        private bool isWellFormed;
        private bool isSignatureValid;
        private bool isSignerCorrect;
        private bool isRootTrusted;
        private bool isCertExpired;
        private bool isCertRevoked;
        private bool isTrustChainIntact;

        /// <summary>
        /// isProduction limits the accepted signer to the production name. isCheckRevocation turns
        /// on offline revocation checks and, through the flags set here, tolerates revocation
        /// status that cannot be determined.
        /// </summary>
        public QuickenReceipt(bool isProduction, bool isCheckRevocation) {
            this.isProduction = isProduction;
            this.isCheckRevocation = isCheckRevocation;
            if (isCheckRevocation)
                verificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
            receipt = new SignedCms();
        }
        
        /// <summary>
        /// Basic receipt processing logic. Decodes the message and verifies the signature. Verifies that the signer name is appropriate.
        /// </summary>
        /// <param name="encodedReceipt"></param>
        /// <returns></returns>
        public bool DecodeAndVerify(byte[] encodedReceipt) {
            // Any decoding or JSON error lands in the catch and marks the receipt not well formed,
            // so Verify is skipped and IsValid is false.
            try {
                this.encodedReceipt = encodedReceipt;
                receipt.Decode(encodedReceipt);
                isWellFormed = true;
                
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.MissingMemberHandling = MissingMemberHandling.Ignore;
                // Unknown JSON members are ignored, so extra fields in the receipt do not make
                // decoding fail.
                receiptData = JsonConvert.DeserializeObject<SubscriptionResponse>(Encoding.UTF8.GetString(receipt.ContentInfo.Content), jsonSettings);
            } catch (Exception e) {
                Trace.TraceWarning("Decoding receipt failed with exception: ", e);
                isWellFormed = false;
            }

            if (isWellFormed)
                Verify();

            return IsValid;
        }

        public SubscriptionResponse ReceiptData {
            get {
                return receiptData;
            }
        }

        public DateTime GenerationTime {
            get {
                // Parses generatedAt on each read. Throws if the receipt was never decoded, since
                // receiptData is then null, or if the text is not a parsable date.
                return DateTime.Parse(receiptData.generatedAt);
            }
        }

        public byte[] EncodedReceipt {
            get {
                return encodedReceipt;
            }
        }

        public bool IsValid {
            get { return isWellFormed && isSignatureValid && isSignerCorrect && isTrustChainIntact && isRootTrusted && !isCertExpired && !isCertRevoked; }
        }

        /// <summary>
        /// Leaves out isCertExpired and isTrustChainIntact, because an expired certificate also
        /// makes chain building fail; the signature, signer, root and revocation checks still
        /// apply.
        /// </summary>
        public bool IsValidExceptForExpiredCerts {
            get { return isWellFormed && isSignatureValid && isSignerCorrect && isRootTrusted && !isCertRevoked; }
        }

        public bool IsWellFormed {
            get { return isWellFormed; }
        }

        public bool IsSignatureValid {
            get { return isSignatureValid; }
        }

        public bool IsSignerCorrect {
            get { return isSignerCorrect; }
        }

        public bool IsRootTrusted {
            get { return isRootTrusted; }
        }

        public bool IsCertRevoked {
            get { return isCertRevoked; }
        }

        public bool IsCertExpired {
            get { return isCertExpired; }
        }

        public bool IsTrustChainIntact {
            get { return isTrustChainIntact; }
        }

        public X509VerificationFlags VerificationFlags {
            get { return verificationFlags; }
            // The setter ORs the value in, so assigning adds flags and never clears ones already
            // set; the combined flags apply to the next VerifyCertificates.
            set { verificationFlags |= value; }
        }

        /// <summary>
        /// Resets every result flag first, so a later call cannot keep results from an earlier
        /// receipt.
        /// </summary>
        private void Verify() {
            isSignatureValid = false;
            isSignerCorrect = false;
            
            isTrustChainIntact = false;
            isRootTrusted = false;
            isCertExpired = false;
            isCertRevoked = false;

            VerifySignature();

            if (isSignatureValid)
                VerifySigner();

            if (isSignerCorrect)
                VerifyCertificates();
        }

        private void VerifySignature() {
            try {
                // Passing true checks only the signature, not the validity of the signer
                // certificate; VerifyCertificates checks the chain separately.
                receipt.CheckSignature(true);
                isSignatureValid = true;
            } catch (Exception e) {
                Trace.TraceWarning("Verifying signature failed", e);
                isSignatureValid = false;
            }
        }

        private void VerifySigner() {
            // Exactly one signer is accepted, and the check uses the CN of its certificate
            // subject. In production the CN must equal PRODUCTION_COMMON_NAME; otherwise either
            // signer name is accepted.
            if (receipt.SignerInfos.Count == 1) {
                SignerInfo signer = receipt.SignerInfos[0];
                // DNDictionary throws if the subject lacks a CN or repeats an attribute. This runs
                // outside DecodeAndVerify's try, so the exception reaches its caller.
                string commonName = DNDictionary(signer.Certificate.SubjectName)["CN"];
                if (isProduction)
                    isSignerCorrect = PRODUCTION_COMMON_NAME == commonName;
                else
                    isSignerCorrect = PRODUCTION_COMMON_NAME == commonName || NONPRODUCTION_COMMON_NAME == commonName;
            } else {
                Trace.TraceWarning("Receipt had number of signers other than one", receipt.SignerInfos.Count);
                isSignerCorrect = false;
            }
        }

        private void VerifyCertificates() {
            X509Chain chain = new X509Chain();
            // The receipt's own certificates are offered as extra chain material.
            // AllowUnknownCertificateAuthority lets the chain end in a root the machine does not
            // trust, and trust in that root is decided later by thumbprint instead.
            chain.ChainPolicy.ExtraStore.AddRange(receipt.Certificates);
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chain.ChainPolicy.RevocationMode = isCheckRevocation ? X509RevocationMode.Offline : X509RevocationMode.NoCheck;
            chain.ChainPolicy.UrlRetrievalTimeout = CRL_RETRIEVAL_TIMEOUT;
            chain.ChainPolicy.VerificationFlags = verificationFlags | X509VerificationFlags.AllowUnknownCertificateAuthority;

            isTrustChainIntact = chain.Build(receipt.SignerInfos[0].Certificate);
            
            if (!isTrustChainIntact) {
                Trace.TraceWarning("Build trust chain failed, errors follow");
                foreach (X509ChainStatus status in chain.ChainStatus)
                    Trace.TraceWarning(status.StatusInformation);
            }

            // Every chain element, root included, must be embedded in the receipt; a certificate
            // found only in a local store marks the chain not intact.
            foreach (X509ChainElement elm in chain.ChainElements) {
                if (!receipt.Certificates.Contains(elm.Certificate)) {
                    isTrustChainIntact = false;
                    Trace.TraceWarning("Certificate in chain but not in receipt", elm.Certificate);
                }
            }
            
            // Reads expiry and revocation from the chain status flags, whether or not Build
            // succeeded.
            foreach (X509ChainStatus status in chain.ChainStatus) {
                if (status.Status.HasFlag(X509ChainStatusFlags.NotTimeValid))
                    isCertExpired = true;
                if (status.Status.HasFlag(X509ChainStatusFlags.Revoked))
                    isCertRevoked = true;
            }

            isRootTrusted = true;
            // The last chain element is the root, and its thumbprint must equal
            // QUICKEN_ROOT_THUMBPRINT as an exact, case-sensitive string.
            X509Certificate2 rootcert = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
            if (QUICKEN_ROOT_THUMBPRINT != rootcert.Thumbprint) {
                Trace.TraceWarning("Root certificate thumbprint mismatch: ", rootcert.Thumbprint);
                isRootTrusted = false;
            }
        }

        /// <summary>
        /// Splits the distinguished name on commas and each part on "=", so "CN=Signer, O=Org"
        /// gives CN to Signer and O to Org. Repeated keys make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> DNDictionary(X500DistinguishedName name) {
            var parts = name.Name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Select(s => s.Trim().Split('=')).ToDictionary(s => s[0], s => s[1]);
        }
    }
}
