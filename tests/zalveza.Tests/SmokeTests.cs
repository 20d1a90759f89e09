using Xunit;
namespace zalveza.Tests { public class SmokeTests { [Fact] public void Runs() { Assert.True(true); } } }
