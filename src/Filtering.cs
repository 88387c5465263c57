using UnityEngine;
using System.Collections.Generic;

public class Filtering : MonoBehaviour {

	//욕설 목록 리스트
	class FilterList
	{
		/// <summary>
		/// Trie node: keys are next characters of listed words; EndStr marks a word ending here.
		/// </summary>
		Dictionary<char, FilterList> m_NextStr;
		bool EndStr;


		public FilterList()
		{
		}

		//필터링 욕설하나를 등록하는 방식이다.
		public void AddStr(char[] _array, int _count)
		{
			if( m_NextStr == null)
				m_NextStr = new Dictionary<char, FilterList>();


			// _array must be non-empty since index 0 is read; a duplicate word just sets EndStr
			// again.
			char _c = _array[_count];
			if( m_NextStr.ContainsKey(_c) )
			{
				if( (_array.Length-1) == _count )m_NextStr[_c].EndStr = true;
				else m_NextStr[_c].AddStr(_array, ++_count);
			}
			else
			{
				m_NextStr.Add(_c, new FilterList());
				if( (_array.Length-1) == _count )m_NextStr[_c].EndStr = true;
				else m_NextStr[_c].AddStr(_array, ++_count);
			}

		}

		//수정하고 싶은 문장을 replace단어 리스트와 매칭시켜 replace 시킨다. 문자의 개수(character.Length)만큼 재귀함수를 호출한다

		public void Check_ToChange(ref char[] _char, int _index, int startIndex, ref int _count)
		{
			// _count keeps the end of the longest match so far; on return it is where the caller
			// resumes.
			char _c = _char[_index];

			//공백은 무시한다( ex "닥 쳐" = "닥쳐" )
			while( _c == ' ' )
			{
				// Leading spaces move the start so they stay unmasked; inner spaces are masked
				// with the word: "a b" against "ab" gives "***".
				if( _index == startIndex )
				{
					startIndex++;
					_count++;
				}
				if( _char.Length == ++_index )
				{
					if( _count == startIndex )_count++;
					else
					{
						for( int i = startIndex; i <= _count; i++ )
							_char[i] = ReplaceChar;
						_count = _index;
					}
					return;
				}
				_c = _char[_index];
			}

			if( m_NextStr != null && m_NextStr.ContainsKey( _c ) )
			{
				// The walk continues past a full word so a longer listed word can extend the
				// match.
				if( m_NextStr[_c].EndStr )
				{
					//욕설포함
					_count = _index;
					for( int i = startIndex; i <= _count; i++ )
						_char[i] = ReplaceChar;
				}
				if( _char.Length > _index + 1 )
				{
					++_index;
					m_NextStr[_c].Check_ToChange(ref _char, _index, startIndex, ref _count);
				}
				else
				{
					_count++;
				}
			}
			else
			{
				if( _count == startIndex )
				{
					//시작하면서부터 욕설이 아니다
					_count++;
				}
				else
				{
					// Mask the recorded match and resume at the mismatch: words "ab" and "abc"
					// turn "abx" into "**x".
					for(int i = startIndex; i <= _count; i++)
						_char[i] = ReplaceChar;
					_count = _index;
				}
			}

		}

		/// <summary>
		/// Same walk, but flags _ch instead of masking; once set, further calls return at once.
		/// </summary>
		public void Check( char[] _char, int _index, int startIndex, ref int _count, ref bool _ch )
		{
			if( _ch ) return;


			char _c = _char[_index];

			//공백은 무시한다( ex "닥 쳐" = "닥쳐" )
			while( _c == ' ' && !( m_NextStr != null && m_NextStr.ContainsKey( ' ' ) ) )
			{
				if( _index == startIndex )
				{
					//앞의 문자가 공백일때
					startIndex++;
					_count++;
				}
				if( _char.Length == ++_index )
				{
					if( _count == startIndex )_count++;
					else
					{
						_ch = true;
						_count = _index;
					}
					return;
				}
				_c = _char[_index];
			}

			if( m_NextStr != null && m_NextStr.ContainsKey( _c ) )
			{
				if( m_NextStr[_c].EndStr )
				{
					//욕설포함
					_count = _index;
					_ch = true;
				}
				if( _char.Length > _index + 1 )
				{
					++_index;
					m_NextStr[_c].Check(_char, _index, startIndex, ref _count, ref _ch);
				}
				else
				{
					_count++;
				}
			}
			else
			{
				if( _count == startIndex )
				{
					//시작하면서부터 욕설이 아니다
					_count++;
				}
				else
				{
					_ch = true;
					_count = _index;
				}
			}

		}
	}

	const char ReplaceChar = '*';

	//욕설 필터링 리스트
	FilterList FilteringList = new FilterList();
	//닉네임 등록에서 생성불가능한 닉네임 리스트
	FilterList CreateList = new FilterList();

	// Use this for initialization
	void Awake () {

		//binaryreader읽는 것에 따라 사용하지 못하는 욕설 이름들이 변경된다는예기
		List<string> _strList = BinaryDataReader.AbusiveLang;
		for( int i = 0; i < _strList.Count; i++)
		{
			//욕설 필터링
			AddFilteringStr(_strList[i]);
		}
			
		_strList = BinaryDataReader.AbusiveName;

		for( int i = 0; i < _strList.Count; i++)
		{
			//닉네임 생성에서 걸러진다
			AddCreateStr(_strList[i]);
		}
		//닉네임 생성에 공백있으면 안생성된다 ' '
		AddCreateStr(" ");
		AddCreateStr("\x1d");//FS
	}

	//욕설 필터링 리스트에등록한다
	public void AddFilteringStr( string _str )
	{

		FilteringList.AddStr( _str.ToCharArray(), 0 );

	}

	//닉네임 생성 필터에 등록한다
	public void AddCreateStr( string _str )
	{

		CreateList.AddStr( _str.ToCharArray(), 0 );

	}

	//욕설 필터링 : 문단을 재생성해서 반환한다
	public string CheckFiltering_ToChange( string _str )
	{
		char[] _char = _str.ToCharArray();

		int i = 0;
		while( i < _char.Length )
		{
			// i serves as start and as ref _count, so each call advances the loop.
			FilteringList.Check_ToChange(ref _char, i, i, ref i);
		}

		return new string(_char);
	}

	//닉네임 체크해서 있으면 true로 반환한다
	public bool CheckCreate( string _str )
	{
		char[] _char = _str.ToCharArray();
		int _return = 0;
		bool _checking = false;
		while( _return < _char.Length )
		{
			CreateList.Check(_char, _return, _return, ref _return, ref _checking);
			if( _checking )
				break;
		}
		return _checking;
	}

	//욕설 필터링 : 문단에 등록한 욕설이 있으면 true 반환한다
	public bool CheckFiltering( string _str )
	{
		char[] _char = _str.ToCharArray();
		int _return = 0;
		bool _checking = false;
		while( _return < _char.Length )
		{
			FilteringList.Check(_char, _return, _return, ref _return, ref _checking);
			if( _checking )
				break;
		}
		return _checking;
	}

}
