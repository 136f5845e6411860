using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EvmeFen.Dashboard.Helper;
using EvmeFen.MessageQueue;
using Xunit;

namespace Bridge.Tests
{
    public class Module1Tests
    {
        /// <summary>
        /// The host's string object: text inline while capacity is under 16, else behind the pointer
        /// at offset 0.
        /// </summary>
        [Fact]
        public unsafe void AddMessageData_ReadsInlineAndPointedToHostStrings()
        {
            MessageQueueData queue = new MessageQueueData(new List<int> { 1, 2 });
            MessageQueue.Instance.Messages[queue.MessageQueueId] = queue;
            string longText = "{\"reply\":\"a message longer than sixteen bytes\"}";
            IntPtr longBuffer = Marshal.StringToHGlobalAnsi(longText);
            try
            {
                std.basic_string shortString = new std.basic_string { size = 5, capacity = 15 };
                byte[] shortBytes = System.Text.Encoding.ASCII.GetBytes("short\0");
                for (int i = 0; i < shortBytes.Length; i++)
                {
                    shortString.buffer[i] = (sbyte)shortBytes[i];
                }
                std.basic_string longString = new std.basic_string { pointer = (sbyte*)longBuffer, size = longText.Length, capacity = 63 };

                Module1.AddMessageData(queue.MessageQueueId, 1, &shortString);
                Module1.AddMessageData(queue.MessageQueueId, 2, &longString);

                Assert.Equal("short", queue.MessagesResult[1]);
                Assert.Equal(longText, queue.MessagesResult[2]);
            }
            finally
            {
                Marshal.FreeHGlobal(longBuffer);
                MessageQueue.Instance.Messages.Remove(queue.MessageQueueId);
            }
        }

        [Fact]
        public void HandleTabKeyMessage_ClaimsKeyboardInputOnGetDlgCode()
        {
            bool handled = false;

            IntPtr answer = Module1.HandleTabKeyMessage(IntPtr.Zero, 135, IntPtr.Zero, IntPtr.Zero, ref handled);

            Assert.True(handled);
            Assert.Equal(0x87, answer.ToInt32());
        }

        /// <summary>
        /// The host's ReinitializeDashboard drops the tiles and tells the dashboard panel, which
        /// listens to DashboardChanged: this handler stands in for the panel (CreateDashboardView's
        /// WPF window), since WPF does not load under Mono.
        /// </summary>
        [Fact]
        public void ReinitializeDashboard_ClearsTheTilesThePanelShows()
        {
            DashboardHelper dashboard = DashboardHelper.Instance;
            dashboard.SetDashboardData("{\"dashboard\":{\"tileData\":[{\"qid\":2,\"type\":2,\"visibleState\":true}]}}");
            Assert.Single(dashboard.Tiles);
            var shown = new List<int>();
            EventHandler panel = (sender, e) => shown.Add(dashboard.Tiles.Count);
            dashboard.DashboardChanged += panel;

            Module1.ReinitializeDashboard();

            dashboard.DashboardChanged -= panel;
            Assert.Equal(new[] { 0 }, shown);
        }
    }
}
