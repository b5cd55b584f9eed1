/*
 * Builds master table bytes in memory with BinaryWriter and feeds them to the game's LoadAllBinary
 * methods. The tests then check lookup by id, grouping of rows that share a key, and that a second
 * load replaces the earlier rows.
 */
using System.IO;
using System.Linq;
using System.Text;
using Jallalio.Master;
using Xunit;

namespace Tests.Master
{
	// Master tables read back from bytes written the way MasterData's files hold them:
	// a row count, then each row's columns in order (Int32, or a length-prefixed UTF-8 string).
	public class MasterTableTests
	{
		/// <summary>
		/// BinaryWriter's Write(string) puts a 7-bit encoded length before the UTF-8 bytes, which
		/// gives the length-prefixed strings the tables hold. The stream is rewound so the reader
		/// starts at the row count.
		/// </summary>
		internal static BinaryReader Rows(System.Action<BinaryWriter> write)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream, Encoding.UTF8);
			write(writer);
			writer.Flush();
			stream.Position = 0;
			return new BinaryReader(stream, Encoding.UTF8);
		}

		[Fact]
		public void ItemRowsAreReadColumnByColumnAndFoundById()
		{
			var reader = Rows(w =>
			{
				w.Write(1);
				w.Write(101); w.Write(3); w.Write("回復薬"); w.Write("HPを回復する"); w.Write(2); w.Write(50); w.Write(7); w.Write("2020-01-01 00:00:00"); w.Write("");
			});
			Item.LoadAllBinary(reader);

			var item = Item.Get(101);
			Assert.Equal("回復薬", item.item_name);
			Assert.Equal(50, item.sell_price);
			Assert.Equal("2020-01-01 00:00:00", item.start_at);
			Assert.Null(Item.Get(102));
			// The reader must stop exactly at the end of the stream, so the one row of ten columns
			// has to consume every byte written.
			Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
		}

		[Fact]
		public void RowsSharingAKeyAreGroupedAndAReloadReplacesThem()
		{
			QuestRank.LoadAllBinary(Rows(w =>
			{
				w.Write(3);
				w.Write(10); w.Write(1); w.Write(500); w.Write(2);
				w.Write(10); w.Write(2); w.Write(501); w.Write(3);
				w.Write(11); w.Write(1); w.Write(600); w.Write(1);
			}));
			Assert.Equal(new[] { 500, 501 }, QuestRank.Gets(10).Select(r => r.drop_group_id));
			Assert.Single(QuestRank.Get(r => r.rank == 1 && r.quest_id == 11));

			QuestRank.LoadAllBinary(Rows(w => { w.Write(1); w.Write(11); w.Write(1); w.Write(600); w.Write(1); }));
			Assert.Empty(QuestRank.Gets(10));
		}
	}
}
