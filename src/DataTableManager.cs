/*
 * Turns tab-separated sheets into arrays of typed row objects. An InfoTable component, on Awake,
 * gets a TextAsset through ResourceManager and wraps it in a TextDataTable. It then takes a typed
 * array from CreateInfoContainer and fills each slot with a CreateInfoInstance row whose ReadInfo
 * asks for its columns by name. The binary tables instead hand back one stored string per request
 * in stream order, so a row's ReadInfo must ask for its values in the order they were written.
 * DataTableManager holds a static instance and a language choice.
 */
using UnityEngine;
using System;
using System.IO;

	[AddComponentMenu("")]
	public abstract class DataTableManager : MonoBehaviour 
	{
        public SystemLanguage CurLanguage = SystemLanguage.Korean;
		public static DataTableManager Instance;
        public bool NeedBinaryUpdate = false;

		protected DataTableManager () 
		{
		}
		
		protected virtual void Awake()
		{
			Instance = this;
		}

        /// <summary>
        /// Gives "Korean" only when CurLanguage is Korean; any other language, Japanese for
        /// instance, yields "English".
        /// </summary>
        public string GetGameLanguage()
        {
            if (CurLanguage == SystemLanguage.Korean)
                return CurLanguage.ToString();
            else
                return SystemLanguage.English.ToString();
        }
	}


	public class TextDataTable
	{
        public string Name;

        /// <summary>
        /// Lines split on '\n' alone, and a trailing '\r' from CRLF text is treated as a cell
        /// separator, so "7\tabc\r" splits into "7", "abc" and an empty last cell that no header
        /// points at.
        /// </summary>
        private static char[] _lineSeparater = new char[] { '\n' };
        private static char[] _cellSeparater = new char[] { '\t', '\r' };

		private string[] _lineString;
		private string[] _cellNameList;
        /// <summary>
        /// Cells of row lastUpdateLine, split once and reused while reads stay on that row; -1
        /// means nothing is cached yet.
        /// </summary>
        private string[] fields;
        private int lastUpdateLine = -1;

		public TextDataTable () {
		}

        public TextDataTable(TextAsset textFile)
        {
            Init(textFile.text, textFile.name);
        }

        public virtual int Length { get { return _lineString.Length - 1; } }

        /// <summary>
        /// Upper-cases the table name and the header cells so column lookups ignore case. Text with
        /// no non-empty line makes _lineString[0] throw IndexOutOfRangeException.
        /// </summary>
        public void Init(string text, string name)
        {
            _lineString = text.Split( _lineSeparater, StringSplitOptions.RemoveEmptyEntries );
            Name = name.ToUpper();

            _cellNameList = _lineString[0].Split( _cellSeparater, StringSplitOptions.RemoveEmptyEntries );
            for ( int i = 0 ; i < _cellNameList.Length; ++i )
            {
                _cellNameList[i] = _cellNameList[i].ToUpper();
            }
        }

        /// <summary>
        /// line is a zero-based data row, stored at line + 1 after the header. When ReadInfo reads
        /// one row's columns in turn, that row is split only once. The column is found by a linear
        /// scan of the headers, and each literal backslash-n in the cell becomes a newline. A row
        /// with fewer cells than the header throws IndexOutOfRangeException at fields[i].
        /// </summary>
        public virtual string GetString( int line, string cellName )
        {
            if (lastUpdateLine != line)
            {
                lastUpdateLine = line;
                fields = _lineString[line + 1].Split(_cellSeparater);
            }

            String upperCell = cellName.ToUpper();
            for (int i = 0; i < _cellNameList.Length; i++)  
            {
                if (_cellNameList[i].Equals(upperCell))
                {
                    return fields[i].Replace("\\n", "\n");
                }
            }
            // An unknown column is logged and thrown. StackFrame(2) is two calls above GetString,
            // so for a read through GetInt it is the code that called GetInt.
            NativeDebug.LogError(String.Format("Not Found Cell : {0}", cellName));
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame( 2, true );
            throw new ArgumentException(String.Format("Can't Find Cell [{0}] at {1}:{2} ", cellName, frame.GetFileName(), frame.GetFileLineNumber()));
        }

        /// <summary>
        /// An empty cell gives 0; other text goes through Convert.ToInt32 under the current
        /// culture. A missing column throws from GetString before the try, so only parse errors are
        /// rewrapped.
        /// </summary>
        public virtual int GetInt(int line, string cellName)
        {
            string valueString = GetString(line, cellName);

            if (valueString == string.Empty)
                return 0;
            
            try
            {
                return System.Convert.ToInt32(valueString);
            }
            catch (Exception e)
            {
                throw new ArgumentException(String.Format("Error In Cell [{1}] Line {0} : {2}", line+2, cellName, e.Message));
            }
        }

        /// <summary>
        /// An empty cell gives 0f. Parsing uses the invariant culture, so "1.5" reads the same
        /// under any device locale.
        /// </summary>
        public virtual float GetFloat(int line, string cellName)
        {
            string valueString = GetString(line, cellName);

            if (valueString == string.Empty)
                return 0f;

            try
            {
                return System.Convert.ToSingle(valueString, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new ArgumentException(String.Format("Error In Cell [{1}] Line {0} : {2}", line + 2, cellName, e.Message));
            }
        }

        /// <summary>
        /// An empty cell gives false. Convert.ToBoolean takes "true" or "false" in any case, while
        /// "1" or "yes" raise the wrapped error.
        /// </summary>
        public virtual bool GetBool(int line, string cellName)
        {
            string valueString = GetString(line, cellName);

            if (valueString == string.Empty)
                return false;

            try
            {
                return System.Convert.ToBoolean(valueString);
            }
            catch (Exception e)
            {
                throw new ArgumentException(String.Format("Error In Cell [{1}] Line {0} : {2}", line + 2, cellName, e.Message));
            }
        }

        /// <summary>
        /// An empty cell falls back to the name of the member whose value is 0. If T has no such
        /// member, GetName gives null and Enum.Parse throws inside the try, so that is also
        /// reported as a cell error. Matching is case-sensitive.
        /// </summary>
        public virtual T GetEnum<T>(int line, string cellName)
        {
            string valueString = GetString(line, cellName);
            Type type = typeof(T);

            if( valueString == string.Empty)
                valueString = System.Enum.GetName(type,0);

            try
            {
                return (T)Enum.Parse(type, valueString);
            }
            catch (Exception e)
            {
                throw new ArgumentException( String.Format("Error In Cell [{1}] Line {0} : {2}", line+2, cellName, e.Message ));
            }
        }
	}

    /// <summary>
    /// Every getter ignores line and cellName and takes the next length-prefixed string, so the
    /// number and order of a row's ReadInfo calls decide which value lands where.
    /// </summary>
    public class BinaryDataTable : TextDataTable
    {
        protected System.IO.BinaryReader _reader;

        private System.IO.FileStream _stream;
        protected int _count;

        public BinaryDataTable() {
        }

        /// <summary>
        /// The stream opens with two strings. The first is skipped, and the second, in decimal
        /// text, is the row count that Length returns.
        /// </summary>
        public BinaryDataTable( string binaryFile )
        {
            _stream = new System.IO.FileStream(binaryFile, FileMode.Open);
            _reader = new System.IO.BinaryReader(_stream);

            _reader.ReadString();
            _count = System.Convert.ToInt32( _reader.ReadString() );
        }

        public override int Length
        {
            get { return _count; }
        }

        public virtual void Close()
        {
            _reader.Close();
            _stream.Close();
        }

        public override string GetString(int line, string cellName)
        {
            return _reader.ReadString();
        }

        public override int GetInt(int line, string cellName)
        {
            return System.Convert.ToInt32( _reader.ReadString() );
        }

        public override float GetFloat(int line, string cellName)
        {
            return System.Convert.ToSingle( _reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture );
        }

        public override bool GetBool(int line, string cellName)
        {
            return System.Convert.ToBoolean( _reader.ReadString() );
        }

        public override T GetEnum<T>(int line, string cellName)
        {
            return (T)Enum.Parse(typeof(T), _reader.ReadString() );
        }
    }

    /// <summary>
    /// Reads the same way, but the bytes come from a TextAsset loaded through ResourceManager into
    /// memory. Its own _stream hides the base class's private one, which is why Close is overridden
    /// to close this stream.
    /// </summary>
    public class BinaryAssetDataTable : BinaryDataTable
    {
        private System.IO.MemoryStream _stream;

        public BinaryAssetDataTable(string binaryFile)
        {
            TextAsset asset = ResourceManager.Instance.RetrieveObject<TextAsset>( binaryFile );
            _stream = new MemoryStream( asset.bytes );
            _reader = new System.IO.BinaryReader(_stream);

            _reader.ReadString();
            _count = System.Convert.ToInt32(_reader.ReadString());
        }

        public override void Close()
        {
            _reader.Close();
            _stream.Close();
        }
    }

    /// <summary>
    /// One row of a sheet: ReadInfo fills it from a table at a row index. WriteInfo stores the
    /// writer that the BinaryWrite helpers use, so it must run first or they throw
    /// NullReferenceException.
    /// </summary>
    public abstract class TableInfo
    {
        public abstract void ReadInfo(TextDataTable table, int index);

        private BinaryWriter _writer;

        public virtual void WriteInfo(System.IO.BinaryWriter writer)
        {
            _writer = writer;
        }

        protected void BinaryWrite(string str)
        {
            _writer.Write(str);
        }

        protected void BinaryWrite(int num)
        {
            _writer.Write(num.ToString());
        }

        protected void BinaryWrite(float single)
        {
            _writer.Write(single.ToString());
        }

        protected void BinaryWrite(bool boolean)
        {
            _writer.Write(boolean.ToString());
        }
    }

	public abstract class InfoTable : MonoBehaviour
	{
        /// <summary>
        /// Created by CreateInfoContainer, so its runtime type is the subclass's row array, which
        /// lets each subclass's Table property cast it back.
        /// </summary>
        protected TableInfo[] _infoes;

        public string InfoFileName;

        private TextDataTable dataTable;

        public abstract TableInfo[] CreateInfoContainer(int size);
        public abstract TableInfo CreateInfoInstance();

        protected InfoTable()
		{
		}

		public int Length
		{
			get
			{
                return _infoes.Length;
			}
		}

		protected virtual void Done() {}
		/// <summary>
		/// Subclasses set InfoFileName before calling this, because the sheet name is built from
		/// it. Only the text sheet is read here.
		/// </summary>
		public virtual void Awake()
		{
                string saveBinaryFile = string.Format("Assets/Resources/DataTable/{0}_bin.bytes", InfoFileName);
                ReadTextAndSaveBinary(saveBinaryFile);
			Done();
		}

        /// <summary>
        /// Uses the same create-then-ReadInfo loop over a binary TextAsset. There is no try here,
        /// so a failing row's exception leaves the method.
        /// </summary>
        private void ReadBinaryAsset(string binaryFile)
        {
            Debug.Log(binaryFile + " Reading ");

            float time = Time.realtimeSinceStartup;

            BinaryAssetDataTable table = new BinaryAssetDataTable(binaryFile);

            _infoes = CreateInfoContainer(table.Length); 

            for (int index = 0; index < _infoes.Length; ++index)
            {
                TableInfo info = _infoes[index] = CreateInfoInstance();
                info.ReadInfo(table, index);
            }

            float delta = ( Time.realtimeSinceStartup - time );
            Debug.Log( "item table load time : " + delta );
            table.Close();
        }

        private void ReadBinary(string binaryFile)
        {
            Debug.Log(binaryFile + " Reading ");

            float time = Time.realtimeSinceStartup;

            BinaryDataTable table = new BinaryDataTable(binaryFile);

            _infoes = CreateInfoContainer(table.Length); 

            for (int index = 0; index < _infoes.Length; ++index)
            {
                TableInfo info = _infoes[index] = CreateInfoInstance();
                info.ReadInfo(table, index);
            }

            float delta = ( Time.realtimeSinceStartup - time );
            Debug.Log( "item table load time : " + delta );
            table.Close();
        }

		/// <summary>
		/// The asset name is LanguageManager.GetTextTablePath() followed by InfoFileName, and one
		/// row object is made per data row.
		/// </summary>
		public void ReadTextAndSaveBinary(string saveBinaryFile)
		{
            dataTable = new TextDataTable(ResourceManager.Instance.RetrieveObject<TextAsset>(string.Format("{0}{1}", LanguageManager.GetTextTablePath(), InfoFileName))); 

            float time = Time.realtimeSinceStartup;

			_infoes = CreateInfoContainer(dataTable.Length);
			Debug.Log("Load InfoTable Length " + _infoes.Length);

            int readingIndex = 0;
            // Each slot is assigned before its ReadInfo runs, so a throw leaves that row half
            // filled and every later slot null. The error is logged, not rethrown, and Awake still
            // reaches Done.
            try
            {
                for (int index = 0; index < _infoes.Length; ++index)
                {
                    TableInfo info = _infoes[index] = CreateInfoInstance();
                    readingIndex = index;
					info.ReadInfo(dataTable, index);
                }
            }
            catch (Exception e)
            {
                NativeDebug.LogError(String.Format("[{0}/{1}] Sheet Error\n{2}",InfoFileName, readingIndex, e.Message));
            }

            Debug.Log(InfoFileName + "loadedtime" + (Time.realtimeSinceStartup - time));
		}
	}

    /// <summary>
    /// Prefixes "Language/" before the shared load, so a subclass that sets "Foo" reads
    /// "Language/Foo" under the text-table path. The subclass must set InfoFileName before calling
    /// this Awake.
    /// </summary>
    public abstract class TextInfoTableBase : InfoTable
	{
		protected TextInfoTableBase()
		{
		}

		public override void Awake()
		{
			InfoFileName = "Language/" + InfoFileName;
			base.Awake();
		}
	}
