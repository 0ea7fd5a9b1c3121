using System;
using Oopl = Agilent.B1500.ObjectModels;
using Gpps = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Spp = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Spps = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Spitt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using ValraNixpps = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Dm = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// チャンネルユニットに、電流電圧のバイアスを与えるセットアップを定義する抽象クラスです。
	/// </summary>
	public abstract class ChannelUnitBiasSetup : Setup, Spps.IChannelUnitBiasSetup
	{

		#region Instance methods

		/// <summary>
		/// このチャンネルユニット由来のデータの名刺をコレクションに格納します。
		/// </summary>
		/// <param name="data">
		/// データの名刺を格納するコレクションを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="data"/> が <c>null</c> 参照の場合。
		/// </exception>
		public abstract void CollectData(Dm.DatumDescriptorSet data);

		/// <summary>
		/// チャンネルユニットから得られた生データを定数データに変換するジェネレータを選択します。
		/// </summary>
		/// <param name="data">
		/// データの名刺のコレクションを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="data"/> が <c>null</c> 参照の場合。
		/// </exception>
		public abstract Spp.ChannelDataGenerator
			SelectDatum(Dm.DatumDescriptorSet data);

		/// <summary>
		/// ソースのレンジを制限します。既定では何もしません。
		/// </summary>
		public virtual void ConfineSourceRange() { }

		/// <summary>
		/// <see cref="Setup.SetUp"/> を呼び出して仕上げます。
		/// </summary>
		public virtual void WrapUp() { SetUp(); }

		/// <summary>
		/// セットアップの設定を検査します。
		/// </summary>
		public abstract void Inspect();

		#endregion

		#region Instance properties

		/// <summary>
		/// 他のセットアップに従属しているかを取得、設定します。
		/// </summary>
		public abstract bool Dependent { get; set; }

		/// <summary>
		/// 変更可能かを取得します。
		/// </summary>
		public abstract bool Mutable { get; }

		/// <summary>
		/// 操作対象のチャンネルユニットを取得します。
		/// </summary>
		Spps.IChannelUnit Spps.IChannelUnitBiasSetup.ChannelUnit
		{
			get { return GetChannelUnit(); }
		}

		/// <summary>
		/// 操作対象のチャンネルユニットを取得します。
		/// </summary>
		public ChannelUnit ChannelUnit { get { return GetChannelUnit(); } }

		/// <summary>
		/// 操作対象の <see cref="ChannelUnit"/> の名刺（リソースデスクリプション）を取得します。
		/// </summary>
		Gpps.IResourceDescriptor Spps.IChannelUnitBiasSetup.ResDscr
		{
			get { return GetResDscr(); }
		}

		/// <summary>
		/// 操作対象の <see cref="ChannelUnit"/> の名刺（リソースデスクリプション）を取得、設定します。
		/// </summary>
		public Gpps.ResourceDescriptor ResDscr
		{
			get { return GetResDscr(); }
			set { SetResDscr(value); }
		}

		/// <summary>
		/// 指定した名刺コレクションに <see cref="ResDscr"/> が含まれるかを判別し、
		/// その結果を <see cref="Dependent"/> に設定します。
		/// </summary>
		/// <param name="dscrs">
		/// 検索する名刺のコレクションを指定します。
		/// </param>
		/// <returns>
		/// 含まれる場合は <c>true</c>、それ以外は <c>false</c> を返します。
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="dscrs"/> が <c>null</c> 参照の場合。
		/// </exception>
		public bool Subordinate(Gpps.ResourceDescriptorSet dscrs)
		{
			return Dependent = Verify.NotNull(dscrs).Contains(GetResDscr());
		}

		#endregion

		#region Constructor

		/// <summary>
		/// 指定したコンテキストで初期化します。
		/// </summary>
		/// <param name="context">
		/// このセットアップの編集対象になるコンテキストを指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="context"/> が <c>null</c> 参照の場合。
		/// </exception>
		protected ChannelUnitBiasSetup(ISetupContext context) : base(context) { }

		/// <summary>
		/// 複製にのみ使用します。
		/// </summary>
		/// <param name="x">
		/// 複製元のセットアップを指定します。
		/// </param>
		protected ChannelUnitBiasSetup(ChannelUnitBiasSetup x) : base(x) { }

		#endregion

		/// <summary>
		/// 操作対象のチャンネルユニットを返します。
		/// </summary>
		protected abstract ChannelUnit GetChannelUnit();

		/// <summary>
		/// 操作対象ユニットの名刺を返します。
		/// </summary>
		/// <returns>
		/// 操作対象ユニットの名刺。
		/// </returns>
		protected abstract Gpps.ResourceDescriptor GetResDscr();

		/// <summary>
		/// 操作対象ユニットを設定。
		/// </summary>
		/// <param name="value">
		/// 操作対象ユニットの名刺を指定します。
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> が <c>null</c> 参照の場合。
		/// </exception>
		protected abstract void SetResDscr(Gpps.ResourceDescriptor value);
	}
}
