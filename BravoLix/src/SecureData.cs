/*
 * Stores credentials and token validity times for one server host, app token and slot as small
 * encrypted files in isolated storage scoped to the user and assembly, one file per item, inside a
 * folder named from those three values. Each property getter loads and decrypts its item's file,
 * and each setter either saves the value or, given null, deletes the file. Save writes a one-byte
 * type tag followed by either a DateTime in binary form or a string, then encrypts the bytes with
 * ProtectedData for the current user. Load reverses those steps and returns null on any failure.
 * DeleteAll removes the whole folder for this combination.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
namespace BravoLix
{
    public class SecureData
    {
        //CLASS FIELDS:

        private string mAuthorizationServerHost;
        /// <summary>
        /// Part of the folder name, so each slot keeps its items apart from the other slots.
        /// </summary>
        private int mAuthorizedIdentitySlot;
        /// <summary>
        /// Set once in the constructor and used by every call that opens the store.
        /// </summary>
        private IsolatedStorageScope mIsolatedStorageScope;

        //CLASS CONSTRUCTORS:

        ///<summary>
        ///Class Constructor
        ///</summary>
        ///<param name="authorizationServerHost">Host URI of the Remote Authorization Server.</param>
        ///<param name="appToken">A unique identifier to allow the use of multiple instances of the Authorization Server for local client applications.</param>
        ///<param name="authorizedIdentitySlot">Indicate the Authorized Identity slot for the affiliate being authorized.</param>
        public SecureData(string authorizationServerHost, string appToken, int authorizedIdentitySlot)
        {
            mIsolatedStorageScope = System.IO.IsolatedStorage.IsolatedStorageScope.User | System.IO.IsolatedStorage.IsolatedStorageScope.Assembly;

            // Split returns more than one part only if the token holds at least one invalid path
            // character. For example, "a|b" splits into two parts and throws. A null token fails
            // here with NullReferenceException before any field is set.
            if (appToken.Split(System.IO.Path.GetInvalidPathChars()).Length > 1)
            {
                throw new System.NotSupportedException("AppToken: '" + appToken + "' contains 1 or more characters not allowed in file paths.");
            }

            mAuthorizationServerHost = authorizationServerHost;
            AppToken = appToken;
            mAuthorizedIdentitySlot = authorizedIdentitySlot;
        }

        //PROPERTIES:

        public string AccessToken
        {
            get
            {
                // Null when the file is missing or cannot be read or decrypted.
                return LoadText("at");
            }
            set
            {
                if (value == null)
                {
                    // Deleting the file also makes HasAccessToken false.
                    Delete("at");
                }
                else
                {
                    Save("at", value);
                }
            }
        }

        /// <summary>
        /// Stored with type tag 1, so Load hands it back as a boxed DateTime.
        /// </summary>
        public DateTime? AccessTokenValidEndDateTime
        {
            get
            {
                return LoadDateTime("ated");
            }
            set
            {
                if (value == null)
                {
                    Delete("ated");
                }
                else
                {
                    // A non-null DateTime? boxes to a plain DateTime, so the `is DateTime` test in
                    // Save takes the date branch.
                    Save("ated", value);
                }
            }
        }

        public DateTime? AccessTokenValidStartDateTime
        {
            get
            {
                return LoadDateTime("atsd");
            }
            set
            {
                if (value == null)
                {
                    Delete("atsd");
                }
                else
                {
                    Save("atsd", value);
                }
            }
        }

        /// <summary>
        /// Set only in the constructor, and it forms part of the data folder name.
        /// </summary>
        public string AppToken { get; private set; }

        /// <summary>
        /// Only checks that the file exists, so this can be true while AccessToken returns null
        /// because decryption failed.
        /// </summary>
        public bool HasAccessToken
        {
            get
            {
                return HasItem("at");
            }
        }

        public string ClientId
        {
            get
            {
                return LoadText("cid");
            }
            set
            {
                if (value == null)
                {
                    Delete("cid");
                }
                else
                {
                    Save("cid", value);
                }
            }
        }

        public string ClientSecret
        {
            get
            {
                return LoadText("cs");
            }
            set
            {
                if (value == null)
                {
                    Delete("cs");
                }
                else
                {
                    Save("cs", value);
                }
            }
        }

        public bool HasRefreshToken
        {
            get
            {
                return HasItem("rt");
            }
        }

        public bool HasUsername
        {
            get
            {
                return HasItem("un");
            }
        }

        public string RefreshToken
        {
            get
            {
                return LoadText("rt");
            }
            set
            {
                if (value == null)
                {
                    Delete("rt");
                }
                else
                {
                    Save("rt", value);
                }
            }
        }

        public DateTime? RefreshTokenValidEndDateTime
        {
            get
            {
                return LoadDateTime("rted");
            }
            set
            {
                if (value == null)
                {
                    Delete("rted");
                }
                else
                {
                    Save("rted", value);
                }
            }
        }

        public DateTime? RefreshTokenValidStartDateTime
        {
            get
            {
                return LoadDateTime("rtsd");
            }
            set
            {
                if (value == null)
                {
                    Delete("rtsd");
                }
                else
                {
                    Save("rtsd", value);
                }
            }
        }

        public string Username
        {
            get
            {
                return LoadText("un");
            }
            set
            {
                if (value == null)
                {
                    Delete("un");
                }
                else
                {
                    Save("un", value);
                }
            }
        }

        //CLASS METHODS:

        private string GetDataFolderName()
        {
            // With host "srv", token "app1" and slot 2, the folder is "srv-app1-2".
            return string.Concat(mAuthorizationServerHost, "-", AppToken, "-", mAuthorizedIdentitySlot);
        }

        private string CreateFilePathFromItemName(string name)
        {
            // Gives a path such as "srv-app1-2\at", relative to the isolated store's root.
            return GetDataFolderName() + "\\" + name;
        }

        /// <summary>
        /// Does nothing if the file is absent, and it leaves the folder in place even when the
        /// folder becomes empty.
        /// </summary>
        private void Delete(string itemName)
        {
            string filePath = CreateFilePathFromItemName(itemName);
            using (IsolatedStorageFile isolatedStorageContainer = GetIsolatedStorageFile())
            {
                if (isolatedStorageContainer.FileExists(filePath))
                {
                    isolatedStorageContainer.DeleteFile(filePath);
                }
            }
        }

        /// <summary>
        /// Removes only this host, token and slot folder. Folders for other slots or tokens stay.
        /// </summary>
        internal void DeleteAll()
        {
            using (IsolatedStorageFile isolatedStorageContainer = GetIsolatedStorageFile())
            {
                RecursivelyDeleteIsolatedStorageDirectory(isolatedStorageContainer, GetDataFolderName());
            }
        }

        /// <summary>
        /// A new store handle is opened on each call, and callers dispose it through their using
        /// blocks.
        /// </summary>
        private IsolatedStorageFile GetIsolatedStorageFile()
        {
            /*
             * GetStore returns the scoped isolated storage for an application and component.
             */
            return IsolatedStorageFile.GetStore(mIsolatedStorageScope, null, null);
        }

        private bool HasItem(string itemName)
        {
            string filePath = CreateFilePathFromItemName(itemName);
            using (IsolatedStorageFile isolatedStorageContainer = GetIsolatedStorageFile())
            {
                return isolatedStorageContainer.FileExists(filePath);
            }
        }

        /*
         * Loads an object from our Secure Data Storage.
         */
        private object Load(string itemName)
        {
            // Any exception, such as a corrupt file, data protected for another user or a
            // truncated stream, is swallowed so that the caller gets null.
            try
            {
                // Determine the full path and filename to load the requested item.
                string filePath = CreateFilePathFromItemName(itemName);

                using (IsolatedStorageFile securedDataStorageContainer = GetIsolatedStorageFile())
                {
                    if (securedDataStorageContainer.FileExists(filePath))
                    {
                        using (IsolatedStorageFileStream storageFileStream = new IsolatedStorageFileStream(filePath, FileMode.Open, securedDataStorageContainer))
                        {
                            // Create a byte array to hold the encrypted data read.
                            byte[] encryptedData = new byte[storageFileStream.Length];
                            
                            // Read the file.
                            storageFileStream.Read(encryptedData, 0, encryptedData.Length);
                            
                            // Get an unprotected byte array
                            byte[] unprotectedData = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.CurrentUser);
                            // Create a MemoryStream from the array. This will create a Serialized stream for us to deserialize.
                            using (MemoryStream ms = new MemoryStream(unprotectedData))
                            {
                                // Now decipher the byte array to a usuable object.
                                BinaryReader deserializer = new BinaryReader(ms);
                                // Tag 1 means a DateTime stored as an Int64. Any other tag is read
                                // as a length-prefixed string.
                                if (deserializer.ReadByte() == 1)
                                {
                                    // FromBinary restores the Kind that ToBinary encoded when the
                                    // value was saved.
                                    return DateTime.FromBinary(deserializer.ReadInt64());
                                }
                                return deserializer.ReadString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when the file is missing or when the try block threw.
            return null;
        }

        private DateTime? LoadDateTime(string itemName)
        {
            var dateTimeObject = this.Load(itemName);
            if (dateTimeObject == null)
            {
                return null;
            }
            else
            {
                // If the file under this key was saved as a string, this cast throws
                // InvalidCastException, which Load's catch does not cover.
                return (DateTime)dateTimeObject;
            }
        }

        private string LoadText(string itemName)
        {
            // If the file under this key holds a DateTime, the cast throws InvalidCastException. A
            // missing item gives null.
            return (string)this.Load(itemName);
        }

        private void RecursivelyDeleteIsolatedStorageDirectory(IsolatedStorageFile isolatedStorageContainer, string directoryPath)
        {
            // A missing folder is a no-op, so DeleteAll on an empty store does not throw.
            if (isolatedStorageContainer.DirectoryExists(directoryPath))
            {
                // GetFileNames returns bare names, so each one is joined back to the folder path.
                // Files go first so the folder is empty before DeleteDirectory.
                foreach (string filename in isolatedStorageContainer.GetFileNames(directoryPath + "\\*"))
                {
                    isolatedStorageContainer.DeleteFile(directoryPath + "\\" + filename);
                }

                // Each subfolder is emptied recursively before its parent is removed.
                foreach (string sub_directory in isolatedStorageContainer.GetDirectoryNames(directoryPath + "\\*"))
                {
                    this.RecursivelyDeleteIsolatedStorageDirectory(isolatedStorageContainer, directoryPath + "\\" + sub_directory);
                }

                // Checked again before removal, because DeleteDirectory would throw if the folder
                // were already gone.
                if (isolatedStorageContainer.DirectoryExists(directoryPath))
                {
                    isolatedStorageContainer.DeleteDirectory(directoryPath);
                }
            }
        }
        
        /*
         * Saves an object to our Secure Data Storage.
         */
        private void Save(string itemName, object value)
        {
            string filePath = CreateFilePathFromItemName(itemName);

            // Serialize the object then Encrypt byte stream using a machine/user based key
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter Serializer = new BinaryWriter(ms);
                // The tag byte lets Load know which reader call matches the payload that follows.
                if (value is DateTime)
                {
                    Serializer.Write((byte)1);
                    Serializer.Write(((DateTime)value).ToBinary());
                }
                else
                {
                    Serializer.Write((byte)0);
                    // BinaryWriter prefixes the string with its length. Any value that is neither
                    // DateTime nor string makes this cast throw.
                    Serializer.Write((string)value);
                }
                // Flushes the writer so that ms.ToArray sees all the bytes.
                Serializer.Flush();

                // Get a Serialized byte array version of the data we want to encrypt
                byte[] serializedData = ms.ToArray();
                // Uses no extra entropy and the CurrentUser scope, matching Unprotect in Load.
                // Only the same Windows user can decrypt the data.
                byte[] encryptedData = ProtectedData.Protect(serializedData, null, DataProtectionScope.CurrentUser);

                using (IsolatedStorageFile securedDataStorageContainer = this.GetIsolatedStorageFile())
                {
                    // The folder must exist before a file can be created inside it.
                    if (!securedDataStorageContainer.DirectoryExists(this.GetDataFolderName()))
                    {
                        securedDataStorageContainer.CreateDirectory(this.GetDataFolderName());
                    }

                    // FileMode.Create truncates an existing file, so no bytes from a longer
                    // earlier value are left behind.
                    using (IsolatedStorageFileStream storageFileStream = new IsolatedStorageFileStream(filePath, FileMode.Create, securedDataStorageContainer))
                    {
                        storageFileStream.Write(encryptedData, 0, encryptedData.Length);
                    }
                }
            }
        }
    }
}
