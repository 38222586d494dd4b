using CommonControls.Communication;
using Xunit;

namespace CommonControls.Tests
{
    public class CommunicationTests
    {
        [Fact]
        public void NotifyLSave_RaisesEventWithDataObject()
        {
            CommunicationObject bus = new CommunicationObject();
            object seen = null;
            bus.NotifyLSaveEvent += () => seen = bus.DataObject;
            bus.DataObject = "roof";

            bus.NotifyLSave();
            Assert.Equal("roof", seen);
        }

        [Fact]
        public void AssemblyResolverRequest_GoesToAssemblyResolverObject_AndKeepsDataObject()
        {
            CommunicationObject bus = new CommunicationObject();
            bus.DataObject = "roof";
            AssemblyResolverRequest request = new AssemblyResolverRequest("CommonControls");

            bus.DataObject = request;
            Assert.Equal("roof", bus.DataObject);
            Assert.Same(request, bus.AssemblyResolverObject);
        }
    }
}
