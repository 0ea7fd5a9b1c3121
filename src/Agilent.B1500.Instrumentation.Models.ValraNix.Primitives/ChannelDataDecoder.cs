using System;
using Oopl = Agilent.B1500.ObjectModels;
using Gitt = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spitt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using ValraNixpps = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using ValraNixitt = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Dm = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// デバイスから得られる生データを標準的
	/// なデータモデルに変換します。
	/// </summary>
	public abstract class ChannelDataDecoder
	{
		#region Instance initializer

		/// <summary>
		/// インスタンスをデフォルトの設定で初期化します。
		/// </summary>
		/// <remarks>
		/// デフォルトの設定では、<see cref="DatumDscr"/> プロパティに
		/// 新しい <see cref="Dm.DatumDescriptor"/> を割り当てます。
		/// </remarks>
		protected ChannelDataDecoder()
			: this(new Dm.DatumDescriptor())
		{ }

		/// <summary>
		/// <see cref="DatumDscr"/> プロパティに指定したインスタンスを割り当てて、
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="datumDscr">
		/// <see cref="DatumDscr"/> プロパティを参照。
		/// <c>null</c> を指定してはいけません。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="datumDscr"/> が <c>null</c> の場合。
		/// </exception>
		protected ChannelDataDecoder(Dm.DatumDescriptor datumDscr)
			: this(datumDscr, ValraNixitt.Channel.Null)
		{ }

		/// <summary>
		/// <see cref="DatumDscr"/> プロパティに指定したインスタンスを割り当てて、
		/// <see cref="Channel"/> プロパティに指定した <see cref="ValraNixitt.Channel"/>
		/// を割り当ててインスタンスを初期化します。
		/// </summary>
		/// <param name="datumDscr">
		/// <see cref="DatumDscr"/> プロパティを参照。
		/// <c>null</c> を指定してはいけません。
		/// </param>
		/// <param name="channel">
		/// <see cref="Channel"/> プロパティを参照。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="datumDscr"/> が <c>null</c> の場合。
		/// </exception>
		protected ChannelDataDecoder(Dm.DatumDescriptor datumDscr, ValraNixitt.Channel channel)
		{
			this.datumDscr = Verify.NotNull(datumDscr);
			this.channel = channel;
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// このデコーダが出力するデータの名刺を取得します。
		/// </summary>
		/// <seealso cref="Dm.DatumDescriptor"/>
		public Dm.DatumDescriptor DatumDscr { get { return datumDscr; } }

		/// <summary>
		/// デコード対象のチャンネルを取得、設定します。
		/// <c>null</c> を設定した場合は <see cref="ValraNixitt.Channel.Null"/> になります。
		/// </summary>
		public ValraNixitt.Channel Channel
		{
			get { return channel; }
			set { channel = (value == null) ? ValraNixitt.Channel.Null : value; }
		}

		#endregion

		/// <summary>
		/// 指定した生データをこのデコーダでデコード可能か判別します。
		/// </summary>
		/// <param name="data">
		/// 判別する生データを指定した <see cref="ValraNixitt.DataFmtXBin6B"/>インスタンス
		/// を指定します。
		/// </param>
		/// <exception cref="NotSupportedException">
		/// 常に投げられます。
		/// </exception>
		public bool CanDecode(ValraNixitt.DataFmtXBin6B data)
		{ throw new NotSupportedException("TBI: To Be Implemented"); }

		/// <summary>
		/// 生データを定数データに変換します。
		/// </summary>
		/// <param name="data">
		/// 定数データに変換する生データを指定した
		/// <see cref="ValraNixitt.DataFmtXBin6B"/>インスタンスを指定します。
		/// </param>
		/// <returns>
		/// 変換した定数データを返します。
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="data"/> が <c>null</c> 参照の場合。
		/// </exception>
		public abstract Dm.IQualifiedDouble
			Decode(ValraNixitt.DataFmtXBin6B data);

		private Dm.DatumDescriptor datumDscr;
		private ValraNixitt.Channel channel;
	}
}
