using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// Issue 22's texts: a member of TextEnum that the game shows without a row of the text table shows the unknown text.
public class TextTableTests
{
	[Fact]
	public void EveryTextTheCodeNamesHasARow()
	{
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
		Assert.Empty(named.Where(id => !rows.Contains(id)).Select(id => id + " " + (TextEnum)id));
	}
}
