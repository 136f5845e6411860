using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Security.Policy;
using FENVARIO.Authorization;

namespace Tests.Shared
{
    /// <summary>
    /// A folder under the user's profile that the code under test makes (its trace log, analytics
    /// cache, settings folder): the outermost part of the path missing when the test starts is
    /// removed when it ends; what was there before stays.
    /// </summary>
    internal sealed class MadeFolder : IDisposable
    {
        private readonly string folder;

        public MadeFolder(Environment.SpecialFolder root, string path)
        {
            folder = Path.Combine(Environment.GetFolderPath(root), path);
            while (!Directory.Exists(Path.GetDirectoryName(folder)))
            {
                folder = Path.GetDirectoryName(folder);
            }
            folder = Directory.Exists(folder) ? null : folder;
        }

        public void Dispose()
        {
            if (folder != null && Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// The user store (isolated storage, user and assembly scope) an assembly of the code under test
    /// keeps its data in: removed, with the identity file Mono writes beside the store's folder.
    /// </summary>
    internal static class UserStore
    {
        public static void Remove(Assembly owner)
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, new Url(owner.CodeBase));
            var folder = (DirectoryInfo)typeof(IsolatedStorageFile).GetField("directory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store);
            store.Remove();
            File.Delete(folder.FullName + ".storage");
        }
    }

    /// <summary>
    /// What signing in through the authorization client leaves in the user's profile: its trace
    /// log, the isolated-storage folder and its user store (the token store). Removed at the end:
    /// the user store, then the storage and log folders if the test made them.
    /// </summary>
    internal sealed class SignInLeftovers : IDisposable
    {
        /// <summary>The trace log's folder, under LocalApplicationData.</summary>
        public const string LogFolder = "Quicken/Common/Authorization/v1/Logs";

        private readonly MadeFolder log = new MadeFolder(Environment.SpecialFolder.LocalApplicationData, LogFolder);
        private readonly MadeFolder stores = new MadeFolder(Environment.SpecialFolder.ApplicationData, ".isolated-storage");

        public void Dispose()
        {
            UserStore.Remove(typeof(AuthorizationClient).Assembly);
            stores.Dispose();
            log.Dispose();
        }
    }
}
