/*
 * Checks how Reader parses key,value text. Quoting and escaped newlines are tested on inline
 * bytes, and the shipped word and NG word tables are found by walking up from this source file's
 * own path.
 */
using System.IO;
using System.Runtime.CompilerServices;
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

		/// <summary>
		/// CallerFilePath fills self with this file's path at compile time, so the Resources folder
		/// is found relative to the source tree rather than the working directory.
		/// </summary>
		static string Resources([CallerFilePath] string self = "") =>
			Path.Combine(Path.GetDirectoryName(self), "..", "..", "001_Assets", "src", "Assets", "Resources");

		[Fact]
		public void TheShippedWordAndNgWordTablesParseAsWordManagerAndNGWordReadThem()
		{
			var words = Reader.CreateDictionary(File.ReadAllBytes(Path.Combine(Resources(), "word_data.csv")));
			Assert.Equal("Use 1 Gacha ticket to draw Premium 10 times? (you have 25 pcs)",
				string.Format(words["gacha_msg_execute_confirm"], "Gacha ticket", "1", "Premium", 10, 25, " pcs"));
			// The lookup key keeps its trailing space.
			Assert.Equal("Payment services act", words["fund_settlement "]);

			var ngWords = Reader.CreateList(File.ReadAllBytes(Path.Combine(Resources(), "ng_word_data.csv")));
			Assert.Contains("死ね", ngWords);
			Assert.DoesNotContain("", ngWords);
		}
	}
}
