using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public partial class XmlIO : MonoBehaviour {

	/// <summary>
	/// Builds a lookup keyed by the iLevel column, where each row's eight integer columns fill one
	/// InveotorySlotTable; if two rows share a level, Add throws ArgumentException.
	/// </summary>
	public static Dictionary<int, InveotorySlotTable> ReadInventorySlotData(string text){
		Dictionary<int, InveotorySlotTable> table = new Dictionary<int, InveotorySlotTable>();
		XmlDocument data = new XmlDocument();
		// With no resolver, DTD and external entity references in the text are not fetched during
		// LoadXml.
		data.XmlResolver = null;
		
		data.LoadXml(text);
		
		// Every reader here expects a root element named Sheet1 whose children are one element per
		// row; if Sheet1 is missing the indexer returns null and the loop throws.
		XmlElement xmlElement = data["Sheet1"];
		foreach(XmlElement node in xmlElement.ChildNodes)
		{
			InveotorySlotTable t_data = new InveotorySlotTable();
			// A missing column makes the indexer return null, and an empty cell makes
			// Convert.ToInt32 throw FormatException, so every row must fill all nine columns.
			t_data.Price = Convert.ToInt32(node["iPrice"].InnerText);
			t_data.Parts = Convert.ToInt32(node["iParts"].InnerText);
			t_data.Accessory = Convert.ToInt32(node["iAccessory"].InnerText);
			t_data.Set = Convert.ToInt32(node["iSet"].InnerText);
			t_data.General = Convert.ToInt32(node["iGeneral"].InnerText);
			t_data.Material = Convert.ToInt32(node["iMaterial"].InnerText);
			t_data.Blueprint = Convert.ToInt32(node["iBlueprint"].InnerText);
			t_data.Coupon = Convert.ToInt32(node["iCoupon"].InnerText);
			
			table.Add(Convert.ToInt32(node["iLevel"].InnerText),t_data);
		}

		return table;
	}

	/// <summary>
	/// Returns the iLatency of the first row matching both device model and OS version; if only the
	/// model matches, the last such row's value is kept. For example, with rows (A, 9, 30), (A, 10,
	/// 40) and (A, 11, 50), asking for A on "10" gives 40 and A on "12" gives 50.
	/// </summary>
	public static int ReadLatency(string _Text, string _deviceModel, string _osVersion, out bool _exist) {
		int t_Latency = 0;
		
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];

		// Stays false and the result stays 0 when no row has this device name, so callers can tell
		// "no entry" from a real latency of 0.
		_exist = false;
		foreach (XmlElement t_Row in t_Excel.ChildNodes) {
			if (t_Row["strDeviceName"].InnerText == _deviceModel) {
				_exist = true;
				t_Latency = Convert.ToInt32(t_Row["iLatency"].InnerText);

				if (t_Row["strAndroidVersion"].InnerText == _osVersion) {
					_exist = true;
					t_Latency = Convert.ToInt32(t_Row["iLatency"].InnerText);
					// Stopping here keeps the exact model and OS match from being overwritten by
					// later rows for the same model.
					break;
				}
			}
		}
		return t_Latency;
	}

	/// <summary>
	/// Reads the table text from TableManager.Inst rather than a parameter, so that singleton must
	/// exist and hold the cash table before this is called; rows come back in document order.
	/// </summary>
	public static CashData[] ReadCashTable()
	{
		List<CashData> table = new List<CashData>();
		string text = TableManager.Inst.GetTableStr(TableType.CashTable);
		XmlDocument data = new XmlDocument();
		data.XmlResolver = null;
		
		data.LoadXml(text);
		
		XmlElement xmlElement = data["Sheet1"];
		foreach(XmlElement node in xmlElement.ChildNodes)
		{
			CashData t_data;
			t_data.Cash = node["strCash_Android"].InnerText;
			t_data.ProductID = node["strProductID_Android"].InnerText;
			table.Add(t_data);
		}
		
		return table.ToArray();
	}

	/// <summary>
	/// Each row goes through ReadABInfo, and the array keeps the rows' document order.
	/// </summary>
	public static ABInfo[] ReadNoticeTextureTable(string text) {
		List<ABInfo> noticeTexArray = new List<ABInfo>();

		XmlDocument data = new XmlDocument();
		data.XmlResolver = null;
		
		data.LoadXml(text);
		
		XmlElement xmlElement = data["Sheet1"];
		foreach (XmlElement node in xmlElement.ChildNodes) {
			noticeTexArray.Add(ReadABInfo(node));
		}

		return noticeTexArray.ToArray();
	}

	/// <summary>
	/// TableManager의 m_dicTextureTable에 쓰일 Table 리턴
	/// </summary>
	/// <param name="text">파일 담을 곳</param>
	public static Dictionary<int, ABInfo> ReadTextureTable(string text) {
		Dictionary<int, ABInfo> table = new Dictionary<int, ABInfo>();
		XmlDocument data = new XmlDocument();
		data.XmlResolver = null;
		
		data.LoadXml(text);
		
		XmlElement xmlElement = data["Sheet1"];
		foreach (XmlElement node in xmlElement.ChildNodes) {
			// Rows are keyed by the ID column, and a repeated ID throws from Add.
			table.Add(Convert.ToInt32(node["ID"].InnerText), ReadABInfo(node));
		}
		return table;
	}

	/// <summary>
	/// TableManager의 m_dicBroochTable에 쓰일 Table 리턴
	/// </summary>
	/// <param name="text">파일 담을 곳</param>
	public static Dictionary<int, ABInfo> ReadBroochTable(string text) {
		Dictionary<int, ABInfo> table = new Dictionary<int, ABInfo>();
		XmlDocument data = new XmlDocument();
		data.XmlResolver = null;
		
		data.LoadXml(text);
		
		XmlElement xmlElement = data["Sheet1"];
		foreach (XmlElement node in xmlElement.ChildNodes) {
			int id = Convert.ToInt32(node["ItemID"].InnerText);
			table.Add(id, ReadABInfo(node));
			// The icon variant is derived by appending the suffix after ReadABInfo, so a row with
			// asset "brooch01" yields AssetName "brooch01_icon" and a path ending in "_icon".
			table[id].AssetName = table[id].AssetName + "_icon";
			table[id].Path = table[id].Path + "_icon";
		}
		return table;
	}

	/// <summary>
	/// Loading Tip 문구 ID로 읽기
	/// </summary>
	/// <param name="type">로딩 씬 타입 (Tip ID)</param>
	public static string[] ReadLoadingToolTip(eLoadingSceneType type) {
		string[] tip = null;
		// Returns null when the manager is absent, and also when no row's ID equals the enum
		// value, so callers must handle null.
		if(TableManager.Inst == null) return tip;
		string text = TableManager.Inst.GetTableStr(TableType.LoadingToolTip);
		XmlDocument data = new XmlDocument();
		data.XmlResolver = null;
		data.LoadXml(text);
		
		XmlElement xmlElement = data["Sheet1"];
		int iType = (int)type;
		foreach (XmlElement node in xmlElement.ChildNodes) {
			// There is no break, so if several rows share the ID, the last one's message wins.
			if (Convert.ToInt32(node["ID"].InnerText) == iType) {
				// A message such as "a|b|c" becomes three separate tips.
				tip = node["Message"].InnerText.Split('|');
			}
		}
		return tip;
	}

	/// <summary>
	/// 도전과제 DJ 정보읽기
	/// </summary>
	public static DJInfo ReadDJInfo(string _Text,int _djID) {
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];
		DJInfo t_Info = new DJInfo();
		List<string> intro = new List<string>();
		List<string> highScore = new List<string>();
		List<string> lowScore = new List<string>();
		
		foreach (XmlElement node in t_Excel.ChildNodes) {
			int targetID = Convert.ToInt32 (node ["ID"].InnerText);

			if (targetID == _djID) {
				string tempText;

				// An empty BalloonID marks a continuation row that only supplies extra lines.
				if(node["BalloonID"].InnerText != string.Empty) {

					t_Info.ID = targetID;
					t_Info.DJ_Name = node["Name"].InnerText;
					
					intro.Add(CustomFunction.ChangeSpecial(node["Ment_Intro"].InnerText));
					highScore.Add( CustomFunction.ChangeSpecial(node["Ment_MissionWin"].InnerText));
					lowScore.Add( CustomFunction.ChangeSpecial(node["Ment_MissionLose"].InnerText));
					
					t_Info.BalloonID = Convert.ToInt32(node["BalloonID"].InnerText);
					
					FigureChar f = new FigureChar();
					f.m_Figure = StringToFigure(node["byClass"].InnerText);
					f.m_Hair = Convert.ToInt32(node["Hair"].InnerText);
					f.m_Pants = Convert.ToInt32(node["Pants"].InnerText);
					f.m_Shoes = Convert.ToInt32(node["Shoes"].InnerText);
					f.m_Tunic = Convert.ToInt32(node["Tunic"].InnerText);
					f.m_Face = Convert.ToInt32(node["Face"].InnerText);
					f.m_Set = Convert.ToInt32(node["Set"].InnerText);

					t_Info.Costume = f;

				} else {
					tempText = node["Ment_Intro"].InnerText;
					if(tempText != string.Empty) {
						intro.Add(CustomFunction.ChangeSpecial(tempText));
					}

					tempText = node["Ment_MissionWin"].InnerText;
					if( tempText != string.Empty) {
						highScore.Add( CustomFunction.ChangeSpecial(tempText));
					}

					tempText = node["Ment_MissionLose"].InnerText;
					if( tempText != string.Empty) {
						lowScore.Add( CustomFunction.ChangeSpecial(tempText));
					}
				}
			}
		}

		// The lists keep table order, so the main row's lines come before later continuation rows
		// only if the main row appears first in the sheet.
		t_Info.IntroArray = intro.ToArray ();
		t_Info.ScoreHighArray = highScore.ToArray ();
		t_Info.ScoreLowArray = lowScore.ToArray ();

		return t_Info;
	}

	/// <summary>
	/// With no ids, every row that has a BalloonID is returned; otherwise only rows whose ID is in
	/// the list are returned, in sheet order rather than argument order.
	/// </summary>
	public static UserInfo[] ReadDJInfo(params int[] ids)
	{
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(TableManager.Inst.GetTableStr(TableType.tbl_challenge_DJ));
		XmlElement t_Excel = t_XML["Sheet1"];

		//도전과제 DJ ID ex) 3,4,5
		List<int> id = new List<int>(ids);

		List<UserInfo> t_Info = new List<UserInfo>();

		foreach (XmlElement node in t_Excel.ChildNodes) {
			bool found = true;

			int targetID = Convert.ToInt32 (node ["ID"].InnerText);

			if (id.Count != 0)
			{
				found = id.Contains(targetID);
			}

			//파일 찾았으면
			if (node["BalloonID"].InnerText != string.Empty && found)
			{
				UserInfo user = new UserInfo();
				FIGURE figure = StringToFigure(node["byClass"].InnerText);
				user.Figure = figure;
				user.NickName = node["Name"].InnerText;
				user.Face = Convert.ToInt32(node["Face"].InnerText);
				user.Hair = Convert.ToInt32(node["Hair"].InnerText);
				user.Tunic = Convert.ToInt32(node["Tunic"].InnerText);
				user.Shoes = Convert.ToInt32(node["Shoes"].InnerText);
				user.Pants = Convert.ToInt32(node["Pants"].InnerText);
				user.Set = Convert.ToInt32(node["Set"].InnerText);
				// Gender is derived only from the figure: F1 through F4 map to male and any other
				// figure to female.
				switch(figure)
				{
				case FIGURE.F1:
				case FIGURE.F2:
				case FIGURE.F3:
				case FIGURE.F4:
					user.Gender = GENDER.MALE;
					break;
					
				default:
					user.Gender = GENDER.FEMALE;
					break;
				}

				t_Info.Add(user);
			}
		}
		
		return t_Info.ToArray();
	}

	/// <summary>
	/// 사이즈별 패스로 만드림
	/// </summary>
	public static Dictionary<int,BalloonInfo> ReadBalloonTable(string _Text)
	{
		
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];
		
		Dictionary<int,BalloonInfo> t_Table = new Dictionary<int, BalloonInfo>();

		foreach (XmlElement node in t_Excel.ChildNodes)
		{
			int id = Convert.ToInt32(node["ID"].InnerText);
			string[] array = null;
			string temp;
			string _istrBalloonPath = node["Path"].InnerText;
			ABInfo abinfo = new ABInfo();


			BalloonInfo binfo = new BalloonInfo();
			binfo.ID = id;
			binfo.Size10 = node["FileName1"].InnerText;
			binfo.Size20 = node["FileName2"].InnerText;
			binfo.Size40 = node["FileName3"].InnerText;

			temp = node["BalloonPosition1"].InnerText;
			array = temp.Split(',');
			binfo.Size10BalloonPosx = Convert.ToSingle(array[0]);
			binfo.Size10BalloonPosy = Convert.ToSingle (array[1]);

			temp = node["FontPosition1"].InnerText;
			array = temp.Split(',');
			binfo.Size10FontPosx = Convert.ToSingle(array[0]);
			binfo.Size10FontPosy = Convert.ToSingle(array[1]);

			abinfo.AssetName = binfo.Size10;
			abinfo.Path = string.Format("{0}{1}", _istrBalloonPath, abinfo.AssetName);

			// The CRC column is optional: if it is absent, CRC keeps the ABInfo default; if
			// present but empty, it is 0; otherwise it is parsed as an unsigned 32-bit value.
			if (node["CRC_Android1"] != null) {
				temp = node["CRC_Android1"].InnerText;
				if (temp == string.Empty){
					abinfo.CRC = 0;
				}
				else {
					abinfo.CRC = Convert.ToUInt32(node["CRC_Android1"].InnerText);
				}
			}

			binfo.Size10ABInfo = abinfo;

			temp = node["BalloonPosition2"].InnerText;
			array = temp.Split(',');
			binfo.Size20BalloonPosx = Convert.ToSingle(array[0]);
			binfo.Size20BalloonPosy = Convert.ToSingle (array[1]);
			
			temp = node["FontPosition2"].InnerText;
			array = temp.Split(',');
			binfo.Size20FontPosx = Convert.ToSingle(array[0]);
			binfo.Size20FontPosy = Convert.ToSingle(array[1]);

			// A new ABInfo is created for each size so the three size entries do not share one
			// object.
			abinfo = new ABInfo();
			abinfo.AssetName = binfo.Size20;
			abinfo.Path = string.Format("{0}{1}", _istrBalloonPath, abinfo.AssetName);

			if (node["CRC_Android2"] != null) {
				temp = node["CRC_Android2"].InnerText;
				if (temp == string.Empty){
					abinfo.CRC = 0;
				}
				else {
					abinfo.CRC = Convert.ToUInt32(node["CRC_Android2"].InnerText);
				}
			}
			
			binfo.Size20ABInfo = abinfo;

			temp = node["BalloonPosition3"].InnerText;
			array = temp.Split(',');
			binfo.Size40BalloonPosx = Convert.ToSingle(array[0]);
			binfo.Size40BalloonPosy = Convert.ToSingle (array[1]);
			
			temp = node["FontPosition3"].InnerText;
			array = temp.Split(',');
			binfo.Size40FontPosx = Convert.ToSingle(array[0]);
			binfo.Size40FontPosy = Convert.ToSingle(array[1]);
			
			abinfo = new ABInfo();
			abinfo.AssetName = binfo.Size40;
			abinfo.Path = string.Format("{0}{1}", _istrBalloonPath, abinfo.AssetName);

			if (node["CRC_Android3"] != null) {
				temp = node["CRC_Android3"].InnerText;
				if (temp == string.Empty){
					abinfo.CRC = 0;
				}
				else {
					abinfo.CRC = Convert.ToUInt32(node["CRC_Android3"].InnerText);
				}
			}

			binfo.Size40ABInfo = abinfo;

			temp = node["FontColor"].InnerText;
			array = temp.Split(',');
			// Colour cells hold 0–255 components and are scaled to 0–1 with alpha fixed at 1, so
			// "255,51,0" becomes r=1, g=0.2, b=0.
			binfo.FontColora = 1.0f;
			binfo.FontColorr = Convert.ToSingle(array[0]) /255f;
			binfo.FontColorg = Convert.ToSingle(array[1]) /255f;
			binfo.FontColorb = Convert.ToSingle(array[2]) /255f;

			// A blank or whitespace-only Acc_ID becomes 0 instead of failing int.Parse.
			string trimStr = node["Acc_ID"].InnerText.Trim();
			if( trimStr == string.Empty || trimStr == null ) {
				binfo.Acc_ID = 0;
			}
			else {
				binfo.Acc_ID = int.Parse( trimStr );
			}

			// Unlike the other readers, a duplicate ID is logged and skipped, so the first row
			// with that ID is kept.
			if(t_Table.ContainsKey(id)){
				DEBUG.Log("중복된 아이디가 존재합니다.(ReadBalloonTable)");
			}else{
				t_Table.Add(id,binfo);
			}
		}
		
		return t_Table;
	}

	/// <summary>
	/// 군집 애니메이션 테이블 읽기
	/// </summary>
	public static Dictionary<int, GroupAniInfo> ReadGroupAniTable(string _text) {
		XmlDocument tXML = new XmlDocument();
		tXML.XmlResolver = null;
		tXML.LoadXml(_text);
		XmlElement tExcel = tXML["Sheet1"];
		Dictionary<int, GroupAniInfo> tTable = new Dictionary<int, GroupAniInfo>();

		foreach(XmlElement tNode in tExcel.ChildNodes) {
			GroupAniInfo tGroupAniInfo = new GroupAniInfo();

			// 아이디 설정
			tGroupAniInfo.ID = Convert.ToInt32(tNode["ID"].InnerText);
			tGroupAniInfo.groupName = tNode["GroupName"].InnerText;
			tGroupAniInfo.groupType = tNode["Type"].InnerText;

			// ABInfo 읽어오기
			tGroupAniInfo.ABInfo = ReadABInfo(tNode);

			// 타겟 위치 이름들 넣기
			for(int i=1; i<=6; i++) {
				// Target positions come from optional columns Pos1 to Pos6; missing or empty ones
				// are skipped, so a row with Pos1 and Pos3 filled adds two names in column order.
				string posTag = "Pos" + i;

				if(tNode[posTag] != null && tNode[posTag].InnerText != string.Empty) {
					tGroupAniInfo.targetPosName.Add(tNode[posTag].InnerText);
				}
			}

			// 테이블에 등록
			tTable.Add(tGroupAniInfo.ID, tGroupAniInfo);
		}

		return tTable;
	}

	/// <summary>
	/// 표정 모델 테이블 읽기
	/// </summary>
	public static Dictionary<string, ABInfo> ReadFaceModelTable(string _text) {
		XmlDocument tXML = new XmlDocument();
		tXML.XmlResolver = null;
		tXML.LoadXml(_text);
		XmlElement tExcel = tXML["Sheet1"];
		Dictionary<string, ABInfo> tTable = new Dictionary<string, ABInfo>();

		foreach(XmlElement tNode in tExcel.ChildNodes) {
			ABInfo tABInfo = ReadABInfo(tNode);
			// The key is the raw AssetName cell, read separately from what ReadABInfo builds, and
			// a repeated name throws from Add.
			tTable.Add(tNode["AssetName"].InnerText, tABInfo);
		}

		return tTable;
	}


	public static List<string> ReadAbusiveLang(string _Text)
	{
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];
		
		List<string> t_Text = new List<string>();
		
		foreach (XmlElement node in t_Excel.ChildNodes)
		{
			// Rows with an empty Word cell are skipped, but a row lacking the Word element throws.
			string tempText = node["Word"].InnerText;			
			if(tempText != string.Empty && tempText != null)
				t_Text.Add(tempText);
		}
		return t_Text;
	}



	/// <summary>
	/// 일반적인 Text테이블은 이것으로 읽는다.
	/// 비속어체크 아니고, 풍선 커플 아님
	/// </summary>
	public static Dictionary<int,string> ReadTextTable(string _Text,Language _lan){
		
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];
		
		Dictionary<int,string> t_Table = new Dictionary<int, string>();
		
		foreach (XmlElement node in t_Excel.ChildNodes)
		{
			// The text column is chosen by the enum member's name, so each Language value must
			// have a column of exactly that name; a missing column throws.
			t_Table.Add(Convert.ToInt32(node["ID"].InnerText),CustomFunction.ChangeSpecial(node[_lan.ToString()].InnerText));
		}
		
		return t_Table;
	}

	/// <summary>
	/// OptionTextTable읽기
	/// </summary>
	public static string[] ReadTextOptionTitleTable(string _Text) 
	{
		List<string> stringArray = new List<string> ();
		
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];
		
		foreach (XmlElement node in t_Excel.ChildNodes)
		{
			// The array index is the row's position in the sheet, so reordering rows changes which
			// index each title gets.
			stringArray.Add(node["Title"].InnerText);
		}

		return stringArray.ToArray();
	}

	/// <summary>
	/// OptionTextTable읽기
	/// </summary>
	public static string[] ReadTextOptionTextTable(string _Text) {
		List<string> stringArray = new List<string> ();
		
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];
		
		foreach (XmlElement node in t_Excel.ChildNodes)
		{
			// Indexes line up with ReadTextOptionTitleTable only if both sheets list their options
			// in the same order.
			stringArray.Add(node["Message"].InnerText);
		}

		return stringArray.ToArray ();
	}
		
	/// <summary>
	/// 커플연동풍선 
	/// Couple_LoveText의 텍스트정보를임시 저장
	/// Key : 성별구분
	/// Key : 퍼센트
	/// </summary>
	public static Dictionary<int,Dictionary<int,TextFormatType>> ReadCoupleLoveTextTable(string _Text)
	{
		
		Dictionary<int,Dictionary<int,TextFormatType>> t_ReturnValue = new Dictionary<int, Dictionary<int, TextFormatType>>();
		
		XmlDocument t_XML = new XmlDocument();
		t_XML.XmlResolver = null;
		t_XML.LoadXml(_Text);
		XmlElement t_Excel = t_XML["Sheet1"];

		foreach (XmlElement node in t_Excel.ChildNodes)
		{
			string _genderString = node["Gender"].InnerText;
			int _percentValue = Convert.ToInt32(node["Percent"].InnerText);
			string _text = node["Text"].InnerText;
			int _fontSize = Convert.ToInt32(node["Size"].InnerText);
			int getCondition = Convert.ToInt32(node["Condition"].InnerText);

			TextFormatType t_text = new TextFormatType();
			t_text.Text = _text;
			t_text.Size = _fontSize;
			t_text.Condition = getCondition;

			// Only gender codes "1", "2" and "3" are stored; any other value drops the row. Each
			// inner dictionary is created the first time its gender appears, and a repeated
			// Percent within one gender throws from Add.
			switch(_genderString)
			{
				
			case "1":
				if(!t_ReturnValue.ContainsKey(1)) t_ReturnValue.Add(1,new Dictionary<int, TextFormatType>());
				t_ReturnValue[1].Add(_percentValue,t_text);
				break;
				
			case "2":
				if(!t_ReturnValue.ContainsKey(2)) t_ReturnValue.Add(2,new Dictionary<int, TextFormatType>());
				t_ReturnValue[2].Add(_percentValue,t_text);
				break;
				
			case "3":
				if(!t_ReturnValue.ContainsKey(3)) t_ReturnValue.Add(3,new Dictionary<int, TextFormatType>());
				t_ReturnValue[3].Add(_percentValue,t_text);
				break;
			}
		}
		return t_ReturnValue;
	}


	/// <summary>
	/// 일반적인 Local Text 읽기
	/// 볼륨이 작음으로 - 에셋으로 저장함.
	/// </summary>
	public static Dictionary<string, string> ReadTextTable_Local(Language lan) {
		Dictionary<string,string> t_Table = new Dictionary<string, string>();
		// Loaded from Resources instead of a downloaded table; if the asset is missing, the cast
		// yields null and the next line throws.
		TextAsset asset = Resources.Load("DataTable/TextTable_Local") as TextAsset;
		XmlDocument data = new XmlDocument();
		data.XmlResolver = null;
		
		data.LoadXml(asset.ToString());
		
		XmlElement xmlElement = data["Sheet1"];
		foreach(XmlElement node in xmlElement.ChildNodes) {
			// Keys are the Type column strings, and the text comes from the column named after the
			// language, as in ReadTextTable.
			t_Table.Add(node["Type"].InnerText, CustomFunction.ChangeSpecial(node[lan.ToString()].InnerText));

		}

		return t_Table;
	}
}
