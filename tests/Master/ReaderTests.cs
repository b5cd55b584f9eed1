using System.Text;
using Xunit;

namespace Tests.Master
{
	// Reader parses the game's key,value text tables (such as word_data).
	public class ReaderTests
	{
		[Fact]
		public void QuotedCommasStayInTheValueAndEscapedNewlinesAreRestored()
		{
			var bytes = Encoding.UTF8.GetBytes("TITLE,\"Hello, world\"\nBODY,line1\\nline2\n");
			var words = Reader.CreateDictionary(bytes);
			Assert.Equal("Hello, world", words["TITLE"]);
			Assert.Equal("line1\nline2", words["BODY"]);
		}
	}
}
