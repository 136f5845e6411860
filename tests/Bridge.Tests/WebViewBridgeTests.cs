using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlviTix;
using Xunit;

namespace Bridge.Tests
{
    /// <summary>
    /// The bridges hand a browser's messages and navigations to the host's native callbacks
    /// (Module1.browserMessageCallback, Module1.browserNavigationCallback); the host side here is a managed delegate behind a native pointer.
    /// </summary>
    public class WebViewBridgeTests : IDisposable
    {
        private readonly List<string> received = new List<string>();
        private readonly Module1.BrowserTextCallback callback;

        public unsafe WebViewBridgeTests()
        {
            callback = (id, text) => received.Add(id + ":" + Marshal.PtrToStringAnsi((IntPtr)text));
        }

        public unsafe void Dispose()
        {
            Module1.browserMessageCallback = null;
            Module1.browserNavigationCallback = null;
        }

        [Fact]
        public unsafe void MessageBridge_HandsTheMessageWithItsBrowserIdToTheHostCallback()
        {
            Module1.browserMessageCallback = (void*)Marshal.GetFunctionPointerForDelegate(callback);

            new WV2MessageBridge(7).ForwardMessage("{\"cmd\":\"close\"}");

            Assert.Equal(new[] { "7:{\"cmd\":\"close\"}" }, received);
        }

        [Fact]
        public unsafe void NavigationBridge_UsesTheNavigationCallbackNotTheMessageOne()
        {
            Module1.browserMessageCallback = (void*)Marshal.GetFunctionPointerForDelegate(callback);

            new WV2NavigationBridge(3).ForwardNavigation("https://127.0.0.1/next");
            Module1.browserNavigationCallback = (void*)Marshal.GetFunctionPointerForDelegate(callback);
            new WV2NavigationBridge(3).ForwardNavigation("https://127.0.0.1/next");

            Assert.Equal(new[] { "3:https://127.0.0.1/next" }, received);
        }
    }
}
