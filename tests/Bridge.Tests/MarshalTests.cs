using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using msclr.interop;
using Xunit;

namespace Bridge.Tests
{
    public class MarshalTests
    {
        [Fact]
        public unsafe void UnicodeStringMarshaler_HandsOutTheTextAsNativeUtf16()
        {
            char* text;
            using (new UnicodeStringMarshaler(&text, "Übersicht 42"))
            {
                Assert.Equal("Übersicht 42", new string(text));
            }
        }

        [Fact]
        public unsafe void NativeBuffer_HandsOutTheTextAsNativeAnsi()
        {
            sbyte* text;
            using (new NativeBuffer(&text, "https://127.0.0.1/page?x=1"))
            {
                Assert.Equal("https://127.0.0.1/page?x=1", Marshal.PtrToStringAnsi((IntPtr)text));
            }
        }

        private sealed class Recorder : IDisposable
        {
            public readonly List<string> Log;
            public readonly string Name;

            public Recorder(List<string> log, string name)
            {
                Log = log;
                Name = name;
            }

            public void Dispose()
            {
                Log.Add(Name);
            }
        }

        [Fact]
        public void MarshalContext_DisposesItsCleanUpListInOrderAndSkipsOtherEntries()
        {
            List<string> log = new List<string>();
            marshal_context context = new marshal_context();
            context._clean_up_list.AddLast(new Recorder(log, "first"));
            context._clean_up_list.AddLast("not disposable");
            context._clean_up_list.AddLast(new Recorder(log, "second"));

            context.Dispose();

            Assert.Equal(new[] { "first", "second" }, log);
        }
    }
}
