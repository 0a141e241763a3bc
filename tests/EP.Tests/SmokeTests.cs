using Xunit;
namespace EP.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void Builds() { Assert.NotNull(typeof(EP.clsApp)); }
	}
}
