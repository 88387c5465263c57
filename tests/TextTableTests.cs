/*
 * Two checks on the game's data tables. The first test finds the source tree, collects every text
 * ID that the source names, and fails if any is missing from the text table. The second test fills
 * a TableManager with profile, family-profile and tower items and checks which bundle names its
 * download list gives for each table type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// Issue 22's texts: a member of TextEnum that the game shows without a row of the text table shows the unknown text.
[Collection("Engine")]
public class TextTableTests
{
	[Fact]
	public void EveryTextTheCodeNamesHasARow()
	{
		// Walks up from the test output directory until a folder holding src/TextEnum.cs is found.
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "src", "TextEnum.cs")))
			root = Path.GetDirectoryName(root);
		string src = Path.Combine(root, "src");
		var rows = XDocument.Load(Path.Combine(src, "Resources", "DataTable", "TextTable.xml")).Root.Elements("Row")
			.Select(r => (int)r.Element("ID")).ToHashSet();
		var named = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
			.Where(f => Path.GetFileName(f) != "TextEnum.cs")
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(?<![\w.])TextEnum\.(\w+)|TextManager\.Inst\.GetText\(\s*(\d+)\s*[,)]").Cast<Match>())
			.Select(m => m.Groups[1].Success ? (int)Enum.Parse(typeof(TextEnum), m.Groups[1].Value) : int.Parse(m.Groups[2].Value))
			.Distinct();
		// Each missing ID is reported as the number and its enum name, so the failure message
		// shows which texts lack a row.
		Assert.Empty(named.Where(id => !rows.Contains(id)).Select(id => id + " " + (TextEnum)id));
	}

	// A table's download list names the bundles of that table's own items (of a profile table: its skins and backgrounds).
	[Fact]
	public void ATablesDownloadListNamesItsOwnBundles()
	{
		var table = new UnityEngine.GameObject("ProfileTables").AddComponent<TableManager>();
		table.m_CoupleTable = new Dictionary<int, CoupleInfo>();
		table.m_ProfileItemInfo = (Dictionary<int, ProfileItemInfo>)GameServer.TableFile.Read(
			Path.Combine(AppContext.BaseDirectory, "Data", "Bundles", "binarytable", "lbm_itemtable_profile.txt")).Objects[0];
		table.m_FamProfileItemInfo = new Dictionary<int, FamProfileItemInfo> { { 1, new FamProfileItemInfo { AssetName = "fpf_bg_01", Type = COUPLE_TYPE.Background, IsPreLoad = true } } };
		var current = table.m_ProfileItemInfo.Values.ToDictionary(i => i.AssetName, i => i.ABInfo);
		// Keys are sorted so the check does not depend on dictionary order.
		Assert.Equal(new[] { "pf_bg_01", "pf_bg_02", "pf_skin_01", "pf_skin_02" }, table.GetABInfoDic(TableType.ProfileItemTable, current).Keys.OrderBy(k => k));
		Assert.Equal(new[] { "fpf_bg_01" }, table.GetABInfoDic(TableType.FamProfileItemTable, current).Keys);
		table.m_GroupAniTable = new Dictionary<int, GroupAniInfo>();
		table.m_IQTowerTable = new Dictionary<int, IQTOERINFO> { { 1, new IQTOERINFO { ID = 1, StageInfo = new ABInfo { AssetName = "iqtower_stage" } } } };
		Assert.Equal(new[] { "iqtower_stage" }, table.GetABInfoDic(TableType.IQTowerTable, current).Keys);
		UnityEngine.Object.DestroyImmediate(table.gameObject);
	}
}
