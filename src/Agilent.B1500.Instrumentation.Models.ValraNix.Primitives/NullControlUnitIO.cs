/*
 * Stands in for the control-unit I/O when no device is attached, so setup and measurement code can
 * run without hardware. Write, Enqueue, QueryAsString and QueryCsvAsStringArray pass their command
 * to Simulate. Simulate either stores a canned reply for a query, or records sweep settings and
 * clears the reply. String reads return or split that stored reply, while the binary reads build
 * measurement words from the recorded point count, channel count and read counter. Connection,
 * queue and error-clearing members do nothing, and the integer reads and queries throw
 * OfflineOperationException.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System;
	using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using ValraNixitt = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	/// <summary>NullDevice(DUT 無しシミュレーション用) 接続時の IControlUnitIO の Null オブジェクトです。</summary>
	public class NullControlUnitIO : IControlUnitIO {
		/// <summary>システム周波数係数のプロパティです。NullDevice(DUT 無し) シミュレーション用疎通に利用します。</summary>
		/// <value>[20,50,60] Hz を示す SystLfr.Frequencies 値</value>
		private ValraNixitt.SystLfr.Frequencies	lineFrequency;

		/// <summary>ValraNix シミュレーション用疎通を初期化します。</summary>
		public NullControlUnitIO() {
			// Starts at 50 Hz; only the property below reads or writes this field.
			this.lineFrequency	= Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.SystLfr.Frequencies.F50Hz;
		}

		/// <summary>システム周波数係数のプロパティです。NullDevice(DUT 無し) シミュレーション用疎通に利用します。</summary>
		/// <value>[20,50,60] Hz を示す SystLfr.Frequencies 値</value>
		public ValraNixitt.SystLfr.Frequencies LineFrequency {
			get { return this.lineFrequency; }
			set { this.lineFrequency = value; }
		}

		/// <summary>Unit で発生したエラー イベントです。</summary>
		public event EventHandler ErrorOccurred {
			// Handlers are discarded, so subscribers to this event or to ErrorUnhandled are never
			// called.
			add    { }
			remove { }
		}

		/// <summary>Unit で発生した未処理の致命的なエラー イベントです。</summary>
		public event EventHandler ErrorUnhandled {
			add    { }
			remove { }
		}

		/// <summary>Unit との疎通を終了します。</summary>
		public void Close() { }

		/// <summary>現在、疎通可能な状態かどうかを検証します。</summary>
		public void AssertOnline() { }

		/// <summary>入力バッファ、出力バッファ、ステータス レジスタをクリアし、次に受信する命令を待機します。</summary>
		public void Clear() { }

		/// <summary>Unit にリセットを指示します。</summary>
		public void Reset() { }

		/// <summary>出力バッファをクリアします。</summary>
		public void ClearBuffer() { }

		/// <summary>Unit のエラー キューをクリアします。</summary>
		public void ClearError() { }

		/// <summary>指定されたタイムアウト時刻までに Unit に対して操作が開始可能かどうかを返します。</summary>
		/// <param name="timeout">待機するタイムアウト時刻</param>
		/// <returns>指定された時刻を超えて待機する場合は false、それ以外の場合は true</returns>
		public bool WaitForIssue(TimeSpan timeout) { return true; }

		/// <summary>READ または WRITE コマンドによって開かれていた応答の取得を確定させ強制する cRd を Write します。</summary>
		public void WriteAb() { }

		/// <summary>
		/// Does nothing, so this object never raises a timeout.
		/// </summary>
		public void ThrowPseudoTimeoutException() { }

		/// <summary>
		/// Simulate writes these fields and the read methods consume them: iReadCount counts data
		/// values already produced since the last XE, and iTargetPoints times iNumberOfChannels is
		/// how many values one measurement yields.
		/// </summary>
		private int iReadCount;
		/// <summary>
		/// Reply to the last command. It is empty after any non-query command, so a string read
		/// then returns an empty string and the CSV and SSV reads return a one-element array
		/// holding an empty string.
		/// </summary>
		private string sBufferSimulation	= "";
		private int iNumberOfChannels = 1;
		private bool bTimeStamp;
		private ulong ulTimeStamp;
		private int iTargetPoints;
		private ValraNixitt.Mm.Modes mmMode;
		private bool bVoltageMeasure;
		/// <summary>
		/// Only the mnemonic is examined, so the command must implement IAsciiCommand or the cast
		/// throws InvalidCastException.
		/// </summary>
		private void Simulate(ValraNixitt.ICommand command) {
			string cmd = ((IAsciiCommand) command).PeekMnemonic();
			// Any mnemonic containing a question mark is a query: it only sets the canned reply
			// and returns, leaving the measurement state as it was; an unlisted query gets "0".
			if(cmd.Contains("?") == true) {
				switch (cmd) {
				case "*CAL?": sBufferSimulation	= "0"; break;
				//Chk Module
				case "ERMOD?": sBufferSimulation	= "1"; break;
				//Chk Error
				case "ERR?": sBufferSimulation	= "0"; break;
				//ID_NUMBER_QUERY
				case "*IDN?": sBufferSimulation	= "Agilent Technologies,4155C,MY12345678,4.2.0.0"; break;
				//ALL_OPERATION_COMPLETE_QUERY
				case "*OPC?": sBufferSimulation	= "1"; break;
				//占有ユニット数の取得応答字列
				case "PCH?": sBufferSimulation	= "2,0"; break;
				//セルフテスト実行結果が正常終了の場合
				case "*TST?": sBufferSimulation	= "0"; break;
				case ":SYST:ERR?": sBufferSimulation	= "0,No Error."; break;
				default: sBufferSimulation	= "0"; break;
				}
				return;
			}
			// Non-query commands update the sweep state. Order matters because staircase MM and
			// WI/WV all write iTargetPoints, and the one sent last wins.
			switch (cmd) {
			case "MM":
				this.mmMode	= ((ValraNixitt.Mm) command).Mode;
				this.iNumberOfChannels	= ((ValraNixitt.Mm) command).Channels.Count;
				// Example: staircase MM with two channels gives 1 point times 2 channels, so two
				// values can be read before the stream ends, unless a later WI or WV changes the
				// point count.
				if(this.mmMode == ValraNixitt.Mm.Modes.Staircase) this.iTargetPoints = 1;
				break;
			case "WI":
				// The sweep step count becomes the number of points; WI sets bVoltageMeasure so
				// reads use voltagePattern, and WV clears it so they use currentPattern.
				this.iTargetPoints	= ((ValraNixitt.Wi) command).Step;
				bVoltageMeasure = true;
				break;
			case "WV":
				this.iTargetPoints	= ((ValraNixitt.Wv) command).Step;
				bVoltageMeasure = false;
				break;
			case "TSC":
				bTimeStamp = ((ValraNixitt.Tsc) command).TimeStamp == ValraNixitt.Switch.On;
				break;
			case "XE":
				// XE restarts the data stream: the read counter and the timestamp counter return
				// to zero, so values are produced again from the start.
				this.iReadCount	= 0;
				this.ulTimeStamp	= 0;
				break;
			default:
				break;
			}
			// Drops any earlier query reply so that a read after a non-query command does not
			// return stale text.
			sBufferSimulation = "";
		}

		/// <summary>同期読み出し応答待ちのまま、コマンドを書き込みます。</summary>
		/// <remarks>
		/// 取得応答を伴わないコマンドのみを書き込みます。文解析を試みますので性能が低下し、処理に失敗することもあります。
		/// また、EmbeddedCommand に指定された取得応答型同期書き込みを特別処理することがあります。
		/// </remarks>
		/// <param name="command">書き込む命令</param>
		public void Write(ValraNixitt.ICommand command) {
			Verify.NotNull(command);
			this.Simulate(command);
		}

		/// <summary>タイムアウトの設定を伴う、同期読み出し応答待ちのまま、コマンドを書き込みます。</summary>
		/// <remarks>
		/// 取得応答を伴わないコマンドのみを書き込みます。文解析を試みますので性能が低下し、処理に失敗することもあります。
		/// また、EmbeddedCommand に指定された取得応答型同期書き込みを特別処理することがあります。
		/// </remarks>
		/// <param name="command">書き込む命令</param>
		/// <param name="timeout">既定動作から変更した、読み出しタイムアウト</param>
		public void Write(ValraNixitt.ICommand command, int timeout) {
			// The timeout is ignored; this behaves exactly like Write(command).
			Verify.NotNull(command);
			this.Simulate(command);
		}

		/// <summary>キューイング操作を初期化します。</summary>
		public void ResetQueue() {}

		/// <summary>キューイング操作を開始します。</summary>
		public void OpenQueue() { }

		/// <summary>キューイング操作を終了します。</summary>
		public void CloseQueue() { }

		/// <summary>キューに積まれた処理を全てフラッシュし、完了を待ちます。</summary>
		public void FlushQueue() { }

		/// <summary>キューにコマンドを登録します。</summary>
		/// <remarks>
		/// 取得応答を伴わないコマンドのみを書き込みます。文解析を試みますので性能が低下し、処理に失敗することもあります。
		/// また、EmbeddedCommand に指定された取得応答型同期書き込みを特別処理することがあります。
		/// </remarks>
		/// <param name="command">書き込む命令</param>
		/// <returns>フラッシュにより書き込んだ場合は true。それ以外の場合は false。</returns>
		public bool Enqueue(ValraNixitt.ICommand command) {
			Verify.NotNull(command);
			this.Simulate(command);
			// Always reports that nothing was flushed, because no queue exists here.
			return false;
		}

		/// <summary>応答タイムアウトの既定値で取得応答を読み出します。戻り値は整数型(Int32)です。</summary>
		/// <returns>応答の整数型の値</returns>
		public int ReadAsInt() {
			// Integer reads are not simulated; ThrowForNotSupported always throws
			// OfflineOperationException.
			this.ThrowForNotSupported();
			return 0;
		}

		/// <summary>カスタマイズされた応答のタイムアウトで取得応答を読み出します。戻り値は整数型(Int32)です。</summary>
		/// <param name="timeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答の整数型の値</returns>
		public int ReadAsInt(int timeout) {
			this.ThrowForNotSupported();
			return 0;
		}

		/// <summary>応答タイムアウトの既定値で取得応答を読み出します。戻り値は文字列型(String)です。</summary>
		/// <returns>応答の文字列型の値</returns>
		public string ReadAsString() {
			// Returns the stored reply without consuming it, so repeated reads give the same text
			// until the next command.
			return this.sBufferSimulation;
		}

		/// <summary>カスタマイズされた応答のタイムアウトで取得応答を読み出します。戻り値は文字列型(String)です。</summary>
		/// <param name="timeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答の文字列型の値</returns>
		public string ReadAsString(int timeout) {
			return this.sBufferSimulation;
		}

		/// <summary>応答タイムアウトの既定値で取得応答を読み出します。データ項目数が異なる応答データを、","(カンマ)で区切られているものと仮定して解析し、コレクションに格納します。</summary>
		/// <returns>応答を分割した文字列配列</returns>
		public string[] ReadCsvAsStringArray() {
			// Example: after PCH? the reply "2,0" splits into "2" and "0".
			return this.sBufferSimulation.Split(',');
		}

		/// <summary>カスタマイズされた応答のタイムアウトで取得応答を読み出します。データ項目数が異なる応答データを、","(カンマ)で区切られているものと仮定して解析し、コレクションに格納します。</summary>
		/// <param name="timeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答を分割した文字列配列</returns>
		public string[] ReadCsvAsStringArray(int timeout) {
			return this.sBufferSimulation.Split(',');
		}

		/// <summary>応答タイムアウトの既定値で取得応答を読み出します。データ項目数が異なる応答データを、" "(スペース)で区切られているものと仮定して解析し、コレクションに格納します。</summary>
		/// <returns>応答を分割した文字列配列</returns>
		public string[] ReadSsvAsStringArray() {
			// Example: after :SYST:ERR? the reply "0,No Error." splits on its one space into
			// "0,No" and "Error.".
			return this.sBufferSimulation.Split(' ');
		}

		/// <summary>カスタマイズされた応答のタイムアウトで取得応答を読み出します。データ項目数が異なる応答データを、" "(スペース)で区切られているものと仮定して解析し、コレクションに格納します。</summary>
		/// <param name="timeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答を分割した文字列配列</returns>
		public string[] ReadSsvAsStringArray(int timeout) {
			return this.sBufferSimulation.Split(' ');
		}

		/// <summary>応答タイムアウトの既定値で取得応答を読み出します。戻り値は DataFmtXBin6B 構造体型です。</summary>
		/// <returns>応答の DataFmtXBin6B 構造体型の値</returns>
		public ValraNixitt.DataFmtXBin6B ReadAsDataFmtXBin6B() {
			// The counter is incremented before the check, so the first call yields value 1. Once
			// the counter passes iTargetPoints times iNumberOfChannels, Empty is returned on this
			// and every later call until XE. Example: 3 points on 2 channels give values for reads
			// 1 to 6, and Empty from the 7th read on.
			if(++this.iReadCount > this.iTargetPoints*this.iNumberOfChannels) return ValraNixitt.DataFmtXBin6B.Empty;
			ulong voltagePattern	= 0x860000000001ul;
			ulong currentPattern	= 0x960000000001ul;
			// Only the final value of the measurement (read 6 in that example) has 0x100 ORed into
			// its pattern.
			if(this.iReadCount >= this.iTargetPoints*this.iNumberOfChannels) {
				voltagePattern |= 0x100;
				currentPattern |= 0x100;
			}
			// Multiplication binds tighter than <<, so read 2 adds (2 × 1000) << 13 to the chosen
			// pattern.
			return new ValraNixitt.DataFmtXBin6B((this.bVoltageMeasure ? voltagePattern : currentPattern) + ((ulong) this.iReadCount * 1000ul << 13));
		}

		/// <summary>カスタマイズされた応答のタイムアウトで取得応答を読み出します。戻り値は DataFmtXBin6B 構造体型です。</summary>
		/// <param name="timeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答の DataFmtXBin6B 構造体型の値</returns>
		public ValraNixitt.DataFmtXBin6B ReadAsDataFmtXBin6B(int timeout) {
			// The timeout is ignored.
			return this.ReadAsDataFmtXBin6B();
		}

		/// <summary>応答タイムアウトの既定値で複数の取得応答を読み出し、格納先に追加します。</summary>
		/// <param name="buffer">応答の格納先バッファ</param>
		/// <param name="count">取得する値の数</param>
		/// <returns>応答の整数型の値</returns>
		public int Read(ValraNixitt.DataFmtXBin6BCollection buffer, int count) {
			if(count < 0) throw new ArgumentOutOfRangeException();
			return 0;
		}

		/// <summary>カスタマイズされた応答のタイムアウトで複数の取得応答を読み出し、格納先に追加します。</summary>
		/// <param name="buffer">応答の格納先バッファ</param>
		/// <param name="count">取得する値の数</param>
		/// <param name="timeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答の整数型の値</returns>
		public int Read(ValraNixitt.DataFmtXBin6BCollection buffer, int count, int timeout) {
			// Unlike ReadAsDataFmtXBin6B, this uses the counter before incrementing it, so the
			// first value added carries 0 × 1000. Values stop once iReadCount reaches the point
			// total, and result counts every buffer entry added, timestamps included.
			int result = 0;
			for(result=0; result<count; result++) {
				if(this.iReadCount >= this.iTargetPoints*this.iNumberOfChannels) break;
				if(this.bTimeStamp) {
					// A timestamp is added only when room remains for its data value too, so
					// entries come in timestamp and data pairs. Example: with timestamps on, count
					// 3 adds one pair and returns 2, while count 4 adds two pairs and returns 4.
					if(result + 1 >= count) break;
					// Each timestamp adds (ulTimeStamp × 1000000) << 6 to its base constant and
					// then advances ulTimeStamp, which XE resets.
					buffer.Add(new ValraNixitt.DataFmtXBin6B(0x300000000001ul + (this.ulTimeStamp++ * 1000000ul << 6)));
					++result;
				}
				ulong voltagePattern	= 0x860000000001ul;
				ulong currentPattern	= 0x960000000001ul;
				buffer.Add(new ValraNixitt.DataFmtXBin6B((this.bVoltageMeasure ? voltagePattern : currentPattern) + ((ulong) this.iReadCount++ * 1000ul << 13)));
			}
			return result;
		}

		/// <summary>応答タイムアウトの既定値でクエリー命令を書き込みます。戻り値は整数型(Int32)です。</summary>
		/// <param name="command">クエリーの送信内容</param>
		/// <param name="readtimeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答の整数型の値</returns>
		public int QueryAsInt(ValraNixitt.ICommand command, int readtimeout) {
			Verify.NotNull(command);
			// The command never reaches Simulate, so an integer query changes no state before the
			// exception.
			this.ThrowForNotSupported();
			return 0;
		}

		/// <summary>応答タイムアウトの既定値でクエリー命令を書き込みます。戻り値は文字列型(String)です。</summary>
		/// <param name="command">クエリーの送信内容</param>
		/// <param name="readtimeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答の文字列型の値</returns>
		public string QueryAsString(ValraNixitt.ICommand command, int readtimeout) {
			Verify.NotNull(command);
			this.Simulate(command);
			// Simulate runs first, so a query returns its canned reply, while a non-query command
			// returns an empty string.
			return this.sBufferSimulation;
		}

		/// <summary>応答タイムアウトの既定値でクエリー命令を書き込みます。その後、データ項目数が異なる応答データを、","(カンマ)で区切られているものと仮定して解析し、コレクションに格納します。</summary>
		/// <param name="command">クエリーの送信内容</param>
		/// <param name="readtimeout">応答を待ち受けるタイムアウト(単位:ミリ秒)</param>
		/// <returns>応答を分割した文字列配列</returns>
		public string[] QueryCsvAsStringArray(ValraNixitt.ICommand command, int readtimeout) {
			Verify.NotNull(command);
			this.Simulate(command);

			//解析し終わったら配列を返却
			return this.sBufferSimulation.Split(',');
		}

		/// <summary>サポートされない操作として OfflineOperationException をスローします。</summary>
		private void ThrowForNotSupported() {
			// Shared by the integer reads and the integer query to signal that they are
			// unavailable offline.
			throw new OfflineOperationException();
		}
	} // NullControlUnitIO
} // Primitives
