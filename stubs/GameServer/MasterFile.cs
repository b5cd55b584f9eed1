// Stands in for the master data build of the game's servers: a plain text table file (sqlites/<ver>/<name>.txt) encoded as
// MasterData reads <name>: per table ("= Name", a header of column:int|string, then tab-separated rows) the row count and each
// row's cells (BinaryWriter Int32 or 7-bit-length string), through LZ4Stream, then AES-256-CBC (zero padding) with Keystore's key.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Jallalio.Networking;

namespace GameServer
{
	public static class MasterFile
	{
		public static byte[] Encode(string text)
		{
			var plain = new MemoryStream();
			using (var lz4 = new LZ4.LZ4Stream(plain, LZ4.LZ4StreamMode.Compress, LZ4.LZ4StreamFlags.HighCompression, 1 * 1024 * 1024))
			using (var writer = new BinaryWriter(lz4))
				foreach (var table in Tables(text))
				{
					writer.Write(table.rows.Count);
					foreach (var row in table.rows)
						for (var i = 0; i < table.columns.Length; i++)
						{
							var cell = i < row.Length ? row[i] : "";
							if (table.columns[i].EndsWith(":int"))
								writer.Write(cell.Length == 0 ? 0 : int.Parse(cell));
							else
								writer.Write(cell.Replace("\\n", "\n"));
						}
				}
			var aes = Aes.Create();
			aes.Key = Encoding.UTF8.GetBytes(Keystore.GetEncryptionKey());
			aes.IV = Encoding.UTF8.GetBytes(Keystore.GetEncryptionIV());
			return aes.EncryptCbc(plain.ToArray(), aes.IV, PaddingMode.Zeros);
		}

		static IEnumerable<(string[] columns, List<string[]> rows)> Tables(string text)
		{
			(string[] columns, List<string[]> rows) table = (null, null);
			foreach (var line in text.Replace("\r", "").Split('\n').Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
				if (line.StartsWith("= "))
				{
					if (table.rows != null)
						yield return table;
					table = (null, new List<string[]>());
				}
				else if (table.columns == null)
					table.columns = line.Split('\t');
				else
					table.rows.Add(line.Split('\t'));
			if (table.rows != null)
				yield return table;
		}
	}
}
