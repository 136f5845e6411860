/*
 * Keeps authorization data (client credentials, username, access and refresh tokens with their
 * validity times) as separate encrypted files in isolated storage. Each public property maps to
 * one item name. Its getter goes through Load, which reads the file, decrypts it with DPAPI in the
 * configured scope and deserializes it. Its setter either calls Save, which serializes, encrypts
 * and writes, or deletes the file when given null. All items of one instance share a folder built
 * from the server host, app token and identity slot, and every access opens and disposes its own
 * store, so nothing is cached between calls.
 */
using FENVARIO.Authorization.Internal.Tracing;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace FENVARIO.Authorization.Internal
{
    internal class SecureData
    {
        /// <summary>
        /// Item names double as file names inside the data folder, so changing one leaves data
        /// already saved under the old name unreachable.
        /// </summary>
        private const string AccessTokenKeyName = "at";
        private const string AccessTokenValidEndDateTimeKeyName = "ated";
        private const string AccessTokenValidStartDateTimeKeyName = "atsd";
        private const string ClientIdKeyName = "cid";
        private const string ClientSecretKeyName = "cs";
        /// <summary>
        /// Together with AppToken, the host and slot make up the data folder name built by
        /// GetDataFolderName.
        /// </summary>
        private string mAuthorizationServerHost;
        private int mAuthorizedIdentitySlot;
        /// <summary>
        /// Both scopes are chosen together in the constructor so that encryption and storage agree:
        /// user-scoped data is encrypted for and stored under the current user, machine-scoped data
        /// for and under the machine.
        /// </summary>
        private DataProtectionScope mDataProtectionScope;
        private IsolatedStorageScope mIsolatedStorageScope;
        private const string RefreshTokenKeyName = "rt";
        private const string RefreshTokenValidEndDateTimeKeyName = "rted";
        private const string RefreshTokenValidStartDateTimeKeyName = "rtsd";
        private const string UsernameKeyName = "un";

        /// <summary>
        /// Save and load sensitive data ensuring the use of secure file system and data encrypting.
        /// </summary>
        /// <param name="dataStorageScope">Determines where data is securely stored.</param>
        /// <param name="authorizationServerHost">The first part of the file name.</param>
        /// <param name="appToken">The second part of the file name.</param>
        /// <param name="authorizedIdentitySlot">The third part of the file name.</param>
        /// <exception cref="System.NotSupportedException"><paramref name="appToken"/> contains a file path that is not supported</exception>
        public SecureData(DataStorageScope dataStorageScope, string authorizationServerHost, string appToken, int authorizedIdentitySlot)
        {
            // Any DataStorageScope other than CurrentUser or Machine leaves both scope fields at
            // their default values.
            if (dataStorageScope == DataStorageScope.CurrentUser)
            {
                mDataProtectionScope = DataProtectionScope.CurrentUser;
                // Assembly scope additionally separates stores by the identity of the calling
                // assembly.
                mIsolatedStorageScope = IsolatedStorageScope.Assembly | IsolatedStorageScope.User;
            }
            else if (dataStorageScope == DataStorageScope.Machine)
            {
                mDataProtectionScope = DataProtectionScope.LocalMachine;
                mIsolatedStorageScope = IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine;
            }
            // Split returns more than one part exactly when at least one invalid path character
            // occurs; for example, a token containing '<' splits into two parts and is rejected,
            // because the token becomes part of a folder name.
            if (appToken.Split(Path.GetInvalidPathChars()).Length > 1) throw new NotSupportedException("AppToken: '" + appToken + "' contains 1 or more characters not allowed in file paths.");
            mAuthorizationServerHost = authorizationServerHost;
            AppToken = appToken;
            mAuthorizedIdentitySlot = authorizedIdentitySlot;

            GetTokenForDifferentPlatform = false;
        }

        /// <summary>
        /// Joins with a backslash, so with host "server", app token "app" and slot 2 the access
        /// token is stored at "server-app-2\at".
        /// </summary>
        private string CreateFilePathFromItemName(string name)
        {
            return GetDataFolderName() + @"\" + name;
        }

        /// <summary>
        /// Removing an item that was never saved does nothing, because existence is checked first.
        /// </summary>
        private void Delete(string itemName)
        {
            var filePath = CreateFilePathFromItemName(itemName);
            using (var store = GetIsolatedStorageFile())
            {
                if (store.FileExists(filePath))
                    store.DeleteFile(filePath);
            }
        }

        /// <exception cref="System.IO.IsolatedStorage.IsolatedStorageException">
        /// Isolated storage is not enabled for the assembly.
        /// -or-
        /// Isolated storage is not enabled for a user on this machine.
        /// -or-
        /// The application domain the assembly is running in was not granted any level of isolated storage permission.
        /// </exception>
        internal void DeleteAll()
        {
            // Removes every item of this instance at once, including client id and secret, by
            // deleting the whole data folder; other folders in the same store are untouched.
            using (var store = GetIsolatedStorageFile())
            {
                RecursivelyDeleteIsolatedStorageDirectory(store, GetDataFolderName());
            }
        }

        /// <summary>
        /// This folder is what Save creates on the first write and what DeleteAll removes.
        /// </summary>
        private string GetDataFolderName()
        {
            return mAuthorizationServerHost + "-" + AppToken + "-" + mAuthorizedIdentitySlot;
        }

        private IsolatedStorageFile GetIsolatedStorageFile()
        {
            // Each call returns a new store object that must be disposed, which every caller here
            // does with a using block.
            return IsolatedStorageFile.GetStore(mIsolatedStorageScope, null, null);
        }

        /// <summary>
        /// Checks only that the file exists without decrypting it, so a Has property can be true
        /// while the matching getter returns null for a file that cannot be read.
        /// </summary>
        private bool HasItem(string itemName)
        {
            var filePath = CreateFilePathFromItemName(itemName);
            using (var store = GetIsolatedStorageFile())
            {
                return store.FileExists(filePath);
            }
        }

        private object Load(string itemName)
        {
            // Stays null when the file is missing, so a missing item and a failed read both give
            // null.
            object value = null;
            try
            {
                var filePath = CreateFilePathFromItemName(itemName);
                using (var store = GetIsolatedStorageFile())
                {
                    if (store.FileExists(filePath))
                        using (var fileStream = new IsolatedStorageFileStream(filePath, FileMode.Open, store))
                        {
                            // Reads the whole file into a buffer sized from the stream length,
                            // since the encrypted blob is decrypted as a unit.
                            byte[] encryptedData = new byte[fileStream.Length];
                            fileStream.Read(encryptedData, 0, encryptedData.Length);
                            // The binder limits deserialization to string and DateTime, the only
                            // types the properties store; anything else throws
                            // SerializationException, which the catch below turns into a null
                            // result.
                            var f = new BinaryFormatter { Binder = new StoredValueBinder() };
                            // Decryption uses the same scope as Save and no extra entropy, so data
                            // encrypted under another user or machine scope fails here and ends up
                            // as null.
                            byte[] decyrptedData = ProtectedData.Unprotect(encryptedData, null, mDataProtectionScope);
                            using (var m = new MemoryStream(decyrptedData))
                            {
                                value = f.Deserialize(m);
                            }
                        }
                }
            }
            catch (Exception e)
            {
                // Errors are traced and swallowed, so callers see a corrupt, unreadable or wrongly
                // typed item exactly as if it had never been saved.
                CustomTraceSource.Instance.Error(e);
            }
            return value;
        }

        private DateTime? LoadDateTime(string itemName)
        {
            object value = Load(itemName);
            if (value == null)
                return null;
            // Unboxes the stored value; the DateTime setters save a non-null DateTime?, which
            // boxes as a plain DateTime, so this cast matches what was written.
            return (DateTime)value;
        }

        private string LoadText(string itemName)
        {
            // A missing item arrives as null and is passed through by the cast.
            return (string)Load(itemName);
        }

        private void RecursivelyDeleteIsolatedStorageDirectory(IsolatedStorageFile isolatedStorageContainer, string directoryPath)
        {
            if (isolatedStorageContainer.DirectoryExists(directoryPath))
            {
                // The pattern "folder\*" yields bare names rather than paths, which is why each
                // name is prefixed with directoryPath again before deletion.
                string[] fileNames = isolatedStorageContainer.GetFileNames(directoryPath + @"\*");
                foreach (string fileName in fileNames)
                {
                    isolatedStorageContainer.DeleteFile(directoryPath + @"\" + fileName);
                }

                // Subfolders are emptied recursively before this folder itself is removed.
                string[] directoryNames = isolatedStorageContainer.GetDirectoryNames(directoryPath + @"\*");
                foreach (string directoryName in directoryNames)
                {
                    RecursivelyDeleteIsolatedStorageDirectory(isolatedStorageContainer, directoryPath + @"\" + directoryName);
                }

                // DeleteDirectory needs an empty folder, which is why files and subfolders are
                // removed first; existence is checked once more right before the delete.
                if (isolatedStorageContainer.DirectoryExists(directoryPath))
                {
                    isolatedStorageContainer.DeleteDirectory(directoryPath);
                }
            }
        }

        private void Save(string itemName, object value)
        {
            var filePath = CreateFilePathFromItemName(itemName);

            using (var m = new MemoryStream())
            {
                // The value written is always a string or a boxed DateTime from a property setter,
                // the two types Load's binder accepts.
                var f = new BinaryFormatter();
                f.Serialize(m, value);
                var unprotectedData = m.ToArray();
                // Encrypts for the configured scope with no extra entropy, matching what Load uses
                // to decrypt.
                var protectedData = ProtectedData.Protect(unprotectedData, null, mDataProtectionScope);
                using (var store = GetIsolatedStorageFile())
                {
                    // The folder must exist before a file stream can be opened in it; it is
                    // created on the first save after construction or after DeleteAll.
                    if (!store.DirectoryExists(GetDataFolderName()))
                    {
                        store.CreateDirectory(GetDataFolderName());
                    }
                    // FileMode.Create overwrites an existing item, so each save fully replaces the
                    // previous value.
                    using (var stream = new IsolatedStorageFileStream(filePath, FileMode.Create, store))
                    {
                        stream.Write(protectedData, 0, protectedData.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Stores access token that allows access to web services
        /// </summary>
        public string AccessToken
        {
            get { return LoadText(AccessTokenKeyName); }

            set
            {
                // Null means remove, so after setting null the getter returns null and
                // HasAccessToken is false.
                if (value == null) Delete(AccessTokenKeyName);
                else Save(AccessTokenKeyName, value);
            }
        }

        /// <summary>
        /// Access token end date and time. When not specified assumed that authorization server may specify.
        /// </summary>
        public DateTime? AccessTokenValidEndDateTime
        {
            get { return LoadDateTime(AccessTokenValidEndDateTimeKeyName); }
            set
            {
                // A non-null DateTime? is boxed as a plain DateTime, the type LoadDateTime unboxes
                // and the binder allows.
                if (value == null) Delete(AccessTokenValidEndDateTimeKeyName);
                else Save(AccessTokenValidEndDateTimeKeyName, value);
            }
        }

        /// <summary>
        /// Access token valid start date and time. When not specified application is assumed that authorization server has specified.
        /// </summary>
        public DateTime? AccessTokenValidStartDateTime
        {
            get { return LoadDateTime(AccessTokenValidStartDateTimeKeyName); }
            set
            {
                if (value == null) Delete(AccessTokenValidStartDateTimeKeyName);
                else Save(AccessTokenValidStartDateTimeKeyName, value);
            }
        }

        /// <summary>
        /// App token embedded in the file name.
        /// </summary>
        public string AppToken { get; private set; }

        /// <summary>
        /// True when data exists; otherwise false.
        /// </summary>
        public bool HasAccessToken { get { return HasItem(AccessTokenKeyName); } }

        /// <summary>
        /// ClientId and ClientSecret feed the Basic authorization header built in HttpTransaction;
        /// DeleteAll wipes them along with the tokens.
        /// </summary>
        public string ClientId
        {
            get { return LoadText(ClientIdKeyName); }
            set
            {
                if (value == null) Delete(ClientIdKeyName);
                else Save(ClientIdKeyName, value);
            }
        }

        public string ClientSecret
        {
            get { return LoadText(ClientSecretKeyName); }
            set
            {
                if (value == null) Delete(ClientSecretKeyName);
                else Save(ClientSecretKeyName, value);
            }
        }

        public bool HasRefreshToken { get { return HasItem(RefreshTokenKeyName); } }

        public bool HasUsername { get { return HasItem(UsernameKeyName); } }

        public string RefreshToken
        {
            get { return LoadText(RefreshTokenKeyName); }
            set
            {
                if (value == null) Delete(RefreshTokenKeyName);
                else Save(RefreshTokenKeyName, value);
            }
        }

        public DateTime? RefreshTokenValidEndDateTime
        {
            get { return LoadDateTime(RefreshTokenValidEndDateTimeKeyName); }
            set
            {
                if (value == null) Delete(RefreshTokenValidEndDateTimeKeyName);
                else Save(RefreshTokenValidEndDateTimeKeyName, value);
            }
        }

        public DateTime? RefreshTokenValidStartDateTime
        {
            get { return LoadDateTime(RefreshTokenValidStartDateTimeKeyName); }
            set
            {
                if (value == null) Delete(RefreshTokenValidStartDateTimeKeyName);
                else Save(RefreshTokenValidStartDateTimeKeyName, value);
            }
        }

        public string Username
        {
            get { return LoadText(UsernameKeyName); }
            set
            {
                if (value == null) Delete(UsernameKeyName);
                else Save(UsernameKeyName, value);
            }
        }

        /// <summary>
        /// Determines whether to get access token for different or same platform
        /// </summary>
        public bool GetTokenForDifferentPlatform
        {
            get;set;
        }

        /// <summary>
        /// Accepts only the full names of string and DateTime, whatever assembly name is given.
        /// </summary>
        private sealed class StoredValueBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string).FullName) return typeof(string);
                if (typeName == typeof(DateTime).FullName) return typeof(DateTime);
                throw new SerializationException("Unexpected type in stored data: " + typeName);
            }
        }
    }
}
