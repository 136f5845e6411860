/*
 * Decodes a CMS/PKCS#7 signed receipt, reads its signed content as JSON into a
 * SubscriptionResponse, and checks it in stages: signature, signer common name, then the
 * certificate chain, root thumbprint, expiry and revocation. DecodeAndVerify is the entry point;
 * it stores each stage's outcome in a private flag that the Is* properties expose, and IsValid
 * combines them. Each stage runs only when the one before it passed, so the flags of skipped
 * stages stay false. An instance can be reused, because every verification first resets the flags,
 * and the properties report the most recent call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using CyroLix.SubscriptionInfo.ResponseObjects;

namespace CyroLix.SubscriptionInfo
{
    class GarmevoReceipt
    {
        private const string PRODUCTION_COMMON_NAME     = "Garmevo Receipt Signer";
        private const string NONPRODUCTION_COMMON_NAME  = "Garmevo Non-production Receipt Signer";
        /// <summary>
        /// Expected SHA-1 thumbprint of the last certificate in the built chain, compared as an
        /// exact string in VerifyCertificates.
        /// </summary>
        private const string GARMEVO_ROOT_THUMBPRINT    = "C7264D45896D4A74CA320E04191D168DE2357F3F";

        private byte[] encodedReceipt;
        private SignedCms receipt;
        private SubscriptionResponse receiptData;
        private X509VerificationFlags verificationFlags;

        private bool isProduction, isCheckRevocation;
        private bool isWellFormed, isSignatureValid, isSignerCorrect, isRootTrusted, isCertExpired, isCertRevoked, isTrustChainIntact;

        /// <summary>
        /// Becomes the chain policy's URL retrieval timeout, which limits how long online
        /// revocation lookups may take.
        /// </summary>
        private readonly TimeSpan CRL_RETRIEVAL_TIMEOUT = TimeSpan.FromSeconds(1);

        public GarmevoReceipt(bool isProduction, bool isCheckRevocation = false)
        {
            this.isProduction = isProduction;
            this.isCheckRevocation = isCheckRevocation;

            // With revocation checking on, an unknown revocation status for the end or CA
            // certificates is ignored, so only a definite Revoked status is recorded; otherwise
            // the flags start empty and the revocation mode is NoCheck.
            if (isCheckRevocation)
                verificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;

            receipt = new SignedCms();
        }

        public bool DecodeAndVerify(byte[] encodedReceipt)
        {
            try
            {
                this.encodedReceipt = encodedReceipt;
                // isWellFormed is set before the JSON step, but the catch clears it again if
                // deserialization throws.
                receipt.Decode(encodedReceipt);
                isWellFormed = true;
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                // The signed content is read as UTF-8 JSON, and fields that SubscriptionResponse
                // lacks are ignored instead of failing.
                receiptData = JsonConvert.DeserializeObject<SubscriptionResponse>(Encoding.UTF8.GetString(receipt.ContentInfo.Content), jsonSettings);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Decoding receipt failed with exception: {0}", e);
                isWellFormed = false;
            }

            if (isWellFormed)
                Verify();

            return IsValid;
        }

        public SubscriptionResponse ReceiptData
        { get { return receiptData; } }

        /// <summary>
        /// Parses the receipt's generatedAt string, so a successful decode must come first.
        /// </summary>
        public DateTime GenerationTime
        { get { return DateTime.Parse(receiptData.generatedAt); } }

        public byte[] EncodedReceipt
        { get { return encodedReceipt; } }

        public bool IsValid
        { get { return isWellFormed && isSignatureValid && isSignerCorrect && isTrustChainIntact && isRootTrusted && !isCertExpired && !isCertRevoked; } }

        /// <summary>
        /// Leaves out expiry and the chain-build result, because an expired certificate alone makes
        /// X509Chain.Build fail; signature, signer, root and revocation must still pass.
        /// </summary>
        public bool IsValidExceptForExpiredCerts
        { get { return isWellFormed && isSignatureValid && isSignerCorrect && isRootTrusted && !isCertRevoked; } }

        public bool IsWellFormed
        { get { return isWellFormed; } }

        public bool IsSignatureValid
        { get { return isSignatureValid; } }

        public bool IsSignerCorrect
        { get { return isSignerCorrect; } }

        public bool IsRootTrusted
        { get { return isRootTrusted; } }

        public bool IsCertRevoked
        { get { return isCertRevoked; } }

        public bool IsCertExpired
        { get { return isCertExpired; } }

        public bool IsTrustChainIntact
        { get { return isTrustChainIntact; } }

        public X509VerificationFlags VerificationFlags
        { 
            get { return verificationFlags; }
            // Flags can only be added through OR. They are read in VerifyCertificates, so they
            // must be set before DecodeAndVerify to take effect.
            set { verificationFlags |= value; }
        }

        private void Verify()
        {
            // Reset first so that a reused instance never keeps results from an earlier receipt.
            isSignatureValid = isSignerCorrect = isTrustChainIntact = isRootTrusted = isCertExpired = isCertRevoked = false;

            VerifySignature();

            if (isSignatureValid)
                VerifySigner();

            if(isSignerCorrect)
                VerifyCertificates();
        }

        /* Ensure that the signature is valid */
        private void VerifySignature()
        {
            try
            {
                // Passing true checks only the signature and skips certificate validation, which
                // VerifyCertificates does separately.
                receipt.CheckSignature(true);
                isSignatureValid = true;
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Verifying signature failed: {0}", e);
                isSignatureValid = false;
            }
        }

        private void VerifySigner()
        {
            // Exactly one signer is required. In production its CN must equal the production name;
            // otherwise either name is accepted.
            if (receipt.SignerInfos.Count == 1)
            {
                string actualSignerName = DNDictionary(receipt.SignerInfos[0].Certificate.SubjectName)["CN"];

                if (isProduction)
                    isSignerCorrect = PRODUCTION_COMMON_NAME == actualSignerName;
                else
                    isSignerCorrect = PRODUCTION_COMMON_NAME == actualSignerName || NONPRODUCTION_COMMON_NAME == actualSignerName;

            }
            else
            {
                Trace.TraceWarning("Receipt had number of signers other than one: {0}", receipt.SignerInfos.Count);
                isSignerCorrect = false;
            }
        }

        private void VerifyCertificates()
        {
            X509Chain certificateChain = new X509Chain();
            // Certificates embedded in the receipt act as the intermediates available to the chain
            // builder.
            certificateChain.ChainPolicy.ExtraStore.AddRange(receipt.Certificates);
            certificateChain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            certificateChain.ChainPolicy.RevocationMode = isCheckRevocation ? X509RevocationMode.Online : X509RevocationMode.NoCheck;
            certificateChain.ChainPolicy.UrlRetrievalTimeout = CRL_RETRIEVAL_TIMEOUT;
            // AllowUnknownCertificateAuthority lets the chain end at a root that is absent from
            // the machine store, because the root is pinned by thumbprint further down.
            certificateChain.ChainPolicy.VerificationFlags = verificationFlags | X509VerificationFlags.AllowUnknownCertificateAuthority;
            isTrustChainIntact = certificateChain.Build(receipt.SignerInfos[0].Certificate);
            if (!isTrustChainIntact)
            {
                Trace.TraceWarning("Build trust chain failed, errors follow");
                foreach (X509ChainStatus status in certificateChain.ChainStatus)
                    Trace.TraceWarning(status.StatusInformation);
            }
            {
                // Runs whether or not Build succeeded, so the expiry, revocation and root flags
                // are still filled in. Every chain element must be one of the receipt's own
                // certificates, so a chain that brings in a certificate from elsewhere is not
                // intact.
                foreach (X509ChainElement chainElement in certificateChain.ChainElements)
                {
                    if (!receipt.Certificates.Contains(chainElement.Certificate))
                    {
                        isTrustChainIntact = false;
                        Trace.TraceWarning("Certificate in chain but not in receipt: {0}", chainElement.Certificate);
                    }
                }

                foreach (X509ChainStatus status in certificateChain.ChainStatus)
                {
                    if (status.Status.HasFlag(X509ChainStatusFlags.NotTimeValid))
                        isCertExpired = true;
                    if (status.Status.HasFlag(X509ChainStatusFlags.Revoked))
                        isCertRevoked = true;
                }

                // Check Garmevo's root CA
                isRootTrusted = true;
                // The last chain element is the root.
                X509Certificate2 rootCert = certificateChain.ChainElements[certificateChain.ChainElements.Count - 1].Certificate;
                if (GARMEVO_ROOT_THUMBPRINT != rootCert.Thumbprint)
                {
                    Trace.TraceWarning("Root certificate thumbprint mismatch: {0}", rootCert.Thumbprint);
                    isRootTrusted = false;
                }
            }
        }

        private static Dictionary<string, string> DNDictionary(X500DistinguishedName name)
        {
            // Splits the DN string on commas and then each part on '='; for example "CN=Garmevo
            // Receipt Signer, O=X" gives CN → "Garmevo Receipt Signer" and O → "X".
            return name.Name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim().Split('=')).ToDictionary(s => s[0], s => s[1]);
        }
    }
}
