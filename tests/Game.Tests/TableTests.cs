/*
 * Checks that TableManager loads: the full table set during a normal start with no table errors in
 * the log, the map idx list against the bundled TB_MAP rows, and the fallback to the bundled
 * tables when a patch directory is missing a file. The last two tests build GameRun without a
 * server or a boot and call TableManager directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The shipped tables load whole and answer every key start-up asks for, and the key
	/// rules TableManager states hold (map idx order, a missing patch file falling back).
	/// </summary>
	public class TableTests {
		private static TableManager Tables {
			get { return SingletonMonoBehaviour<TableManager>.Instance; }
		}

		private static string Bundled {
			get { return Path.Combine(EngineHost.ResourcesRoot, "Local", "Test"); }
		}

		/// <summary>TableManager's error logs (a missing key or file) and any exception out of a table load.</summary>
		private static string[] TableErrors(GameRun game) {
			// Table errors are found as log lines with TableManager's error prefixes or as stack
			// frames inside TableManager or ExcelTabText.
			return game.Log.Split('\n').Where(l => l.StartsWith("Error: tb_", StringComparison.Ordinal) || l.StartsWith("Error: not exist file", StringComparison.Ordinal)
				|| l.Contains("at TableManager.") || l.Contains("at ExcelTabText")).ToArray();
		}

		[Fact]
		public void EveryShippedTableLoads_BundledAndPatched_AndStartUpFindsEveryKeyItAsksFor() {
			using (var game = new GameRun()) {
				game.ToLobby();

				Assert.True(Tables.IsLoaded);
				Assert.Contains("=== patch: complete start login ===", game.Log);
				Assert.Empty(TableErrors(game));
			}
		}

		[Fact]
		public void MapIdxListWalksTheMapsInIdxOrder() {
			using (new GameRun(startServer: false, boot: false)) {
				// The first column of every non-blank row after the header line is that map's idx.
				var rows = File.ReadAllLines(Path.Combine(Bundled, "TB_MAP.txt")).Skip(1).Where(l => l.Trim().Length > 0).Select(l => long.Parse(l.Split('\t')[0])).ToList();

				var list = Tables.GetMapIdxList();

				Assert.Equal(rows.OrderBy(i => i), list);
				// The idxs must also run 1, 2, … n with no gap.
				Assert.Equal(Enumerable.Range(1, rows.Count).Select(i => (long)i), list);
			}
		}

		[Fact]
		public void AMissingPatchFileFallsBackToTheBundledTables() {
			using (var game = new GameRun(startServer: false, boot: false)) {
				// A patch copy of every bundled table is written without its extension, with a
				// marker text swapped in; TB_PVP is then deleted, so the patch set is one file
				// short.
				var patch = Directory.CreateDirectory(Path.Combine(game.DataDir, "patch")).FullName;
				foreach (var file in Directory.GetFiles(Bundled, "TB_*.txt")) {
					File.WriteAllText(Path.Combine(patch, Path.GetFileNameWithoutExtension(file)), File.ReadAllText(file).Replace("Could not connect", "PATCHED"));
				}
				File.Delete(Path.Combine(patch, "TB_PVP"));
				Assert.True(Tables.IsLoaded);

				// Loading the incomplete patch set reports failure.
				Assert.False(Tables.LoadPatchFile(patch));

				Assert.True(Tables.IsLoaded);
				// The string still reads "Could not connect" rather than the PATCHED marker, so
				// that text was not taken from the patch.
				Assert.StartsWith("Could not connect", Tables.GetString("common_recontect_01", SupportLanguage.en));
				Assert.Equal(File.ReadAllLines(Path.Combine(Bundled, "TB_MAP.txt")).Skip(1).Count(l => l.Trim().Length > 0), Tables.GetMapCnt());
				Assert.NotNull(Tables.GetPvp(1));
			}
		}
	}
}
