using NUnit.Framework;

namespace Samples
{
    public class First
    {
        [Test]
        public void Passes() { }

        [Test]
        public void Fails() { Assert.Fail("fails on purpose"); }
    }

    public class Second
    {
        // Same short name as First.Passes: only its full name tells them apart.
        [Test]
        public void Passes() { }
    }
}
