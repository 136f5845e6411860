using System;
using Intuit.Dalvevik.Wte.TaxContainer;
using Xunit;

namespace SmallLibraries.Tests
{
    public class TaxContainerTests
    {
        [Fact]
        public void EntityTypeCarriesItsDocumentPath()
        {
            var field = typeof(EntityType).GetField(EntityType.EFILE.ToString());
            var attribute = (StringValueAttribute)Attribute.GetCustomAttribute(field, typeof(StringValueAttribute));
            Assert.Equal("/tax/income/individual/taxreturn/efile", attribute.StringValue);
        }
    }
}
